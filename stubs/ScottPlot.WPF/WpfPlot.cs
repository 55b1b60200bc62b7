// Stand-in for ScottPlot.WpfPlot and ScottPlot.Control.Configuration (ScottPlot.WPF 4): a WPF control that shows its Plot. The plot is drawn by
// ScottPlot 5 core into a PNG, which the control shows as an image; Refresh draws it again.
extern alias ScottPlot5;

using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ScottPlot
{
    public class WpfPlot : UserControl
    {
        private readonly Image image = new Image { Stretch = Stretch.None };

        public WpfPlot()
        {
            Content = image;
            SizeChanged += (s, e) => Refresh();
        }

        public Plot Plot { get; } = new Plot();

        public Control.Configuration Configuration { get; } = new Control.Configuration();

        public void Refresh()
        {
            int width = (int)ActualWidth;
            int height = (int)ActualHeight;
            if (width < 1 || height < 1)
            {
                return;
            }

            byte[] png = Plot.Plot5.GetImageBytes(width, height, ScottPlot5::ScottPlot.ImageFormat.Png);
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(png);
            bitmap.EndInit();
            bitmap.Freeze();
            image.Source = bitmap;
        }

        /// <summary>The plot coordinates under the mouse pointer, as placed by the last drawing.</summary>
        public (double x, double y) GetMouseCoordinates()
        {
            Point position = Mouse.GetPosition(this);
            var coordinates = Plot.Plot5.GetCoordinates(new ScottPlot5::ScottPlot.Pixel((float)position.X, (float)position.Y));
            return (coordinates.X, coordinates.Y);
        }
    }
}

namespace ScottPlot.Control
{
    /// <summary>Mouse interaction settings of a WpfPlot. The stand-in has no zoom or pan, so these only record the wish.</summary>
    public class Configuration
    {
        public bool Zoom { get; set; } = true;

        public bool LockHorizontalAxis { get; set; }

        public bool LockVerticalAxis { get; set; }
    }
}
