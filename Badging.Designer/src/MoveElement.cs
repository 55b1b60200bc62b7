using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Badging.Designer
{
    /// <summary>
    /// The element selected or being drawn on a side. Position is the mouse offset inside the
    /// element when it was picked, or the start point while it is drawn.
    /// </summary>
    public class MoveElement
    {
        private Adorner _Adorner;

        public FrameworkElement Element { get; set; }

        public Point Position { get; set; }

        public bool IsDrawing { get; set; }

        /// <summary>
        /// Marks the element as selected with a frame in its adorner layer.
        /// </summary>
        public void AddAdorner()
        {
            var layer = AdornerLayer.GetAdornerLayer(Element);
            if (layer == null)
                return;

            _Adorner = new SelectionAdorner(Element);
            layer.Add(_Adorner);
        }

        public void ClearAdoner()
        {
            if (_Adorner == null)
                return;

            AdornerLayer.GetAdornerLayer(_Adorner.AdornedElement)?.Remove(_Adorner);
            _Adorner = null;
        }

        private class SelectionAdorner : Adorner
        {
            public SelectionAdorner(UIElement adornedElement)
                : base(adornedElement)
            {
                IsHitTestVisible = false;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                drawingContext.DrawRectangle(null, new Pen(Brushes.Blue, 1) { DashStyle = DashStyles.Dash }, new Rect(AdornedElement.RenderSize));
            }
        }
    }
}
