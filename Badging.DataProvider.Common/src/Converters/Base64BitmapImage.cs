/*
 * Lets XAML carry an image inline as base64 text. Setting Base64Source decodes the text once and
 * keeps the decoded frame. Every size, DPI, format, palette and pixel member then forwards to that
 * frame. With no text set, the image reports 0 by 0 pixels at 96 dpi in Pbgra32, and the
 * CopyPixels calls leave the buffer untouched.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Badging.DataProvider.Common.Converters
{
    /// <summary>
    /// A bitmap held as base64 image text, so that a side saved as XAML carries the picture itself
    /// (Base64Source) and gets it back when read. The pixels come from the decoded image.
    /// </summary>
    public class Base64BitmapImage : BitmapSource
    {
        private string _Base64Source;
        private BitmapSource _Source;

        public string Base64Source
        {
            get => _Base64Source;
            set
            {
                _Base64Source = value;
                // The OnLoad cache option reads the whole stream when the frame is created, so the
                // frame does not depend on the MemoryStream afterwards. Text that is not valid
                // base64 makes Convert.FromBase64String throw a FormatException.
                _Source = string.IsNullOrEmpty(value)
                    ? null
                    : BitmapFrame.Create(new MemoryStream(Convert.FromBase64String(value)), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        public override int PixelWidth => _Source?.PixelWidth ?? 0;

        public override int PixelHeight => _Source?.PixelHeight ?? 0;

        public override double DpiX => _Source?.DpiX ?? 96;

        public override double DpiY => _Source?.DpiY ?? 96;

        public override PixelFormat Format => _Source?.Format ?? PixelFormats.Pbgra32;

        public override BitmapPalette Palette => _Source?.Palette;

        public override void CopyPixels(Int32Rect sourceRect, Array pixels, int stride, int offset) => _Source?.CopyPixels(sourceRect, pixels, stride, offset);

        public override void CopyPixels(Array pixels, int stride, int offset) => _Source?.CopyPixels(pixels, stride, offset);

        public override void CopyPixels(Int32Rect sourceRect, IntPtr buffer, int bufferSize, int stride) => _Source?.CopyPixels(sourceRect, buffer, bufferSize, stride);

        /// <summary>
        /// Freezable requires this factory so that WPF can create new instances when it clones the
        /// image.
        /// </summary>
        protected override Freezable CreateInstanceCore() => new Base64BitmapImage();
    }
}
