/*
 * Reads files packed into the WPF application as XML, text or images, using relative resource URIs
 * rooted at the application, and converts colours to and from a packed 0xRRGGBB integer.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Helpers
{
    public class ResourceHelper : IResourceHelper
    {
        public XmlDocument ReadResourceXml(string resourceName)
        {
            // The leading slash makes the name resolve from the application root, so names are
            // paths like "Data/file.xml".
            var xmlStream = Application.GetResourceStream(new Uri("/" + resourceName, UriKind.Relative));
            var xmlDoc    = new XmlDocument();
            xmlDoc.Load(xmlStream.Stream);
            return xmlDoc;
        }

        public string ReadResourceString(string resourceName)
        {
            var stream = Application.GetResourceStream(new Uri("/" + resourceName, UriKind.Relative)).Stream;
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        public BitmapImage GetImageFromResource(string ImageName)
        {
            var imgSrc = new BitmapImage();
            imgSrc.BeginInit();
            // Images must sit in an Images folder of the entry assembly, addressed by its assembly
            // name plus ";component".
            imgSrc.UriSource = new Uri(
                "/" + Assembly.GetEntryAssembly().GetName().Name + ";component/Images/" +
                ImageName, UriKind.Relative);
            imgSrc.EndInit();
            return imgSrc;
        }

        public Color FromInt(int color)
        {
            var bytes = BitConverter.GetBytes(color);
            // On little-endian machines, byte 0 is the lowest byte, so 0x00FF8040 gives R=0xFF,
            // G=0x80, B=0x40, and the top byte is ignored.
            return Color.FromRgb(bytes[2], bytes[1], bytes[0]);
        }

        /// <summary>
        /// Inverse of FromInt: alpha is dropped and the top byte is zero, so R=0xFF, G=0x80, B=0x40
        /// gives 0x00FF8040.
        /// </summary>
        public int FromColor(Color color) { return BitConverter.ToInt32(new[] { color.B, color.G, color.R, (byte)0 }, 0); }

        /// <summary>
        /// Returns the same text as ReadResourceString for the same name.
        /// </summary>
        public string GetResource(string resourceName)
        {
            var resource = string.Empty;
            using (var r = new StreamReader(Application.GetResourceStream(new Uri("/" + resourceName, UriKind.Relative)).Stream))
            {
                resource = r.ReadToEnd();
                r.Close();
            }

            return resource;
        }
    }
}
