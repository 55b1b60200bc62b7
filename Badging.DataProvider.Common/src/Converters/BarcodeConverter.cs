/*
 * Renders values as barcode images for WPF binding. Convert turns integers, strings and dates into
 * text, and every other value into the text "Unknown format". GenerateBarcodeImageSource then
 * draws that text with ZXing at 400 by 100 and turns the resulting PNG into a BitmapImage.
 * GenerateBarcodeBase64Source draws the same bitmap but wraps it as base64 PNG. Both fall back to
 * placeholder images from ImageSourceConverter when the text is empty or encoding throws.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZXing;
using ZXing.Common;
using ZXing.Windows.Compatibility;

using DI = System.Drawing.Imaging;

namespace Badging.DataProvider.Common.Converters
{
    public class BarcodeConverter : IValueConverter
    {
        /// <summary>
        /// Symbology used by Convert; the parameterless constructor keeps CODE_128.
        /// </summary>
        private BarcodeFormat _BarcodeFormat = BarcodeFormat.CODE_128;

        public BarcodeConverter() : base()
        { }

        public BarcodeConverter(BarcodeFormat barcodeFormat) : this()
        {
            _BarcodeFormat = barcodeFormat;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The comparison is exact, so only a target type of ImageSource itself is accepted.
            if (targetType != typeof(ImageSource))
            {
                throw new InvalidOperationException("The target must be ImageSource or derived types");
            }
            if (value != null)
            {
                // Integer types are encoded through ToString, so 42 becomes the text "42"; other
                // numeric types such as double fall through to the "Unknown format" text.
                if (value is short || value is ushort || value is int || value is uint || value is long || value is ulong)
                {
                    return GenerateBarcodeImageSource(false, value.ToString(), _BarcodeFormat);
                }
                if (value is string)
                {
                    return GenerateBarcodeImageSource(false, value as string, _BarcodeFormat);
                }
                if (value is DateTime)
                {
                    // The converter parameter is cast to string, so it must be null or a string;
                    // null or empty gives DateTime.ToString with an empty format, which is the
                    // current culture's general date format.
                    var format = string.IsNullOrEmpty((string)parameter) ? string.Empty : (string)parameter;
                    string strValue = ((DateTime)value).ToString(format);
                    return GenerateBarcodeImageSource(false, strValue, _BarcodeFormat);
                }
            }
            // Null and unsupported types still produce a barcode, one that encodes this literal
            // text.
            return GenerateBarcodeImageSource(false, "Unknown format", _BarcodeFormat);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static Bitmap _GenerateBitmap(string value, BarcodeFormat barcodeFormat)
        {
            // PureBarcode leaves out the human-readable text line, so the image holds only the
            // bars.
            var writer = new ZXing.Windows.Compatibility.BarcodeWriter
            {
                Options = new EncodingOptions
                {
                    PureBarcode = true,
                    Width = 400,
                    Height = 100
                },
                Format = barcodeFormat
            };
            // Throws when the content can't be encoded in the chosen format; both callers catch
            // this.
            return writer.Write(value);
        }

        public static BitmapImage GenerateBarcodeImageSource(bool isDesignMode, string value = "", BarcodeFormat barcodeFormat = BarcodeFormat.CODE_128)
        {
            // Empty text yields the placeholder image in design mode and the one-pixel image
            // otherwise, without calling ZXing.
            if (string.IsNullOrEmpty(value))
            {
                return isDesignMode ? ImageSourceConverter.GetEmptyDesignBitmapImage() : ImageSourceConverter.GetEmptyBitmapImage();
            }
            try
            {
                var bitmap = _GenerateBitmap(value, barcodeFormat);

                using (var ms = new MemoryStream())
                {
                    bitmap.Save(ms, DI.ImageFormat.Png);
                    // Rewind so the BitmapImage decodes from the first PNG byte instead of the end
                    // position left by Save.
                    ms.Position = 0;

                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = ms;
                    // OnLoad makes EndInit read the whole stream now, which lets the using block
                    // dispose the stream before the image is used.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.EndInit();
                    return bitmapImage;
                }
            }
            catch
            {
                return isDesignMode ? ImageSourceConverter.GetEmptyDesignBitmapImage() : ImageSourceConverter.GetEmptyBitmapImage();
            }
        }

        public static BitmapSource GenerateBarcodeBase64Source(string value = "", BarcodeFormat barcodeFormat = BarcodeFormat.CODE_128)
        {
            if (string.IsNullOrEmpty(value))
            {
                // Unlike GenerateBarcodeImageSource, both empty text and failures return the
                // design placeholder here.
                return ImageSourceConverter.GetEmptyDesignBitmapImage();
            }
            try
            {
                var bitmap = _GenerateBitmap(value, barcodeFormat);

                return new Base64BitmapImage
                {
                    Base64Source = ImageSourceConverter.ImageToBase64(bitmap)
                };
            }
            catch
            {
                return ImageSourceConverter.GetEmptyDesignBitmapImage();
            }
        }
    }
}
