// Stand-in for ZXing.Windows.Compatibility.BitmapRenderer (package ZXing.Windows.Compatibility): turns the
// encoded matrix into a System.Drawing.Bitmap through ZXing.Net's own PixelDataRenderer.
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Windows.Compatibility
{
    /// <summary>
    /// Has no Foreground, Background or TextFont settings, unlike ZXing.Net's BitmapRenderer; the
    /// pixels take PixelDataRenderer's defaults.
    /// </summary>
    public class BitmapRenderer : IBarcodeRenderer<Bitmap>
    {
        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content)
        {
            return Render(matrix, format, content, null);
        }

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            // PixelDataRenderer gives 32-bit BGRA pixels, the layout of Format32bppArgb.
            var pixels = new PixelDataRenderer().Render(matrix, format, content, options);
            var bitmap = new Bitmap(pixels.Width, pixels.Height, PixelFormat.Format32bppArgb);
            var data = bitmap.LockBits(new Rectangle(0, 0, pixels.Width, pixels.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < pixels.Height; y++)
                {
                    Marshal.Copy(pixels.Pixels, y * pixels.Width * 4, data.Scan0 + y * data.Stride, pixels.Width * 4);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }
    }
}
