/*
 * Turns bound image data into WPF image sources. A byte array is decoded as an encoded image, and
 * a string is loaded as a file only if that file exists. A System.Drawing.Bitmap is converted
 * first through a GDI handle and, if that throws, by copying its locked pixels. Anything else,
 * including null, yields a one-pixel resource image. Static helpers load the one-pixel and
 * placeholder resources and encode System.Drawing bitmaps as base64 PNG, which BarcodeConverter
 * uses for its fallbacks and base64 output.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Badging.DataProvider.Common.Converters
{
    public class ImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Releases GDI handles such as the one made by GetHbitmap, which the garbage collector
        /// doesn't free.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(ImageSource))
            {
                throw new InvalidOperationException("The target must be ImageSource or derived types");
            }

            if (value != null)
            {
                if (value is byte[])
                {
                    using (var ms = new MemoryStream((byte[])value))
                    {
                        var bi = new BitmapImage();
                        bi.BeginInit();
                        // OnLoad decodes during EndInit, so the image stays valid after the using
                        // block disposes the memory stream; PreservePixelFormat keeps the source
                        // pixel format instead of letting WPF choose one.
                        bi.CacheOption = BitmapCacheOption.OnLoad;
                        bi.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                        bi.StreamSource = ms;
                        bi.EndInit();
                        return bi;
                    }
                }
                if (value is string)
                {
                    var filePath = (string)value;
                    // A missing path falls through to the one-pixel image rather than throwing.
                    if (File.Exists(filePath))
                    {
                        var bi = new BitmapImage();
                        bi.BeginInit();
                        bi.CacheOption = BitmapCacheOption.OnLoad;
                        bi.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                        // OnLoad also reads the file fully at EndInit, so the image doesn't keep
                        // the file open.
                        bi.UriSource = new Uri(filePath);
                        bi.EndInit();
                        return bi;
                    }
                }
                if (value is System.Drawing.Bitmap)
                {
                    try
                    {
                        // Each failed attempt is swallowed so the next one runs; if both fail, the
                        // one-pixel image is returned.
                        return _BitmapSourceFromBitmap((Bitmap)value);
                    }
                    catch { }
                    try
                    {
                        return _BitmapSourceFromBitmapFast((Bitmap)value);
                    }
                    catch { }
                    return GetEmptyBitmapImage();
                }
            }
            return GetEmptyBitmapImage();
        }

        private BitmapSource _BitmapSourceFromBitmapFast(Bitmap bitmap)
        {
            var rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            // Locks the whole bitmap read-only in its own pixel format; Scan0 points at the first
            // row.
            var locked = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);
            // The buffer length is stride times height: a 400 by 100 bitmap with 24 bits per pixel
            // has a stride of 1200 bytes, giving 120000 bytes. BitmapSource.Create copies these
            // bytes, so unlocking right after is allowed.
            var bitmapSource = BitmapSource.Create(locked.Width, locked.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution, PixelFormats.Rgb24, null, locked.Scan0, locked.Stride * locked.Height, locked.Stride);
            bitmap.UnlockBits(locked);
            return bitmapSource;
        }

        private BitmapSource _BitmapSourceFromBitmap(Bitmap bitmap)
        {
            // GetHbitmap makes a new GDI bitmap that the caller owns; the finally block deletes it
            // whether or not conversion succeeds.
            var hBitmap = bitmap.GetHbitmap();

            try
            {
                // IntPtr.Zero means no palette, and Int32Rect.Empty takes the whole bitmap at its
                // own size.
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty,
                  BitmapSizeOptions.FromWidthAndHeight(bitmap.Width, bitmap.Height));
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static BitmapImage GetEmptyBitmapImage()
        {
            // Each call builds a new BitmapImage from the assembly resource, so callers never
            // share one instance.
            return _GetResourceBitmapImage("Badging.DataProvider.Common;component/Images/OnePixel.png");
        }

        public static BitmapImage GetEmptyDesignBitmapImage()
        {
            return _GetResourceBitmapImage("Badging.DataProvider.Common;component/Images/ImagePlaceholder.png");
        }

        private static BitmapImage _GetResourceBitmapImage(string uri)
        {
            var png = new BitmapImage();
            png.BeginInit();
            png.UriSource = new Uri(uri, UriKind.RelativeOrAbsolute);
            png.EndInit();
            return png;
        }

        public static Bitmap GetEmptyBitmap()
        {
            var source = GetEmptyBitmapImage();
            using (var outStream = new MemoryStream())
            {
                // Re-encodes the WPF resource image as PNG so System.Drawing can read it.
                var enc = new System.Windows.Media.Imaging.PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(source));
                enc.Save(outStream);
                outStream.Position = 0;
                // A System.Drawing.Bitmap loaded from a stream needs that stream for its lifetime,
                // so it is copied into a new Bitmap that stays valid after both using blocks
                // dispose.
                using (var streamBitmap = new System.Drawing.Bitmap(outStream))
                {
                    return new System.Drawing.Bitmap(streamBitmap);
                }
            }
        }

        public static string ImageToBase64(Bitmap bitmap)
        {
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                // ToArray takes the whole buffer regardless of the stream position left by Save.
                return System.Convert.ToBase64String(ms.ToArray());
            }
        }

        public static string GetEmptyBase64()
        {
            return ImageToBase64(GetEmptyBitmap());
        }
    }
}
