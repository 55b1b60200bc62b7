/*
 * Decodes an image byte array into a frozen BitmapImage; null or empty input returns null.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace GalleLin.Ultra.Helpers
{
    public static class LoadBitmapFromArray
    {
        public static BitmapImage LoadImage(byte[] imageData)
        {
            if (imageData == null || imageData.Length == 0) return null;
            var image = new BitmapImage();
            using (var mem = new System.IO.MemoryStream(imageData))
            {
                mem.Position = 0;
                image.BeginInit();
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad decodes the whole image during EndInit, so the stream can be disposed
                // when the using block ends.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = null;
                image.StreamSource = mem;
                image.EndInit();
            }
            // Freezing makes the image read-only, so threads other than the creating one can use
            // it.
            image.Freeze();
            return image;
        }
    }
}
