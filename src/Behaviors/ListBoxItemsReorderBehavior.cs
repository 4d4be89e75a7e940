/*
 * Lets the user reorder a ListBox's items by dragging the element named as the layer header. A
 * left press on that element records the pointer position and scroll offset and arms the _drag
 * flag. A later mouse move beyond the system drag distance starts a WPF drag-and-drop that carries
 * the item's DataContext. During the drag, PreviewDragOver scrolls the list near its edges and
 * moves the adorner. On drop, the dragged data and the data context of the target item (or null)
 * go to MoveCommand.
 */
using Luminar4.RightPanel.Styles;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Luminar4.RightPanel.Behaviors
{
    public class ListBoxItemsReorderBehavior : Behavior<ListBox>
    {
        private Point _dragStartPoint;
        /// <summary>
        /// The data format is this type's full name, so a drop that lacks it returns null from
        /// GetData in EndDrop and is ignored.
        /// </summary>
        private readonly string _formatSpecifier = typeof(ListBoxItemsReorderBehavior).FullName;
        private bool _drag = false;
        /// <summary>
        /// The pointer must be within 60 px of the top or bottom edge to scroll the list, and each
        /// PreviewDragOver event then scrolls it by 20 px.
        /// </summary>
        private const double ScrollingTolerancePixels = 60.0;
        private const double ScrollingOffsetPixels = 20.0;
        /// <summary>
        /// This is the scroll offset when the drag was armed, so ListDragOver can add any later
        /// scrolling to the adorner's position.
        /// </summary>
        private double _dragStartVerticalOffset = 0;
        private Common.UserControls.Controls.DragAdorner _dragAdorner = null;

        /// <summary>
        /// The default is null; with no command, BeginDrag refuses every drag and EndDrop does
        /// nothing.
        /// </summary>
        public static readonly DependencyProperty MoveCommandProperty =
            DependencyProperty.RegisterAttached("MoveCommand", typeof(ICommand), typeof(ListBoxItemsReorderBehavior), new PropertyMetadata(null));

        public ICommand MoveCommand
        {
            get { return (ICommand)GetValue(MoveCommandProperty); }
            set { SetValue(MoveCommandProperty, value); }
        }

        /// <summary>
        /// The mouse-down handler uses the preview event, so it runs before the ListBox handles the
        /// click.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseMove += new MouseEventHandler(DraggingElementPreviewMouseMove);
            AssociatedObject.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(DraggingElementPreviewMouseDown);
            AssociatedObject.PreviewDragOver += new DragEventHandler(ListDragOver);
            AssociatedObject.Drop += new DragEventHandler(EndDrop);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseMove -= DraggingElementPreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown -= DraggingElementPreviewMouseDown;
            AssociatedObject.PreviewDragOver -= ListDragOver;
            AssociatedObject.Drop -= EndDrop;
        }

        private void DraggingElementPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (CanDrag(e.OriginalSource))
            {
                this.InitDrag(this.AssociatedObject, e);
            }
        }

        private void DraggingElementPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (CanDrag(e.OriginalSource))
            {
                BeginDrag(e);
            }
        }

        /// <summary>
        /// This checks only the element actually hit (OriginalSource), so it must itself carry the
        /// header name, not merely sit inside the header.
        /// </summary>
        private bool CanDrag(object source)
        {
            return (source is FrameworkElement element && 
                (string)element.GetValue(Common.MVVM.AttachedProperties.UiConfigurator.ExtendedNameProperty) == ControlsNames.LayerHeaderName);
        }

        /// <summary>
        /// If no ScrollViewer is found in the visual tree, _drag stays unset and no drag can begin.
        /// </summary>
        private void InitDrag(ListBox parent, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            _dragStartPoint = e.GetPosition(parent);
            var scrollViewer = GetFirstVisualChild<ScrollViewer>(parent);
            if (scrollViewer == null)
                return;

            _dragStartVerticalOffset = scrollViewer.VerticalOffset;
            _drag = true;    
        }

        private void BeginDrag(MouseEventArgs e)
        {
            // Moves before an armed mouse-down, or after a drag ended, are ignored.
            if ((e.LeftButton != MouseButtonState.Pressed) || !_drag)
                return;

            var currentPoint = e.GetPosition(AssociatedObject);
            var diff = _dragStartPoint - currentPoint;

            // A drag starts only once either axis exceeds its limit. For example, if the pointer
            // moved 2 px across and 3 px down and both limits are larger, the method waits.
            if (Math.Abs(diff.X) < SystemParameters.MinimumHorizontalDragDistance
                            && Math.Abs(diff.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            var parent = FindParent<ListBoxItem>((DependencyObject)e.OriginalSource);
            if (parent == null)
            {
                _drag = false;
                return;
            }

            // The target is null here, so CanExecute decides only whether this item may be moved
            // at all.
            var parameters = new Luminar.Layers.DataModels.ItemsReorderCommandParameters(parent.DataContext, null);
            if ((MoveCommand == null) || !MoveCommand.CanExecute(parameters))
            {
                _drag = false;
                return;
            }

            // Re-arming resets the start point and offset to where the drag really begins, which
            // is the point the adorner offset is measured from.
            this.InitDrag(this.AssociatedObject, e);

            _dragAdorner = Common.UserControls.Controls.DragAdorner.CreateAdorner(AssociatedObject, parent);

            var data = new DataObject(_formatSpecifier, parent.DataContext);
            // DoDragDrop blocks until the drop or cancel, so EndDrop has already run when the
            // adorner is removed below.
            DragDrop.DoDragDrop(parent, data, DragDropEffects.Move);

            _dragAdorner.RemoveSelf();
            _drag = false;
        }

        private void EndDrop(object sender, DragEventArgs e)
        {
            _drag = false;
            if (!(sender is UIElement))
                return;

            // Dropping on empty list space gives no item, so the command receives a null target.
            var targetItem = FindParent<ListBoxItem>((DependencyObject)e.OriginalSource);
            var moveData = e.Data.GetData(_formatSpecifier);

            if (moveData == null)
                return;

            var targetData = targetItem?.DataContext;
            var parameters = new Luminar.Layers.DataModels.ItemsReorderCommandParameters(moveData, targetData);
            MoveCommand?.Execute(parameters);
        }

        private void ListDragOver(object sender, DragEventArgs args)
        {
            // try scroll with mouse near view top/bottom
            if (!(sender is FrameworkElement listBox))
                return;

            var dropPosition = args.GetPosition(listBox);
            // Worked example: with ActualHeight 400 and Y 370, Y exceeds 340, so the list scrolls
            // down by 20 px.
            var foundPosition = dropPosition.Y;
            double verticalShift = 0;

            var scrollViewer = GetFirstVisualChild<ScrollViewer>(listBox);
            if (scrollViewer != null)
            {
                if (foundPosition < ScrollingTolerancePixels)
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - ScrollingOffsetPixels);
                else if (foundPosition > listBox.ActualHeight - ScrollingTolerancePixels)
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + ScrollingOffsetPixels);

                verticalShift = scrollViewer.VerticalOffset - _dragStartVerticalOffset;
            }

            if (_dragAdorner != null)
            {
                // If the list has scrolled 40 px since the start, the adorner sits at Y minus the
                // start Y plus 40, so it stays under the pointer.
                _dragAdorner.OffsetTop = foundPosition - _dragStartPoint.Y + verticalShift;
            }
        }

        /// <summary>
        /// The walk checks the starting element first, then each ancestor; it returns null when
        /// none matches.
        /// </summary>
        private static T FindParent<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {
                if (current is T typed)
                    return typed;

                current = GetParentObject(current);
            } while (current != null);
            return default(T);
        }

        private static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null) return null;

            // handle content elements separately
            if (child is ContentElement contentElement)
            {
                DependencyObject parentContentElement = ContentOperations.GetParent(contentElement);
                if (parentContentElement != null) return parentContentElement;

                return contentElement is FrameworkContentElement fce ? fce.Parent : null;
            }

            // also try searching for parent in framework elements (such as DockPanel, etc)
            if (child is FrameworkElement frameworkElement)
            {
                // The logical parent is preferred, and the visual parent is used only when there
                // is none.
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null) return parent;
            }

            return VisualTreeHelper.GetParent(child);
        }

        /// <summary>
        /// The search is depth-first in child order and returns the first match, so the nearest
        /// nested ScrollViewer in the template is found.
        /// </summary>
        private static T GetFirstVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null)
                return null;

            int count = VisualTreeHelper.GetChildrenCount(depObj);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child is T typed)
                    return typed;

                var childOfChild = GetFirstVisualChild<T>(child);
                if (childOfChild != null)
                    return childOfChild;
            }

            return null;
        }
    }
}
