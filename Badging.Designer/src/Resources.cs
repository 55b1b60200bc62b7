using System.IO;

namespace Badging.Designer
{
    /// <summary>
    /// Binary resources of the designer, embedded from the Resources folder.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The cursor (.cur) shown over a side while a drawing tool is selected.
        /// </summary>
        internal static byte[] Cross => _Read("Cross.cur");

        private static byte[] _Read(string name)
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("Badging.Designer.Resources." + name))
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
