using Common.Infrastructure.Logics.Special;
using Common.Web.Helpers;
using Luminar4.RightPanel.ViewModels.Tabs;

namespace Luminar4.RightPanel.ViewModels.TabButtons
{
    public class HistoryTabButtonViewModel : TabButtonViewModel<HistoryStepsTabViewModel>
    {
        public HistoryTabButtonViewModel(HistoryStepsTabViewModel tabViewModel)
        : base(tabViewModel)
        {
        }

        protected override void SetTabIsChecked(bool value)
        {
            TabViewModel.IsSelected = value;
            // Sent only when the tab is selected, not when another tab deselects it; IsChecked
            // calls this only on a change.
            if (value)
                Analytics.SendAsync(AnalyticsEventsEnum.RPHistoryClick, null, "");
        }
    }
}
