/*
 * Declares button view models for the panel. A panel button only exposes tooltip text. A tab
 * button adds a filter group type, a checked state, access to its tab, highlighting, and
 * current-layer updates.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Luminar4.RightPanel.ViewModels.Tabs;

namespace Luminar4.RightPanel.ViewModels.TabButtons
{
    public interface IPanelButtonViewModel
    {
        string ToolTipText { get; }
    }

    public interface ITabButtonViewModel : IPanelButtonViewModel
    {
        FilterGroupType Type { get; }

        ITabViewModel GetTab();

        bool IsChecked { get; set; }

        void SetHighlight();

        void SetCurrentLayer(ILayer layer);

        void UpdateLayerInfo(ILayer layer);
    }
}
