/*
 * Holds the shared fixture of PanelJobsTests and the tests for tab switching, opening documents,
 * layer changes, renaming, crop navigation, the histogram and the More menu. xUnit builds the
 * class anew for each test, so the host and the two-layer document are fresh every time. Static
 * state such as NavigationManager.Instance, PluginHelper.Instance, the mediator container and
 * Analytics.Sent outlives a test, so the tests reset the flags they set. Several tests assert
 * between Init, Open and RunPending to tell work done at once from work queued on the host's
 * dispatcher.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.MVVM.DataModels;
using Common.Plugin;
using Common.Web.Helpers;
using Luminar.Core.Documents;
using Luminar.DAM.Core.Mediators;
using Luminar.Filters.ViewModels;
using Luminar4.Instruments.Views;
using Luminar4.RightPanel.ViewModels.Tabs;
using RightPanel.Example;
using Xunit;

namespace RightPanel.Tests
{
    public partial class PanelJobsTests
    {
        private readonly Host _host = new Host();
        /// <summary>
        /// ID 1 is the layer ID that FilterJobsTests publishes as 1u, and IsRaw is the flag the
        /// tabs are expected to report as IsRawLayer.
        /// </summary>
        private readonly Layer _background = new Layer { ID = 1, Name = "Background", IsRaw = true };
        /// <summary>
        /// Carries no filters; tests switch to it to see a tab emptied or a change dropped.
        /// </summary>
        private readonly Layer _sky = new Layer { ID = 2, Name = "Sky" };
        private readonly LuminarImageDocument _document;

        public PanelJobsTests()
        {
            // Added before the document is built, so the background opens with a Light filter, ID
            // 11, at Filters[0].
            _background.FiltersGroup.Filters.Add(new FilterDTO { ID = 11, FilterType = FilterType.Light });
            _document = new LuminarImageDocument(_background, _sky);
            // NavigationManager.Instance is static, so brush mode left on by an earlier test would
            // leak into this one.
            NavigationManager.Instance.IsBrushMode = false;
        }

        /// <summary>
        /// Init comes first so the panel is subscribed when Open runs; RunPending then runs the
        /// work Open queued on the host's dispatcher for tabs that are not checked.
        /// </summary>
        private void OpenAndRun()
        {
            _host.Panel.Init();
            _host.Open(_document);
            _host.Dispatcher.RunPending();
        }

        /// <summary>
        /// A direct cast, so a button whose tab is not a FiltersTabViewModel throws
        /// InvalidCastException here.
        /// </summary>
        private FiltersTabViewModel Tab(Luminar4.RightPanel.ViewModels.TabButtons.ITabButtonViewModel button) =>
            (FiltersTabViewModel)button.GetTab();

        /// <summary>
        /// Keeps only entries backed by a BaseFilterViewModel, skipping views such as
        /// InstrumentView, and yields the DTO each one wraps so tests can compare it with the
        /// layer's filters by reference.
        /// </summary>
        private static IEnumerable<IFilterDTO> BoundFilters(FiltersTabViewModel tab) =>
            tab.Filters.Select(x => x.Data).OfType<BaseFilterViewModel>().Select(x => x.GetModel().GetDTO());

        [Fact]
        public void ChangeTabShowsTheTabLeavesBrushModeAndHistoryClicksAreSent()
        {
            var panel = _host.Panel;
            panel.Init();
            NavigationManager.Instance.IsBrushMode = true;

            // The command runs before the button is checked and is expected to make the tab
            // current, select it and leave brush mode.
            panel.ChangeTabCommand.Execute(panel.CreativeButton);
            panel.CreativeButton.IsChecked = true;

            Assert.Same(panel.CreativeButton.GetTab(), panel.CurrentViewModel);
            Assert.False(NavigationManager.Instance.IsBrushMode);
            Assert.True(panel.CreativeButton.GetTab().IsSelected);

            Analytics.Sent.Clear();
            // Checking History twice and then unchecking should send a single RPHistoryClick. The
            // repeat and the uncheck send nothing, and unchecking deselects the tab.
            panel.HistoryButton.IsChecked = true;
            panel.HistoryButton.IsChecked = true;
            panel.HistoryButton.IsChecked = false;
            Assert.Equal(new[] { AnalyticsEventsEnum.RPHistoryClick }.ToList(), Analytics.Sent.Select(x => x.analyticsEvent));
            Assert.False(panel.HistoryButton.GetTab().IsSelected);
        }

        [Fact]
        public void OpenDocumentUpdatesTheCheckedTabAtOnceAndTheOthersWhenTheHostRunsItsWork()
        {
            var panel = _host.Panel;
            panel.Init();

            // Without RunPending, only the checked Essentials tab is expected to be filled; both
            // savers take the document's Guid.
            _host.Open(_document);

            Assert.Equal(_document.Guid, _host.FilterValuesSaver.CurrentDocumentGuid);
            Assert.Equal(_document.Guid, _host.QuickCompareValueSaver.CurrentDocumentGuid);
            var essentials = Tab(panel.EssentialsButton);
            Assert.Equal("Background", essentials.LayerName);
            Assert.True(essentials.IsRawLayer);
            // The layer holds only Light; Color Picker and Structure are expected alongside it,
            // and the Light entry is the layer's DTO itself.
            Assert.Equal(new[] { FilterType.Light, FilterType.ColorPicker, FilterType.Structure }.ToList(), BoundFilters(essentials).Select(x => x.FilterType));
            Assert.Same(_background.FiltersGroup.Filters[0], BoundFilters(essentials).First());
            var tools = Tab(panel.ToolsButton);
            Assert.Null(tools.LayerName);

            // Runs the queued updates. The Tools tab then gets the layer name, ends with the crop
            // InstrumentView and binds only Erase, and Overlays shows the layer as raw.
            _host.Dispatcher.RunPending();

            Assert.Equal("Background", tools.LayerName);
            Assert.Equal(FilterType.Crop, ((InstrumentView)tools.Filters.Last()).FilterType);
            Assert.Equal(new[] { FilterType.Erase }.ToList(), BoundFilters(tools).Select(x => x.FilterType));
            var overlays = (OverlaysTabViewModel)panel.OverlaysButton.GetTab();
            Assert.Equal("Background", overlays.LayerName);
            Assert.True(overlays.IsRawLayer);
        }

        [Fact]
        public void LayerChangesAreDroppedWhenCancelledRepeatedOrWithoutDocument()
        {
            var panel = _host.Panel;
            panel.Init();
            _host.Open(_document);
            // The document is closed before RunPending. The Creative tab's name staying null shows
            // its queued update was dropped, as HostDispatcher skips work whose token is
            // cancelled.
            _document.Close();
            _host.Dispatcher.RunPending();
            Assert.Null(Tab(panel.CreativeButton).LayerName);

            // Brush mode staying on marks an event the panel ignored. Here that is first the layer
            // that is already current, then a change while DAMContainer has no document.
            NavigationManager.Instance.IsBrushMode = true;
            _host.EventAggregator.GetEvent<CurrentLayerChanged>().Publish(_background);
            Assert.True(NavigationManager.Instance.IsBrushMode);

            _host.DAMContainer.CurrentImageDocument = null;
            _host.EventAggregator.GetEvent<CurrentLayerChanged>().Publish(_sky);
            Assert.Equal("Background", Tab(panel.EssentialsButton).LayerName);
            Assert.True(NavigationManager.Instance.IsBrushMode);
        }

        [Fact]
        public void DocumentOpenedBeforeInitLeavesTheDefaultTabToInitAndItsLayerToTheNextChange()
        {
            // Opened before Init, so the panel misses the open. Init still makes Essentials
            // current, and the layer name arrives only with the next CurrentLayerChanged.
            _host.Open(_document);
            _host.Panel.Init();
            Assert.Same(_host.Panel.EssentialsButton.GetTab(), _host.Panel.CurrentViewModel);

            _host.EventAggregator.GetEvent<CurrentLayerChanged>().Publish(_background);
            Assert.Equal("Background", Tab(_host.Panel.EssentialsButton).LayerName);
        }

        [Fact]
        public void ToolsTabHasNoCropViewInPhotoshopPluginMode()
        {
            // IsPhotoshopPlugin needs both flags; the finally block resets them because
            // PluginHelper.Instance outlives the test.
            PluginHelper.Instance.IsPluginMode = PluginHelper.Instance.IsPhotoshopHost = true;
            try
            {
                var panel = _host.Panel;
                panel.Init();
                // Tools is checked before Open so its tab is filled at once, without RunPending,
                // and it must then hold no InstrumentView.
                panel.ToolsButton.IsChecked = true;
                _host.Open(_document);

                Assert.DoesNotContain(Tab(panel.ToolsButton).Filters, x => x is InstrumentView);
            }
            finally
            {
                PluginHelper.Instance.IsPluginMode = PluginHelper.Instance.IsPhotoshopHost = false;
            }
        }

        [Fact]
        public void RenamingTheCurrentLayerRefreshesEveryTab()
        {
            var panel = _host.Panel;
            OpenAndRun();

            _background.Name = "Renamed";
            // A rename reported for Sky, which is not the current layer, should change nothing.
            // One reported for Background should refresh the name on each of the three tabs
            // checked below.
            _host.EventAggregator.GetEvent<LayerNameChanged>().Publish(new LayerNameChangedParameters(_sky.ID));
            Assert.Equal("Background", Tab(panel.EssentialsButton).LayerName);

            _host.EventAggregator.GetEvent<LayerNameChanged>().Publish(new LayerNameChangedParameters(_background.ID));
            Assert.All(new[] { Tab(panel.EssentialsButton).LayerName, Tab(panel.ProButton).LayerName,
                               ((OverlaysTabViewModel)panel.OverlaysButton.GetTab()).LayerName }, name => Assert.Equal("Renamed", name));
        }

        [Fact]
        public void GoToCropShowsTheToolsTabAndCropNavigationSelectsTheCropView()
        {
            var panel = _host.Panel;
            OpenAndRun();
            var published = new List<NavigationToViewRightPanelEnum>();
            _host.EventAggregator.GetEvent<NavigationToModuleRightPanelEvent>().Subscribe(published.Add, Prism.Events.ThreadOption.UIThread);

            // Expected to publish ViewItemInfo once and to check and show the Tools tab.
            panel.GoToCrop();

            Assert.Equal(new[] { NavigationToViewRightPanelEnum.ViewItemInfo }.ToList(), published);
            Assert.True(panel.ToolsButton.IsChecked);
            var tools = Tab(panel.ToolsButton);
            Assert.Same(tools, panel.CurrentViewModel);

            var navigation = _host.EventAggregator.GetEvent<NavigationToModuleEvent>();
            // Crop should select the crop InstrumentView, and Crop2 should clear it while it is
            // selected. Together they add one more right-panel navigation, making two.
            navigation.Publish(NavigationToViewEnum.Crop);
            Assert.IsType<InstrumentView>(tools.SelectedFilter);
            navigation.Publish(NavigationToViewEnum.Crop2);
            Assert.Null(tools.SelectedFilter);
            Assert.Equal(2, published.Count);

            // With another filter selected, Crop2 is expected to leave the selection alone.
            tools.SelectedFilter = tools.Filters[0];
            navigation.Publish(NavigationToViewEnum.Crop2);
            Assert.Same(tools.Filters[0], tools.SelectedFilter);
        }

        [Fact]
        public void HistogramCommandFlipsVisibilitySavesItAndChecksTheMenuItem()
        {
            // Set before Init, so the panel is expected to start with the histogram visible; the
            // histogram item is the last one in the More menu.
            _host.Settings.IsHistogramVisible = true;
            var panel = _host.Panel;
            panel.Init();
            var menuItem = panel.MenuButton.MoreContextMenuItems.Last();
            Assert.True(panel.HistogramIsVisible);

            // Each run flips the panel's visibility and is expected to write the new value to the
            // settings and to the menu item's IsChecked.
            panel.MenuButton.HistogramCommand.Execute();

            Assert.False(panel.HistogramIsVisible);
            Assert.False(_host.Settings.IsHistogramVisible);
            Assert.False(menuItem.IsChecked);

            panel.MenuButton.HistogramCommand.Execute();
            Assert.True(_host.Settings.IsHistogramVisible);
            Assert.True(menuItem.IsChecked);
        }

        [Fact]
        public void MoreMenuRunsTheGalleryCommandsAndOffersLessInPluginMode()
        {
            var gallery = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().GalleryCommands;
            var ran = new List<string>();
            gallery.ResetAdjustment.ActionExecute = () => ran.Add("reset");
            gallery.SyncAdjustment.ActionExecute = () => ran.Add("sync");
            gallery.CopyAdjustment.ActionExecute = () => ran.Add("copy");
            gallery.PasteAdjustment.ActionExecute = () => ran.Add("paste");
            // OfType drops the separators; the first four items are expected to run reset, sync,
            // copy and paste, in that order.
            var items = _host.Panel.MenuButton.MoreContextMenuItems.OfType<MenuSelectableItem>().ToList();

            foreach (var item in items.Take(4))
                item.Command.Execute(null);

            Assert.Equal(new[] { "reset", "sync", "copy", "paste" }, ran);

            // A new Host is built after the flag is set, so its menu is made in plugin mode. The
            // headers compare as plain text because Translate here returns its text unchanged.
            PluginHelper.Instance.IsPluginMode = true;
            try
            {
                Assert.Equal(new[] { "Revert to Original", "Show Histogram" },
                             new Host().Panel.MenuButton.MoreContextMenuItems.OfType<MenuSelectableItem>().Select(x => x.Header));
            }
            finally
            {
                PluginHelper.Instance.IsPluginMode = false;
            }
        }
    }
}
