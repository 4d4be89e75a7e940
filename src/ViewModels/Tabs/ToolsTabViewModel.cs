/*
 * Canvas filters tab that adds a crop entry to its filter list outside the Photoshop plugin and
 * keeps crop selection in step with navigation. A new document or a crop execution, both handled
 * on the UI thread, invokes HighlightChanged so the tab button re-reads its highlight. The crop
 * view wraps a crop view model from the locator.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.CropEvents;
using Common.Plugin;
using Common.UserControls.Controls.ViewModels;
using Luminar.Core.Containers;
using Luminar.DAM.Infrastructure.ViewModels;
using Luminar.DAM.Infrastructure.ViewModels.Locators;
using Luminar.Filters.Interfaces;
using Luminar4.Instruments.Views;
using Prism.Events;

namespace Luminar4.RightPanel.ViewModels.Tabs
{
    public class ToolsTabViewModel : FiltersTabViewModel
    {
        private IFilterView _cropView;
        private readonly IHighlightable _cropViewModel;

        public ToolsViewModel ToolsViewModel { get; }

        private IFilterView CropView
        {
            // Built lazily and cached, so every later access returns the same view instance.
            get { return _cropView ?? (_cropView = new InstrumentView(FilterType.Crop, _cropViewModel)); }
        }

        public ToolsTabViewModel(LuminarContainer container,
            IEventAggregator eventAggregator,
            IFiltersDTOFactory filtersDTOFactory,
            IFiltersFactory filtersFactory,
            IEffectsFactory effectsFactory,
            IRightPanelViewModelsLocator viewModelsLocator)
            : base(container, filtersDTOFactory, filtersFactory, effectsFactory, FilterGroupType.Canvas)
        {
            ToolsViewModel = new ToolsViewModel();
            _cropViewModel = viewModelsLocator.GetCropViewModel();
            eventAggregator.GetEvent<Common.Core.Events.DocumentEvents.NewDocumentCreated>().Subscribe(d => RaiseHighlightChanged(), ThreadOption.UIThread);
            eventAggregator.GetEvent<CropExecuteEvent>().Subscribe(RaiseHighlightChanged, ThreadOption.UIThread);
        }

        public override void SetCurrentLayer(ILayer currentLayer)
        {
            base.SetCurrentLayer(currentLayer);
            // The crop view is added after the base call, and the highlight is then announced
            // again.
            AddCrop();
            RaiseHighlightChanged();
        }

        public void RaiseHighlightChanged() => HighlightChanged?.Invoke();

        private void AddCrop()
        {
            if (!PluginHelper.Instance.IsPhotoshopPlugin())
                Filters.Add(CropView);
        }

        public override void OnNavigateToModule(NavigationToViewEnum mode)
        {
            // In the Photoshop plugin the crop view is never created, so navigation leaves the
            // selection alone there.
            if (_cropView != null)
            {
                if (mode == NavigationToViewEnum.Crop)
                {
                    SelectedFilter = _cropView;
                }
                else
                {
                    // Leaving crop mode clears the selection only if crop was selected; any other
                    // selected filter stays.
                    if (SelectedFilter == _cropView)
                        SelectedFilter = null;
                }
            }
        }
    }
}
