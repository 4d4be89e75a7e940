// Stand-in for the host editor's WPF helpers that the layers list behaviors use. Compiled here; WPF does
// not run on this machine.
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Common.UserControls.Controls
{
    /// <summary>
    /// Draws a picture of the dragged element over the list, moved down by OffsetTop from where it started.
    /// </summary>
    public class DragAdorner : Adorner
    {
        private readonly VisualBrush _picture;
        private readonly Rect _start;
        private double _offsetTop;

        private DragAdorner(UIElement adornedElement, UIElement draggedElement) : base(adornedElement)
        {
            _picture = new VisualBrush(draggedElement) { Opacity = 0.7 };
            _start = new Rect(draggedElement.TranslatePoint(new Point(), adornedElement), draggedElement.RenderSize);
            IsHitTestVisible = false;
        }

        public double OffsetTop
        {
            get => _offsetTop;
            set
            {
                _offsetTop = value;
                InvalidateVisual();
            }
        }

        public static DragAdorner CreateAdorner(UIElement adornedElement, UIElement draggedElement)
        {
            var adorner = new DragAdorner(adornedElement, draggedElement);
            AdornerLayer.GetAdornerLayer(adornedElement)?.Add(adorner);
            return adorner;
        }

        public void RemoveSelf() => AdornerLayer.GetAdornerLayer(AdornedElement)?.Remove(this);

        protected override void OnRender(DrawingContext drawingContext) =>
            drawingContext.DrawRectangle(_picture, null, Rect.Offset(_start, 0, OffsetTop));
    }
}

namespace Common.MVVM.AttachedProperties
{
    /// <summary>
    /// A name that markup gives an element so that code can tell its role.
    /// </summary>
    public static class UiConfigurator
    {
        public static readonly DependencyProperty ExtendedNameProperty =
            DependencyProperty.RegisterAttached("ExtendedName", typeof(string), typeof(UiConfigurator), new PropertyMetadata(null));

        public static string GetExtendedName(DependencyObject element) => (string)element.GetValue(ExtendedNameProperty);

        public static void SetExtendedName(DependencyObject element, string value) => element.SetValue(ExtendedNameProperty, value);
    }
}

namespace Common.MVVM.Helper
{
    public static class UIHelper
    {
        /// <summary>
        /// The nearest visual ancestor of type T, the element itself included; null when there is none.
        /// </summary>
        public static T FindParent<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
                element = VisualTreeHelper.GetParent(element);

            return (T)element;
        }
    }
}
