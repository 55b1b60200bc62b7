/*
 * The frame rectangle _Crop, in the element's own coordinates, is the one state shared by drawing,
 * the drag handlers and BpsCrop; dragging changes only its position, never its size. The handlers
 * act only after SubscribeOnElement hooks them to the element. A drag runs from a press inside the
 * frame, through moves that clamp the frame and redraw, to the release that ends mouse capture.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Badging.DataProvider.Common.Webcam
{
    /// <summary>
    /// Draws a crop frame of fixed size over the adorned element and dims the rest. While
    /// subscribed, dragging on the element moves the frame (kept inside the element) and raises
    /// CropChanged; BpsCrop returns the framed part of the element as shown.
    /// </summary>
    public class CroppingAdorner : Adorner
    {
        private Rect _Crop;
        /// <summary>
        /// Where inside the frame the press landed, so the frame does not jump to put its corner
        /// under the pointer; it is non-null only during a drag. Example: a press at (50, 40) with
        /// the frame at (30, 30) stores (20, 10).
        /// </summary>
        private Point? _DragOffset;

        public event RoutedEventHandler CropChanged;

        public CroppingAdorner(UIElement adornedElement, Rect crop)
            : base(adornedElement)
        {
            _Crop = crop;
            // Mouse input goes to the element under the adorner, where SubscribeOnElement listens.
            IsHitTestVisible = false;
        }

        public void SubscribeOnElement()
        {
            AdornedElement.MouseLeftButtonDown += _Element_MouseLeftButtonDown;
            AdornedElement.MouseMove += _Element_MouseMove;
            AdornedElement.MouseLeftButtonUp += _Element_MouseLeftButtonUp;
        }

        /// <summary>
        /// Removing handlers that were never added does nothing, so this can be called without a
        /// prior SubscribeOnElement.
        /// </summary>
        public void UnsubscribeFromElement()
        {
            AdornedElement.MouseLeftButtonDown -= _Element_MouseLeftButtonDown;
            AdornedElement.MouseMove -= _Element_MouseMove;
            AdornedElement.MouseLeftButtonUp -= _Element_MouseLeftButtonUp;
        }

        public BitmapSource BpsCrop()
        {
            var size = AdornedElement.RenderSize;
            // The frame is clipped to the element's bounds. A frame wholly outside the element, or
            // one under a pixel wide or high after clipping, gives null instead of a bitmap.
            var rect = Rect.Intersect(_Crop, new Rect(size));
            if (rect.IsEmpty || rect.Width < 1 || rect.Height < 1)
                return null;

            // The whole element is rendered at 96 DPI, so one WPF unit is one pixel and the
            // frame's coordinates index the bitmap directly; the int casts drop fractions.
            var bitmap = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(AdornedElement);
            // Min keeps the truncated crop rectangle within the truncated bitmap size.
            return new CroppedBitmap(bitmap, new Int32Rect((int)rect.X, (int)rect.Y,
                Math.Min((int)rect.Width, (int)size.Width - (int)rect.X), Math.Min((int)rect.Height, (int)size.Height - (int)rect.Y)));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Exclude subtracts the frame from the element's full area, leaving only the region
            // outside it, which is filled with black at alpha 128 of 255.
            var outside = new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(new Rect(AdornedElement.RenderSize)), new RectangleGeometry(_Crop));
            drawingContext.DrawGeometry(new SolidColorBrush(Color.FromArgb(128, 0, 0, 0)), null, outside);
            // The outline is drawn after the dimming so that it stays on top.
            drawingContext.DrawRectangle(null, new Pen(Brushes.White, 1), _Crop);
        }

        private void _Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var pt = e.GetPosition(AdornedElement);
            // A press outside the frame starts no drag, so _DragOffset stays null and later moves
            // are ignored.
            if (!_Crop.Contains(pt))
                return;

            _DragOffset = new Point(pt.X - _Crop.X, pt.Y - _Crop.Y);
            // Capture keeps move and release events coming to the element while the pointer is
            // outside it during a drag.
            AdornedElement.CaptureMouse();
        }

        private void _Element_MouseMove(object sender, MouseEventArgs e)
        {
            if (_DragOffset == null)
                return;

            var pt = e.GetPosition(AdornedElement);
            var size = AdornedElement.RenderSize;
            // The new left edge is the pointer minus the offset, clamped to 0 through element
            // width minus frame width. Example: element 400, frame 200, offset 20, pointer at 390
            // gives 370, clamped to 200.
            _Crop.X = Math.Max(0, Math.Min(pt.X - _DragOffset.Value.X, size.Width - _Crop.Width));
            _Crop.Y = Math.Max(0, Math.Min(pt.Y - _DragOffset.Value.Y, size.Height - _Crop.Height));
            InvalidateVisual();
            // Listeners hear of every move step, not only the final position at release.
            CropChanged?.Invoke(this, new RoutedEventArgs());
        }

        private void _Element_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_DragOffset == null)
                return;

            // Clearing the offset ends the drag, so moves after the release no longer shift the
            // frame.
            _DragOffset = null;
            AdornedElement.ReleaseMouseCapture();
        }
    }
}
