// Stand-in for the host editor: its observable base, menu items and localizer, as far as the panel uses them.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common.Infrastructure.MenuItems;

namespace Common.MVVM
{
    public class ObservableItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

namespace Common.Infrastructure.MenuItems
{
    public interface ICommonMenuItem
    {
        bool IsChecked { get; set; }
    }
}

namespace Common.MVVM.DataModels
{
    public class MenuSelectableItem : ObservableItem, ICommonMenuItem
    {
        private bool _isChecked;

        public MenuSelectableItem(string header, ICommand command)
        {
            Header = header;
            Command = command;
        }

        public string Header { get; }

        public ICommand Command { get; }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                RaisePropertyChanged();
            }
        }
    }

    public class MenuSeparator : ICommonMenuItem
    {
        public bool IsChecked { get; set; }
    }
}

namespace Common.Localizer.Helpers
{
    /// <summary>
    /// The stand-in has no translations: every text stays as it is.
    /// </summary>
    public static class TranslateExtensions
    {
        public static string Translate(this string text) => text;
    }
}
