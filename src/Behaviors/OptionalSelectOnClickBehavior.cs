/*
 * Lets a press on an earlier item of the ListBox select it at once. The handler finds the
 * ListBoxItem under the pointer and ignores items that belong to a different items control. It
 * compares the item's AlternationIndex with SelectedIndex. When the clicked index is lower, it
 * sets SelectedItem from the item's DataContext and marks the event handled, so the ListBox's own
 * press handling is skipped.
 */
using Luminar4.RightPanel.Styles;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Luminar4.RightPanel.Behaviors
{
    public class OptionalSelectOnClickBehavior : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseDown += OnPreviewMouseDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewMouseDown -= OnPreviewMouseDown;
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var item = Common.MVVM.Helper.UIHelper.FindParent<ListBoxItem>((System.Windows.Media.Visual) e.OriginalSource);

            if (ItemsControl.ItemsControlFromItemContainer(item) != AssociatedObject)
                return;

            var index = item?.GetValue(ItemsControl.AlternationIndexProperty);
            if (!(index is int itemIndex))
                return;

            // For example, with item 3 selected, a press on item 1 selects it here. Pressing item
            // 3 or 5 falls through to normal handling.
            if (itemIndex < AssociatedObject.SelectedIndex)
            {
                AssociatedObject.SelectedItem = item.DataContext;
                e.Handled = true;
            }
        }
    }
}
