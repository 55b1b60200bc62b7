// Stand-in for ZXing.Windows.Compatibility.BarcodeWriter (package ZXing.Windows.Compatibility): a ZXing.Net
// barcode writer whose output is a System.Drawing.Bitmap.
using System.Drawing;

namespace ZXing.Windows.Compatibility
{
    public class BarcodeWriter : BarcodeWriter<Bitmap>
    {
        public BarcodeWriter()
        {
            Renderer = new BitmapRenderer();
        }
    }
}
