/*
 * Extends the filters tab button with visibility. The tab's VisibilityChanged event sets
 * IsVisible, so the button can show or hide depending on whether the current layer has deprecated
 * filters.
 */
using Common.Core.Interfaces;
using Luminar4.RightPanel.ViewModels.Tabs;

namespace Luminar4.RightPanel.ViewModels.TabButtons
{
    public class ModifiedTabButtonViewModel: FiltersTabButtonViewModel
    {
        private bool _isVisible;

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                // Unlike IsHighlighted, every assignment raises PropertyChanged, even when the
                // value is unchanged.
                _isVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }
        
        public ModifiedTabButtonViewModel(ModifiedFiltersTabViewModel tabViewModel)
            : base(tabViewModel)
        {
            tabViewModel.HighlightChanged += SetHighlight;
            tabViewModel.VisibilityChanged += TabViewModelOnVisibilityChanged;
        }

        private void TabViewModelOnVisibilityChanged(bool isVisible)
        {
            IsVisible = isVisible;
        } 
    }
}
