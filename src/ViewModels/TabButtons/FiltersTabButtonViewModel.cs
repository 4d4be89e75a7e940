/*
 * Mirrors a filters tab's highlight state onto its tab button. The tab's HighlightChanged callback
 * runs SetHighlight, which copies the tab's computed IsHighlighted into the button's own property,
 * and checking the button marks the tab as selected.
 */
using Luminar4.RightPanel.ViewModels.Tabs;

namespace Luminar4.RightPanel.ViewModels.TabButtons
{
    public class FiltersTabButtonViewModel: TabButtonViewModel<FiltersTabViewModel>
    {
        private bool _isHighlighted;

        public bool IsHighlighted
        {
            get { return _isHighlighted; }
            protected set
            {
                // Only a real change raises PropertyChanged, so repeated HighlightChanged calls
                // that leave the state the same stay quiet.
                if(value != _isHighlighted)
                {
                    _isHighlighted = value;
                    RaisePropertyChanged(nameof(IsHighlighted));
                }                
            }
        }


        public FiltersTabButtonViewModel(FiltersTabViewModel tabViewModel)
            : base(tabViewModel)
        {
            tabViewModel.HighlightChanged += SetHighlight;            
        }

        protected override void SetTabIsChecked(bool value)
        {
            TabViewModel.IsSelected = value;
        }

        public override void SetHighlight()
        {
            IsHighlighted = TabViewModel.IsHighlighted;
        }

    }
}
