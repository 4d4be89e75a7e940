/*
 * A tab button for the overlays tab that passes its checked state straight to the tab's IsSelected
 * flag.
 */
using Luminar4.RightPanel.ViewModels.Tabs;

namespace Luminar4.RightPanel.ViewModels.TabButtons
{
    public class OverlaysTabButtonViewModel: TabButtonViewModel<OverlaysTabViewModel>
    {
        public OverlaysTabButtonViewModel(OverlaysTabViewModel tabViewModel)
            : base(tabViewModel)
        {
        }

        protected override void SetTabIsChecked(bool value)
        {
            TabViewModel.IsSelected = value;
        }
    }
}
