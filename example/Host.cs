// The host editor's part, played with the stand-ins in stubs/: it makes its one event aggregator and its
// services, the tabs factory and the panel, and opens documents.
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics;
using Luminar.Core.Containers;
using Luminar.Core.Documents;
using Luminar.DAM.Core.Containers;
using Luminar.DAM.Core.Interfaces;
using Luminar.DAM.Core.Settings;
using Luminar.DAM.Infrastructure.ViewModels.Locators;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar4.RightPanel.Factories;
using Luminar4.RightPanel.ViewModels;
using Prism.Events;

namespace RightPanel.Example
{
    /// <summary>
    /// Owns one instance of each host service and hands them to the panel; every property gets its
    /// object once, from an initializer or the constructor.
    /// </summary>
    public class Host
    {
        public Host()
        {
            // The property initializers have already run, so the aggregator exists here. It goes
            // into the static EventContainer first because BaseFiltersGroupViewModel reads it from
            // there in its constructor to subscribe, so this must happen before any tab is built.
            EventContainer.EventInstance.EventAggregator = EventAggregator;
            // One FiltersCatalog fills all four filter roles of the factory, so they share its
            // single group map.
            var filters = new FiltersCatalog();
            // The layers tab reads this container's CurrentImageDocument when the buttons are
            // created, and that is still null before any Open.
            var factory = new FiltersTabsFactory(LuminarContainer, EventAggregator, filters, filters, filters, filters, ViewModelsLocator);
            Panel = new RightPanelViewModel(new RenderManager(), factory, Settings, Dispatcher, DAMContainer,
                                            FilterValuesSaver, QuickCompareValueSaver, EventAggregator);
        }

        public IEventAggregator EventAggregator { get; } = new EventAggregator();
        public LuminarContainer LuminarContainer { get; } = new LuminarContainer();
        public DAMContainer DAMContainer { get; } = new DAMContainer();
        public HostDispatcher Dispatcher { get; } = new HostDispatcher();
        public DAMSettings Settings { get; } = new DAMSettings();
        public FilterValuesSaver FilterValuesSaver { get; } = new FilterValuesSaver();
        public QuickCompareValueSaver QuickCompareValueSaver { get; } = new QuickCompareValueSaver();
        public RightPanelViewModelsLocator ViewModelsLocator { get; } = new RightPanelViewModelsLocator();
        public RightPanelViewModel Panel { get; }

        /// <summary>
        /// Makes the document current, then tells the app that it is open.
        /// </summary>
        public void Open(LuminarImageDocument document)
        {
            // Both containers are set before publishing, so handlers that read
            // CurrentImageDocument see the new document and not the previous one.
            LuminarContainer.CurrentImageDocument = document;
            DAMContainer.CurrentImageDocument = document;
            EventAggregator.GetEvent<NewDocumentCreated>().Publish(document);
        }
    }
}
