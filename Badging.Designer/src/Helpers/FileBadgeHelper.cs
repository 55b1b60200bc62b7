using System.IO;

namespace Badging.Designer.Helpers
{
    public static class FileBadgeHelper
    {
        /// <summary>
        /// A path in the badge's work folder, where its image links point, that no file has yet:
        /// "logo.png", else "logo(1).png", "logo(2).png" and so on.
        /// </summary>
        public static string GetUniqueName(string fileName)
        {
            string folder = Global.Static.CommonHelper.BadgeWorkDirectory;
            string path = Path.Combine(folder, fileName);
            for (int i = 1; File.Exists(path); i++)
            {
                path = Path.Combine(folder, $"{Path.GetFileNameWithoutExtension(fileName)}({i}){Path.GetExtension(fileName)}");
            }
            return path;
        }
    }
}
