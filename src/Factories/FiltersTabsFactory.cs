/*
 * Builds the panel's tab buttons, each wrapping a newly built tab view model, in a fixed order:
 * tools, essentials, creative, portrait, professional, modified, history, layers, overlays. The
 * constructor only stores host services. Every tab gets the same container and filter factories,
 * and some get the aggregator, so they share the current document and one event stream. The layers
 * tab captures the container's document at the moment the list is built, so calling this before or
 * after a document is opened changes what that tab starts with.
 */
using System.Collections.Generic;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Luminar.Core.Containers;
using Luminar.DAM.Infrastructure.ViewModels.Locators;
using Luminar.Filters.Interfaces;
using Luminar.Layers.Models;
using Luminar4.RightPanel.ViewModels.TabButtons;
using Luminar4.RightPanel.ViewModels.Tabs;
using Prism.Events;

namespace Luminar4.RightPanel.Factories
{
    /// <summary>
    /// Creates every tab of the panel once, each with its button, from the host's services.
    /// </summary>
    public class FiltersTabsFactory : IFiltersTabsFactory
    {
        /// <summary>
        /// These fields are stored only to pass on to the tabs; the factory keeps no other state.
        /// </summary>
        private readonly LuminarContainer _container;
        private readonly IEventAggregator _eventAggregator;
        private readonly IFiltersDTOFactory _filtersDTOFactory;
        private readonly IFiltersFactory _filtersFactory;
        private readonly IEffectsFactory _effectsFactory;
        private readonly IFiltersIdentifiersProvider _filtersIdentifiersProvider;
        private readonly IRightPanelViewModelsLocator _viewModelsLocator;

        public FiltersTabsFactory(LuminarContainer container,
                                  IEventAggregator eventAggregator,
                                  IFiltersDTOFactory filtersDTOFactory,
                                  IFiltersFactory filtersFactory,
                                  IEffectsFactory effectsFactory,
                                  IFiltersIdentifiersProvider filtersIdentifiersProvider,
                                  IRightPanelViewModelsLocator viewModelsLocator)
        {
            _container = container;
            _eventAggregator = eventAggregator;
            _filtersDTOFactory = filtersDTOFactory;
            _filtersFactory = filtersFactory;
            _effectsFactory = effectsFactory;
            _filtersIdentifiersProvider = filtersIdentifiersProvider;
            _viewModelsLocator = viewModelsLocator;
        }

        /// <summary>
        /// The layers tab gets the document that is open now, if any.
        /// </summary>
        public List<ITabButtonViewModel> CrateTabButtons()
        {
            // Each call builds nine new buttons and tabs. Their order here is the order the panel
            // lists them. Only the tools and history tabs, plus the layers tab, get the
            // aggregator. Only the modified tab gets the identifiers provider. The overlays tab
            // gets nothing.
            return new List<ITabButtonViewModel>
            {
                new FiltersTabButtonViewModel(new ToolsTabViewModel(_container, _eventAggregator, _filtersDTOFactory,
                                                                    _filtersFactory, _effectsFactory, _viewModelsLocator)),
                new FiltersTabButtonViewModel(new EssentialsFiltersTabViewModel(_container, _filtersDTOFactory,
                                                                                _filtersFactory, _effectsFactory)),
                CreateFiltersTabButton(FilterGroupType.Creative),
                CreateFiltersTabButton(FilterGroupType.Portrait),
                CreateFiltersTabButton(FilterGroupType.Professional),
                new ModifiedTabButtonViewModel(new ModifiedFiltersTabViewModel(_container, _filtersDTOFactory, _filtersFactory,
                                                                               _effectsFactory, _filtersIdentifiersProvider)),
                new HistoryTabButtonViewModel(new HistoryStepsTabViewModel(_eventAggregator)),
                new LayersTabButtonViewModel(new LayersTabViewModel(_container, new LayersModel(),
                                                                    _container.CurrentImageDocument, _eventAggregator)),
                new OverlaysTabButtonViewModel(new OverlaysTabViewModel())
            };
        }

        /// <summary>
        /// Creative, Portrait and Professional share one tab type and differ only in the group they
        /// ask the factories for. For example, Professional gives DodgeBurn and Curves in
        /// FiltersCatalog.
        /// </summary>
        private ITabButtonViewModel CreateFiltersTabButton(FilterGroupType type)
            => new FiltersTabButtonViewModel(new FiltersTabViewModel(_container, _filtersDTOFactory, _filtersFactory,
                                                                     _effectsFactory, type));
    }
}
