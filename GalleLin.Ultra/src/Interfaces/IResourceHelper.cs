using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Access to embedded and cached resources and to colour conversion.
    /// </summary>
    public interface IResourceHelper
    {
        /// <summary>
        /// Метод чтения ресурса XML-формата по имени и его возврата.
        /// </summary>
        /// <param name="resourceName">
        /// Имя ресурса.
        /// </param>
        /// <returns>
        /// Возвращает ресурс XML-формата.
        /// </returns>
        XmlDocument ReadResourceXml(string resourceName);

        /// <summary>
        /// Метод чтения ресурса строкового формата по имени и его возврата.
        /// </summary>
        /// <param name="resourceName">
        /// Имя ресурса.
        /// </param>
        /// <returns>
        /// Возвращает ресурс строкового формата.
        /// </returns>
        string ReadResourceString(string resourceName);

        /// <summary>
        /// Метод получения изображения из кэша ресурсов (если ранее не было добавлено, добавляет изображение).
        /// </summary>
        /// <param name="ImageName">
        /// Имя изображения.
        /// </param>
        /// <returns>
        /// Возвращает запрашиваемый ресурс - изображение.
        /// </returns>
        BitmapImage GetImageFromResource(string ImageName);

        /// <summary>
        /// Converts an integer colour value to a Color.
        /// </summary>
        Color FromInt(int color);
        /// <summary>
        /// The reverse of FromInt; the two should be kept in step.
        /// </summary>
        int FromColor(Color color);

        /// <summary>
        /// Returns a resource as a string by name, alongside ReadResourceString.
        /// </summary>
        string GetResource(string resourceName);
    }
}
