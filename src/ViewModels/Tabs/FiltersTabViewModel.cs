/*
 * Tab that lists one group of filters for the current layer and notifies listeners when its
 * highlight or visibility may have changed. SetCurrentLayer refreshes the layer name and raw flag,
 * builds filter DTOs for the tab's group type, rebuilds the filter list, and binds each filter
 * model to the document and its DTO through InitFilters. Group changes, filter updates, effect
 * updates and successful dodge-and-burn mask updates then invoke HighlightChanged. Listeners read
 * IsHighlighted, which is recomputed from the filter items on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Luminar.Core.Containers;
using Luminar.DAM.Infrastructure.ViewModels;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.ViewModels;
using Prism.Events;

namespace Luminar4.RightPanel.ViewModels.Tabs
{
    public class FiltersTabViewModel : BaseFiltersGroupViewModel, ITabViewModel
    {
        protected readonly LuminarContainer _container;
        protected readonly IFiltersDTOFactory FiltersDTOFactory;
        private string _layerName;
        private bool _isRawLayer;

        /// <summary>
        /// Static, so one value is shared by all filter tabs and a switch between filters is
        /// detected across tabs, not per tab. A value of 0 is treated as no previous change.
        /// </summary>
        private static uint _lastChangedFilterId;

        public event Action<bool> VisibilityChanged;
        /// <summary>
        /// Invoked with no arguments; subscribers re-read IsHighlighted to get the new state.
        /// </summary>
        public Action HighlightChanged;
        public FilterGroupType Type { get; }
        public string TypeName { get; }
        public bool IsSelected { get; set; }

        /// <summary>
        /// True if any filter item's data reports a highlight; with no filters it is false.
        /// </summary>
        public bool IsHighlighted => GetItemsData().Any(x => x.IsHighlighted);

        private bool _isEdited = true;

        public FiltersTabViewModel(LuminarContainer container,
                                   IFiltersDTOFactory filtersDTOFactory,
                                   IFiltersFactory filtersFactory,
                                   IEffectsFactory effectsFactory,
                                   FilterGroupType type) :
            base(container, filtersFactory, effectsFactory)
        {
            Type = type;
            TypeName = GetTypeName(type);
            _container = container;
            FiltersDTOFactory = filtersDTOFactory;
        }

        public bool IsRawLayer
        {
            get => _isRawLayer;
            set
            {
                _isRawLayer = value;
                RaisePropertyChanged(nameof(IsRawLayer));
            }
        }

        public bool IsEdited
        {
            get => _isEdited;
            set
            {
                _isEdited = value;
                RaisePropertyChanged(nameof(IsEdited));
            }
        }

        public string LayerName
        {
            get { return _layerName; }
            set
            {
                _layerName = value;
                RaisePropertyChanged(nameof(LayerName));
            }
        }

        protected override void OnFiltersGroupChanged(uint idLayer, IFiltersGroupDTO filtersGroup, IFilterDTO scrollToFilter)
        {
            base.OnFiltersGroupChanged(idLayer, filtersGroup, scrollToFilter);
            // Invoked after the base has applied the new group, so subscribers see the updated
            // items.
            HighlightChanged?.Invoke();
        }

        protected virtual void ChangeVisibility(bool isVisible)
        {
            VisibilityChanged?.Invoke(isVisible);
        }

        protected override void OnFilterUpdated(IFilterDTO filter)
        {
            base.OnFilterUpdated(filter);
            HighlightChanged?.Invoke();
        }

        protected override void OnEffectUpdated(uint idLayer, uint idFilter, IEffectDTO effect)
        {
            base.OnEffectUpdated(idLayer, idFilter, effect);
            PublishAnalytics(idFilter);
            HighlightChanged?.Invoke();
        }

        private void PublishAnalytics(uint idFilter)
        {
            // Example: starting at 0, a change to filter 5 only stores 5. Another change to 5
            // publishes nothing. A change to 7 publishes FilterValueChanged and stores 7.
            if (_lastChangedFilterId != 0 && _lastChangedFilterId != idFilter)
                EventContainer.EventInstance.EventAggregator.GetEvent<FilterValueChanged>().Publish();

            _lastChangedFilterId = idFilter;
        }

        protected override bool UpdateDodgeBurnFilterMask(uint idFilter)
        {
            bool res = base.UpdateDodgeBurnFilterMask(idFilter);
            // The highlight is only announced again when the base reports that the mask was
            // updated.
            if (res)
                HighlightChanged?.Invoke();

            return res;
        }

        protected override List<IFilterView> GetDefaultFiltersViews()
        {
            // Returns an empty list, so this tab supplies no default filter views.
            return new List<IFilterView>();
        }

        public virtual void SetCurrentLayer(ILayer currentLayer)
        {
            // Runs even for a null layer, which sets the name to empty and the raw flag to false;
            // nothing else happens in that case.
            UpdateLayerInfo(currentLayer);

            if (currentLayer != null)
            {
                // The DTOs come from the factory for this tab's group type. InitFilters afterwards
                // swaps in the layer's own filters-group entries wherever the types match.
                List<IFilterDTO> filtersDTOs = FiltersDTOFactory.CreateFilters(Type, currentLayer);
                ReinitFilters(filtersDTOs, currentLayer);
                InitFilters(currentLayer.FiltersGroup, currentLayer);
                HighlightChanged?.Invoke();
            }
        }

        public void UpdateLayerInfo(ILayer currentLayer)
        {
            LayerName = currentLayer?.Name ?? String.Empty;
            IsRawLayer = currentLayer?.IsRaw ?? false;
        }

        public virtual void OnNavigateToModule(NavigationToViewEnum mode)
        {
        }

        protected override void InitFilters(IFiltersGroupDTO filtersGroup, ILayer currentLayer)
        {
            var currentImageDocument = _container.CurrentImageDocument;
            var filtersViewModels = GetFiltersViewModels();
            // Grouped by filter type so each view model can look up its DTO; when several DTOs
            // share a type, only the first is used.
            var filtersGroupWithSubFilters = filtersGroup.GetFiltersWithSubFilters().ToLookup(x => x.FilterType);
            // The open document's current layer takes precedence; the argument is only a fallback
            // when there is no document or no current layer.
            currentLayer = currentImageDocument?.CurrentLayer ?? currentLayer;

            foreach (var viewModel in filtersViewModels)
            {
                var filterModel = viewModel.GetModel();
                // A filter type that is absent from the group gets a fresh DTO from the factory
                // for that type and the layer.
                var filterDTO = filtersGroupWithSubFilters[filterModel.FilterType].FirstOrDefault() ?? GetDefaultDTO(filterModel, currentLayer);
                // The model gets the document before its DTO, and its enabled state is checked
                // against that document before the view model refreshes.
                filterModel.SetDocument(currentImageDocument);
                filterModel.SetDTO(filterDTO);
                filterModel.CheckFilterEnable(currentImageDocument);
                viewModel.UpdateFilter();
            }
        }

        protected override void SelectDefaultFilter()
        {
        }

        private IEnumerable<IHighlightable> GetItemsData()
        {
            return Filters.Select(x => x.Data);
        }

        private IEnumerable<BaseFilterViewModel> GetFiltersViewModels()
        {
            // Items whose data is not a BaseFilterViewModel are skipped and so are not bound in
            // InitFilters.
            return Filters.Select(x => x.Data).OfType<BaseFilterViewModel>();
        }

        protected override IEnumerable<IFilterView> GenerateFilterViews(IEnumerable<IFilterDTO> filters, ILayer currentLayer = null)
        {
            return CreateFilterViews(filters, currentLayer);
        }

        private IFilterDTO GetDefaultDTO(FilterModel filter, ILayer currentLayer)
        {
            // Only the filter type is taken from the model's current DTO; everything else comes
            // from the factory.
            IFilterDTO filterDTO = filter.GetDTO();
            return FiltersDTOFactory.CreateFilter(currentLayer, filterDTO.FilterType);
        }

        private string GetTypeName(FilterGroupType type)
        {
            string typeName = string.Empty;
            switch (type)
            {
                case FilterGroupType.None:
                    typeName = string.Empty;
                    break;
                case FilterGroupType.Canvas:
                    typeName = "Canvas".Translate();
                    break;
                case FilterGroupType.Essentials:
                    typeName = "Essentials".Translate();
                    break;
                case FilterGroupType.Creative:
                    typeName = "Creative".Translate();
                    break;
                case FilterGroupType.Portrait:
                    typeName = "Portrait".Translate();
                    break;
                case FilterGroupType.Professional:
                    typeName = "Professional".Translate();
                    break;
                case FilterGroupType.Deprecated:
                    typeName = "Deprecated".Translate();
                    break;
                default:
                    // Unlisted group types fall back to their translated enum name; None gives an
                    // empty string.
                    return type.ToString().Translate();
            }

            return typeName;
        }
    }
}
