/*
 * Checks how the panel's tabs react to filter edits by publishing events on the host's aggregator.
 * It covers the Essentials and Tools highlights, the analytics and value-changed events sent for
 * edits and for closing the app, the Deprecated tab for legacy filters, the color picker command
 * and the Layers tab's Transform command. The fixture, the helpers and OpenAndRun come from the
 * other part of PanelJobsTests. Each assert that directly follows a Publish relies on the handlers
 * having run by the time Publish returns.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.CropEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Mediators;
using Common.UserControls.Controls.Models;
using Common.Web.Helpers;
using Luminar.DAM.Infrastructure.ViewModels;
using Luminar.DAM.Infrastructure.ViewModels.Locators;
using Luminar.Filters.ViewModels;
using Luminar4.Filters.ViewModels;
using Luminar4.RightPanel.ViewModels.TabButtons;
using Luminar4.RightPanel.ViewModels.Tabs;
using Prism.Events;
using Xunit;

namespace RightPanel.Tests
{
    public partial class PanelJobsTests
    {
        [Fact]
        public void ButtonHighlightFollowsTheFilterChangesThatTheHostReports()
        {
            OpenAndRun();
            var essentials = (FiltersTabButtonViewModel)_host.Panel.EssentialsButton;
            var light = (FilterDTO)_background.FiltersGroup.Filters[0];
            Assert.False(essentials.IsHighlighted);

            // A new DTO, not the document's own, but with the Light filter's ID 11; being reported
            // as changed is expected to be enough to highlight the button.
            _host.EventAggregator.GetEvent<FilterUpdatedEvent>().Publish(new FilterDTO { ID = 11, FilterType = FilterType.Light, IsChanged = true });
            Assert.True(essentials.IsHighlighted);

            // Re-sending the background's group, whose Light filter still has IsChanged false, is
            // expected to clear the highlight again.
            _host.EventAggregator.GetEvent<FiltersGroupChangedEvent>().Publish((_background.ID, _background.FiltersGroup, null));
            Assert.False(essentials.IsHighlighted);

            light.IsChanged = true;
            // The tuple holds the background's layer ID, the Light filter's ID and a null third
            // item; the tab is expected to re-read the document's DTO changed just above.
            _host.EventAggregator.GetEvent<EffectUpdatedEvent>().Publish((_background.ID, light.ID, null));
            Assert.True(essentials.IsHighlighted);

            // HighlightChanged should fire only when the highlight flips. The first mask event
            // finds IsChanged still true and leaves the highlight on. The second, after IsChanged
            // is cleared, turns it off, even though a mask is now set.
            var refreshes = 0;
            ((FiltersTabViewModel)essentials.GetTab()).HighlightChanged += () => refreshes++;
            var masks = _host.EventAggregator.GetEvent<DodgeBurnMaskChangedEvent>();
            masks.Publish(light.ID);
            Assert.Equal(0, refreshes);
            light.IsChanged = false;
            light.DodgeBurnMask = new object();
            masks.Publish(light.ID);
            Assert.Equal(1, refreshes);
            Assert.False(essentials.IsHighlighted);

            var tools = (FiltersTabButtonViewModel)_host.Panel.ToolsButton;
            // The Tools button is expected to copy this view model's IsHighlighted whenever
            // CropExecuteEvent or NewDocumentCreated arrives, so the test sets it as the host
            // would after a crop.
            var crop = (CropViewModel)_host.ViewModelsLocator.GetCropViewModel();
            crop.IsHighlighted = true;
            _host.EventAggregator.GetEvent<CropExecuteEvent>().Publish();
            Assert.True(tools.IsHighlighted);
            crop.IsHighlighted = false;
            _host.EventAggregator.GetEvent<NewDocumentCreated>().Publish(_document);
            Assert.False(tools.IsHighlighted);
        }

        [Fact]
        public void FilterEditsAndRegisteredEventsSendAnalyticsForTheOpenDocument()
        {
            OpenAndRun();
            var effects = _host.EventAggregator.GetEvent<EffectUpdatedEvent>();
            // Published before the counter subscribes and before Sent is cleared, so an edit of
            // filter 5 comes before the counted ones and the repeat below edits the same filter.
            effects.Publish((1u, 5u, null));
            var valueChanges = 0;
            _host.EventAggregator.GetEvent<FilterValueChanged>().Subscribe(() => valueChanges++, ThreadOption.UIThread);
            Analytics.Sent.Clear();

            // Expected: a second edit of filter 5 raises no FilterValueChanged, an edit of filter
            // 7 raises one, and both edits send analytics, so Sent holds two entries.
            effects.Publish((1u, 5u, null));
            Assert.Equal(0, valueChanges);
            effects.Publish((1u, 7u, null));
            Assert.Equal(1, valueChanges);
            Assert.Equal(2, Analytics.Sent.Count);

            // Closing the app should add two entries labelled CloseAppEvent. The first carries a
            // (string, dictionary) pair whose dictionary maps document to the open document's Guid
            // as text; the second carries the Guid itself. Skip(2) passes over the two edit
            // entries.
            _host.EventAggregator.GetEvent<CloseAppEvent>().Publish();
            var closeData = Analytics.Sent.Skip(2).ToList();
            Assert.Equal(new[] { "CloseAppEvent", "CloseAppEvent" }, closeData.Select(x => x.label));
            Assert.Equal(_document.Guid.ToString(), (((string, Dictionary<string, string> properties)?)closeData[0].properties).Value.properties["document"]);
            Assert.Equal(_document.Guid, closeData[1].properties);
        }

        [Fact]
        public void DeprecatedTabShowsOnlyLegacyFiltersAndHidesWithoutThem()
        {
            // An OldVignette filter, ID 12, is added to the background before the document opens,
            // so it sits at Filters[1] after Light.
            _background.FiltersGroup.Filters.Add(new FilterDTO { ID = 12, FilterType = FilterType.OldVignette });
            OpenAndRun();
            var panel = _host.Panel;
            var deprecated = (ModifiedTabButtonViewModel)panel.DeprecatedButton;
            Assert.True(deprecated.IsVisible);
            // The Deprecated tab is expected to bind only the legacy filter, and the very DTO from
            // the layer rather than a copy.
            Assert.Same(_background.FiltersGroup.Filters[1],
                        ((BaseFilterViewModel)((FiltersTabViewModel)deprecated.GetTab()).Filters.Single().Data).GetModel().GetDTO());

            // Unchecking Essentials, checking Deprecated and then running ChangeTabCommand
            // switches tabs the way the button group would.
            panel.EssentialsButton.IsChecked = false;
            deprecated.IsChecked = true;
            panel.ChangeTabCommand.Execute(deprecated);
            // The Sky layer has no filters, so the Deprecated button should hide and the panel
            // should fall back to Essentials, checked and current.
            _host.EventAggregator.GetEvent<CurrentLayerChanged>().Publish(_sky);

            Assert.False(deprecated.IsVisible);
            Assert.Same(panel.EssentialsButton.GetTab(), panel.CurrentViewModel);
            Assert.True(panel.EssentialsButton.IsChecked);
        }

        [Fact]
        public void ColorPickerCommandChecksThePickerOnlyOnEssentialsColorPickerFilter()
        {
            OpenAndRun();
            var essentials = (FiltersTabViewModel)_host.Panel.EssentialsButton.GetTab();
            // Filters[1] is the Color Picker filter and Filters[0] is Light, in the order the open
            // document gives the Essentials tab.
            var colorFilter = (FilterViewModel)essentials.Filters[1].Data;
            var lightFilter = (FilterViewModel)essentials.Filters[0].Data;
            var lightPicker = new ColorPickerViewModel();
            lightFilter.Items.Add(lightPicker);
            var picker = colorFilter.Items.OfType<ColorPickerViewModel>().Single();
            var commands = _host.EventAggregator.GetEvent<ColorPickerCommandEvent>();

            // The payload names a filter and a checked state. A command aimed at Light leaves even
            // a picker added to Light unchecked; one aimed at the Color Picker filter checks its
            // picker.
            commands.Publish((lightFilter, true));
            Assert.False(lightPicker.IsShowPickerChecked);
            commands.Publish((colorFilter, true));
            Assert.True(picker.IsShowPickerChecked);

            _host.Panel.EssentialsButton.IsChecked = false;
            // With Essentials no longer checked, a command to uncheck is expected to be ignored,
            // so the picker stays checked.
            commands.Publish((colorFilter, false));
            Assert.True(picker.IsShowPickerChecked);
        }

        [Fact]
        public void LayersTabListsTheDocumentAndRunsTransformWhenTheImageAllowsIt()
        {
            // The Layers tab reads the document from LuminarContainer, which is set here without
            // opening the document through the host.
            _host.LuminarContainer.CurrentImageDocument = _document;
            _host.Panel.Init();
            var layers = (LayersTabViewModel)_host.Panel.LayersButton.GetTab();
            Assert.Same(_document.Layers, layers.Layers);

            var transform = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ToolsCommands.Transform;
            // The mediator container is shared through its static Instance, so ActionExecute is
            // cleared first; without an action, Transform cannot run.
            transform.ActionExecute = null;
            Assert.False(layers.TransformToolsModeCommand.CanExecute());
            var transforms = 0;
            transform.ActionExecute = () => transforms++;
            Assert.True(layers.TransformToolsModeCommand.CanExecute());

            var requeried = 0;
            layers.TransformToolsModeCommand.CanExecuteChanged += (sender, e) => requeried++;
            // This navigation event and the load-state change below are each expected to raise
            // CanExecuteChanged once.
            _host.EventAggregator.GetEvent<NavigationToModuleEvent>().Publish(NavigationToViewEnum.Crop);
            Assert.Equal(1, requeried);

            var loadState = _host.EventAggregator.GetEvent<ImageLoadStateChangedEvent>();
            loadState.Publish(true);
            Assert.Equal(2, requeried);
            // While only the preview is loaded the command cannot run, even with an action set;
            // after false is published it runs the action once.
            Assert.False(layers.TransformToolsModeCommand.CanExecute());
            loadState.Publish(false);
            layers.TransformToolsModeCommand.Execute();
            Assert.Equal(1, transforms);
        }
    }
}
