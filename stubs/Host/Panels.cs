// Stand-in for the host editor's tools, crop, layers, history, histogram and info view models that the
// panel's tabs build on. None renders anything.
using System;
using System.Collections.ObjectModel;
using Common.Core.Interfaces;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Luminar.Core.Containers;
using Luminar.Core.Documents;
using Luminar.DAM.Core.Interfaces;
using Luminar.Layers.DataModels;
using Luminar.Layers.Models;
using Prism.Commands;
using Prism.Events;

namespace Common.Core
{
    public interface ICropSelector
    {
        void GoToCrop();
    }
}

namespace Luminar.DAM.Infrastructure.ViewModels.Locators
{
    public interface IRightPanelViewModelsLocator
    {
        IHighlightable GetCropViewModel();
    }

    public class RightPanelViewModelsLocator : IRightPanelViewModelsLocator
    {
        private readonly CropViewModel _cropViewModel = new CropViewModel();

        public IHighlightable GetCropViewModel() => _cropViewModel;
    }

    /// <summary>
    /// The host marks it highlighted once the image is cropped.
    /// </summary>
    public class CropViewModel : IHighlightable
    {
        public bool IsHighlighted { get; set; }
    }
}

namespace Luminar4.Instruments.Views
{
    public class InstrumentView : IFilterView
    {
        public InstrumentView(FilterType filterType, IHighlightable data)
        {
            FilterType = filterType;
            Data = data;
        }

        public FilterType FilterType { get; }

        public IHighlightable Data { get; }
    }
}

namespace Common.UserControls.Controls.ViewModels
{
    public class ToolsViewModel
    {
    }
}

namespace Common.UserControls.Controls.Models
{
    /// <summary>
    /// Published by the host with true while only the image's preview is loaded.
    /// </summary>
    public class ImageLoadStateChangedEvent : PubSubEvent<bool> { }

    public class ToolsModesModel
    {
        public ToolsModesModel(IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<ImageLoadStateChangedEvent>().Subscribe(isPreviewLoadState =>
            {
                IsPreviewLoadState = isPreviewLoadState;
                ImageLoadStateChanged?.Invoke();
            }, ThreadOption.UIThread);
            eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(mode => CurrentToolModeIsChangedAction?.Invoke(mode), ThreadOption.UIThread);
        }

        public bool IsPreviewLoadState { get; private set; }

        public Action ImageLoadStateChanged { get; set; }

        public Action<NavigationToViewEnum> CurrentToolModeIsChangedAction { get; set; }
    }
}

namespace Luminar.Layers.DataModels
{
    public class ItemsReorderCommandParameters
    {
        public ItemsReorderCommandParameters(object source, object target)
        {
            Source = source;
            Target = target;
        }

        public object Source { get; }

        public object Target { get; }
    }
}

namespace Luminar.Layers.Models
{
    public class LayersModel
    {
        private ILuminarImageDocument _document;

        public ObservableCollection<ILayer> Layers => _document?.Layers;

        public void SetDocument(ILuminarImageDocument document) => _document = document;
    }
}

namespace Luminar.Layers.VIewModels
{
    public class Luminar4LayersViewModel
    {
        protected readonly LayersModel _layersModel;

        public Luminar4LayersViewModel(LuminarContainer container, LayersModel layersModel)
        {
            _layersModel = layersModel;
            MoveCommand = new DelegateCommand<ItemsReorderCommandParameters>(Move);
        }

        public ObservableCollection<ILayer> Layers => _layersModel.Layers;

        public DelegateCommand<ItemsReorderCommandParameters> MoveCommand { get; }

        /// <summary>
        /// Moves the layer to the target's place, or to the end when it is dropped outside any layer.
        /// </summary>
        private void Move(ItemsReorderCommandParameters parameters)
        {
            var from = Layers.IndexOf((ILayer)parameters.Source);
            var to = parameters.Target == null ? Layers.Count - 1 : Layers.IndexOf((ILayer)parameters.Target);
            if (from >= 0 && to >= 0)
                Layers.Move(from, to);
        }
    }
}

namespace Common.UserControls.Controls.History.Models
{
    public class HistoryStepsModel
    {
    }
}

namespace Common.UserControls.Controls.History.ViewModel
{
    public class HistoryStepsViewModel
    {
        public HistoryStepsViewModel(IEventAggregator eventAggregator, Common.UserControls.Controls.History.Models.HistoryStepsModel model)
        {
        }
    }
}

namespace Common.Histogram.ViewModels
{
    public class HistogramViewModel
    {
        public HistogramViewModel(IRenderManager renderManager)
        {
        }
    }
}

namespace Luminar.DAM.Info.ViewModels
{
    public class InfoViewModel
    {
    }
}
