/*
 * Tab for the deprecated filter group that shows only the legacy filters present on the current
 * layer and reports whether there are any. Its InitFilters keeps the layer's filters whose type is
 * in the deprecated identifier set and announces visibility from that result. It then rebuilds the
 * list from those filters and lets the base bind each one to its DTO.
 */
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Luminar.Core.Containers;
using Luminar.Filters.Interfaces;

namespace Luminar4.RightPanel.ViewModels.Tabs
{
    public class ModifiedFiltersTabViewModel : FiltersTabViewModel
    {
        private readonly IFiltersIdentifiersProvider _filtersIdentifiersProvider;
        private bool _isVisible;

        public ModifiedFiltersTabViewModel(LuminarContainer container,
                                           IFiltersDTOFactory filtersDTOFactory,
                                           IFiltersFactory filtersFactory,
                                           IEffectsFactory effectsFactory,
                                           IFiltersIdentifiersProvider filtersIdentifiersProvider) :
            base(container, filtersDTOFactory, filtersFactory, effectsFactory, FilterGroupType.Deprecated)
        {
            _filtersIdentifiersProvider = filtersIdentifiersProvider;
        }

        protected override void InitFilters(IFiltersGroupDTO filtersGroup, ILayer currentLayer)
        {
            var legacyFilterIdentifiers = _filtersIdentifiersProvider.GetFilterIdentifiers(FilterGroupType.Deprecated);
            var filters = filtersGroup.Filters.Where(x => legacyFilterIdentifiers.Contains(x.FilterType)).ToList();

            // Visibility is announced before the list is rebuilt; with no legacy filters the tab
            // reports itself hidden.
            ChangeVisibility(filters.Any());

            ReinitFilters(filters, currentLayer);
            base.InitFilters(filtersGroup, currentLayer);
        }

        protected override void ChangeVisibility(bool isVisible)
        {
            // _isVisible starts false, so a first call with false raises nothing, and repeats of
            // the same value are dropped.
            if (_isVisible != isVisible)
            {
                base.ChangeVisibility(isVisible);
                _isVisible = isVisible;
            }
        }
    }
}
