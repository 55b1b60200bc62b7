/*
 * Code-behind for a zoomable side viewer. It loads an empty template into its content grid and
 * supplies the FormBase position checks that keep moved or newly created elements inside the root
 * canvas. It also wires the zoom controls: fixed 1:1, fit-to-viewer, a percentage label and
 * Ctrl+mouse-wheel, all of which act only through the zoom slider's value.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Badging.Designer.Controls
{
    /// <summary>
    /// Interaction logic for SideViewer.xaml
    /// </summary>
    public partial class SideViewer : FormBase
    {
        public SideViewer()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the named XAML elements already exist.
            this.LoadEmpty("BageTemplate.xaml");
        }

        protected override Grid ContentHolder
        {
            get
            {
                return ContentHolderGrid;
            }
        }

        #region FormBase Members

        /// <summary>
        /// Subtracts the selected object's Position, then clamps so the whole element stays inside
        /// the canvas. Example: pt.X 50, Position.X 10 gives 40, and with an element width of 30 on
        /// a 60-wide canvas, 70 exceeds 60, so X becomes 30.
        /// </summary>
        protected override Point CheckNewPositionMove(Point pt)
        {
            Point pPt = new Point();

            pPt.X = pt.X - Global.Static.SelectedObject.Position.X;
            pPt.Y = pt.Y - Global.Static.SelectedObject.Position.Y;

            if (pPt.X < 0) pPt.X = 0;
            if (pPt.Y < 0) pPt.Y = 0;

            if (pPt.X + Global.Static.SelectedObject.Element.ActualWidth > this.RootCanvas.ActualWidth)
                pPt.X = this.RootCanvas.ActualWidth - Global.Static.SelectedObject.Element.ActualWidth;

            if (pPt.Y + Global.Static.SelectedObject.Element.ActualHeight > this.RootCanvas.ActualHeight)
                pPt.Y = this.RootCanvas.ActualHeight - Global.Static.SelectedObject.Element.ActualHeight;

            return pPt;
        }

        /// <summary>
        /// Clamps the raw point to the canvas bounds, then offsets and floors at zero. Unlike the
        /// move check, it does not account for the element's size on the right or bottom.
        /// </summary>
        protected override Point CheckNewPositionCreate(Point pt)
        {
            Point pPt = new Point(pt.X, pt.Y);

            if (pPt.X > this.RootCanvas.ActualWidth)
                pPt.X = this.RootCanvas.ActualWidth;
            if (pPt.Y > this.RootCanvas.ActualHeight)
                pPt.Y = this.RootCanvas.ActualHeight;

            pPt.X = pPt.X - Global.Static.SelectedObject.Position.X;
            pPt.Y = pPt.Y - Global.Static.SelectedObject.Position.Y;

            if (pPt.X < 0) pPt.X = 0;
            if (pPt.Y < 0) pPt.Y = 0;

            return pPt;
        }

        #endregion

        #region Event handlers; Internal

        void Show1to1_Click(object sender, RoutedEventArgs e)
        {
            this._ZoomSlider.Value = 1.0;
        }

        void ShowFit_Click(object sender, RoutedEventArgs e)
        {
            // The 10-pixel margin keeps the fitted canvas from touching the scroll viewer's edges.
            double ViewerWidth = this._ScrollViewer.ActualWidth - 10;
            double ViewerHeight = this._ScrollViewer.ActualHeight - 10;

            double xPossible = ViewerWidth / this.RootCanvas.Width;
            double yPossible = ViewerHeight / this.RootCanvas.Height;

            // Taking the smaller ratio makes both dimensions fit. Example: a 500x300 space and a
            // 1000x400 canvas give 0.5 and 0.75, so the zoom is 0.5.
            this._ZoomSlider.Value = Math.Min(xPossible, yPossible);
        }

        void _ZoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A slider value of 0.5 displays as "50%", rounded with no decimals.
            _ZoomTextValue.Text = string.Format("{0:#}%", this._ZoomSlider.Value * 100);
        }

        protected void UserControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // A standard 120-unit wheel notch changes the zoom by 0.3. The event is not marked
                // handled.
                this._ZoomSlider.Value += ((double)e.Delta / 400);
            }
        }

        #endregion
    }
}
