/*
 * Verifies that a right panel obtained from the example host, once initialized, has its tab
 * buttons in a fixed order, essentials selected with its tab current, and a fixed set of extra
 * menu entries.
 */
using System.Linq;
using Common.MVVM.DataModels;
using Luminar4.RightPanel.ViewModels.TabButtons;
using RightPanel.Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RightPanel.Tests
{
    public class PanelStartTests
    {
        [Fact]
        public void InitThroughTheFactoryGivesEveryButtonWithEssentialsCurrent()
        {
            var panel = new Host().Panel;

            panel.Init();

            // The order is checked exactly: five filters buttons come first, then one each of
            // modified, history, layers and overlays.
            Assert.Equal(new[]
            {
                typeof(FiltersTabButtonViewModel), typeof(FiltersTabButtonViewModel), typeof(FiltersTabButtonViewModel),
                typeof(FiltersTabButtonViewModel), typeof(FiltersTabButtonViewModel), typeof(ModifiedTabButtonViewModel),
                typeof(HistoryTabButtonViewModel), typeof(LayersTabButtonViewModel), typeof(OverlaysTabButtonViewModel)
            }, panel.TabButtons.Select(x => x.GetType()));
            Assert.All(new[] { panel.ToolsButton, panel.EssentialsButton, panel.CreativeButton, panel.PortraitButton, panel.ProButton,
                               panel.DeprecatedButton, panel.HistoryButton, panel.LayersButton, panel.OverlaysButton }, Assert.NotNull);
            // Only the essentials button may be checked after Init.
            Assert.Equal(new[] { panel.EssentialsButton }, panel.TabButtons.Where(x => x.IsChecked));
            Assert.Same(panel.EssentialsButton.GetTab(), panel.CurrentViewModel);
            // Any menu entry that isn't a MenuSelectableItem is compared as "-", so separators
            // keep their positions in the expected list.
            Assert.Equal(new[] { "Revert to Original", "-", "Sync Adjustments", "-", "Copy Adjustments", "Paste Adjustments", "-", "Show Histogram" },
                         panel.MenuButton.MoreContextMenuItems.Select(x => (x as MenuSelectableItem)?.Header ?? "-"));
        }
    }
}
