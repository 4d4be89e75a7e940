/*
 * Hosts the right panel markup; its data context is set before InitializeComponent, so it is
 * already in place when the markup loads.
 */
using System.Windows.Controls;

namespace Luminar4.RightPanel.Views
{
    /// <summary>
    /// Interaction logic for RightPanelView.xaml
    /// </summary>
    public partial class RightPanelView : UserControl
    {
        public RightPanelView(object dataContext)
        {
            DataContext = dataContext;
            InitializeComponent();
        }
    }
}
