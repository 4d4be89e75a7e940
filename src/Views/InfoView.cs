/*
 * Hosts the info panel markup and binds it to the InfoViewModel handed in by the caller.
 */
using System.Windows.Controls;
using Luminar.DAM.Info.ViewModels;

namespace Luminar4.RightPanel.Views
{
    /// <summary>
    /// Interaction logic for InfoView.xaml
    /// </summary>
    public partial class InfoView : UserControl
    {
        public InfoView(InfoViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
