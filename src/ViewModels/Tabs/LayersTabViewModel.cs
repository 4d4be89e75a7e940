/*
 * Layers tab that also exposes a transform tool command. Construction points the layers model at
 * the given document and sets up a ToolsModesModel whose callbacks re-query the command's
 * CanExecute when the image load state or the current tool mode changes. The command runs the
 * shared Transform tool command. It is enabled only when the image is not in its preview load
 * state and that shared command can execute. Layer and navigation calls from the panel are
 * ignored.
 */
using System;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.UserControls.Controls.Models;
using Luminar.Core.Containers;
using Luminar.Core.Documents;
using Luminar.Layers.Models;
using Luminar.Layers.VIewModels;
using Prism.Commands;
using Prism.Events;

namespace Luminar4.RightPanel.ViewModels.Tabs
{
    public partial class LayersTabViewModel : Luminar4LayersViewModel, ITabViewModel
    {
        /// <summary>
        /// Starts true, so the command is allowed before any load state change is reported.
        /// </summary>
        private bool _isManipulationEnabled = true;
        private ToolsModesModel _toolsModesModel;
        private DelegateCommand _transformToolsModeCommand;
        private ICommonCommandMediatorContainer _mediatorContainer;

        public FilterGroupType Type { get; } = FilterGroupType.Layers;

        public string TypeName => "Layers".Translate();

        public bool IsSelected { get; set; }

        public LayersTabViewModel(LuminarContainer container, LayersModel layersModel,
                                  ILuminarImageDocument currentDocument, IEventAggregator eventAggregator) : base(container, layersModel)
        {
            Init(currentDocument, eventAggregator);
        }

        public void SetCurrentLayer(ILayer currentLayer)
        {
            
        }

        public void UpdateLayerInfo(ILayer currentLayer)
        {

        }

        public void OnNavigateToModule(NavigationToViewEnum mode)
        {

        }
        public event Action<bool> VisibilityChanged;
        public bool IsVisible { get; } = true;

        /// <summary>
        /// Created on first access and reused; it reads _mediatorContainer, which Init sets during
        /// construction.
        /// </summary>
        public DelegateCommand TransformToolsModeCommand => _transformToolsModeCommand ??
                                                            (_transformToolsModeCommand = new DelegateCommand(
                                                                _mediatorContainer.ToolsCommands.Transform.Execute,
                                                                IsTransformToolsModeCommandCanExecute));

        private void Init(ILuminarImageDocument currentDocument, IEventAggregator eventAggregator)
        {
            _layersModel.SetDocument(currentDocument);
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _toolsModesModel = new ToolsModesModel(eventAggregator);
            // Assigned rather than added, so it replaces any handler already set on
            // ImageLoadStateChanged.
            _toolsModesModel.ImageLoadStateChanged = OnImageLoadStateChanged;
            _toolsModesModel.CurrentToolModeIsChangedAction += OnCurrentToolModeIsChanged;
        }

        private void OnCurrentToolModeIsChanged(NavigationToViewEnum navigationToViewEnum)
        {
            // Makes the transform command re-query CanExecute whenever the tool mode changes; a
            // load state change does the same.
            TransformToolsModeCommand.RaiseCanExecuteChanged();
        }

        private void OnImageLoadStateChanged()
        {
            // Example: while the preview is loading, IsPreviewLoadState is true, so manipulation
            // is disabled and the command stays off until the state changes.
            _isManipulationEnabled = !_toolsModesModel.IsPreviewLoadState;
            TransformToolsModeCommand.RaiseCanExecuteChanged();
        }

        private bool IsTransformToolsModeCommandCanExecute()
        {
            // Both conditions must hold, and the shared command's own CanExecute is checked on
            // every query.
            return _isManipulationEnabled && _mediatorContainer.ToolsCommands.Transform.CanExecute();
        }
    }
}
