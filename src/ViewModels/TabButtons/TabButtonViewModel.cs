/*
 * Generic base for right-panel tab buttons, each bound to one tab view model. The button's type
 * and tooltip come from the tab, layer calls are forwarded to it, and checking the button is
 * passed on through the subclass's SetTabIsChecked.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Luminar4.RightPanel.ViewModels.Tabs;

namespace Luminar4.RightPanel.ViewModels.TabButtons
{
    public abstract class TabButtonViewModel<T> : ObservableItem, ITabButtonViewModel, IPanelButtonViewModel
                                                  where T : class, ITabViewModel
    {
        private bool _isChecked;


        protected T TabViewModel { get; }

        public FilterGroupType Type => TabViewModel.Type;
        public string ToolTipText => TabViewModel.TypeName;

        protected TabButtonViewModel(T tabViewModel)
        {
            TabViewModel = tabViewModel;
        }
        public ITabViewModel GetTab()
        {
            return TabViewModel;
        }
        
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Only a real change raises PropertyChanged and then calls SetTabIsChecked, in
                // that order; setting the same value twice does nothing.
                if (value != _isChecked)
                {
                    _isChecked = value;
                    RaisePropertyChanged(nameof(IsChecked));
                    SetTabIsChecked(value);
                }
            }
        }


        protected abstract void SetTabIsChecked(bool value);


        /// <summary>
        /// Does nothing by default; buttons that show a highlight override it.
        /// </summary>
        public virtual void SetHighlight()
        { }

        public virtual void SetCurrentLayer(ILayer layer)
            => TabViewModel.SetCurrentLayer(layer);

        public void UpdateLayerInfo(ILayer layer)
            => TabViewModel.UpdateLayerInfo(layer);
    }
}
