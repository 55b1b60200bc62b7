using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Badging.DataProvider.Common.Converters;

namespace Badging.Common.Helpers
{
    public static partial class PrintHelper
    {
        /// <summary>
        /// The design-time image placeholder is not printed: an image on the side's canvas that
        /// still shows it gets the empty one-pixel image.
        /// </summary>
        static void _NormalizeUIElementsBeforePrint(FrameworkElement visual)
        {
            var canvas = ((visual as Border)?.Child as ContentControl)?.Content as Canvas;
            if (canvas == null)
                return;

            foreach (var image in canvas.Children.OfType<Image>())
            {
                if ((image.Source as BitmapImage)?.UriSource?.OriginalString.EndsWith("component/Images/ImagePlaceholder.png") == true)
                    image.Source = ImageSourceConverter.GetEmptyBitmapImage();
            }
        }
    }
}
