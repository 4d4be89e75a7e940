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
            // Sent on every check-state change, both selecting and deselecting, because IsChecked
            // calls this only on a change.
            Analytics.SendAsync(AnalyticsEventsEnum.RPHistoryClick, null, "");
        }
    }
}
