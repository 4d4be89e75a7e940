/*
 * Declares a tab view model with a filter group type and selection state. It also takes
 * current-layer updates and module navigation, and raises an event carrying a visibility flag.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using System;

namespace Luminar4.RightPanel.ViewModels.Tabs
{
    public interface ITabViewModel
    {
        FilterGroupType Type { get; }
        string TypeName { get; }
        bool IsSelected { get; }
        void SetCurrentLayer(ILayer layer);

        event Action<bool> VisibilityChanged;

        void UpdateLayerInfo(ILayer currentLayer);
        void OnNavigateToModule(NavigationToViewEnum mode);
    }
}
