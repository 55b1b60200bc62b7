using System.Windows;
using System.Windows.Media;

namespace GalleLin.Ultra.Styles
{

    public static partial class ResourceHelper
    {
        /// <summary>
        /// The application resource of that key, or null when it is missing or of another type.
        /// </summary>
        public static T FindResource<T>(string ResourceName) where T : class
        {
            return App.Current.TryFindResource(ResourceName) as T;
        }

        public static void SaveColorToResource(string ResourceName, Color value)
        {
            var brush = FindResource<SolidColorBrush>(ResourceName);

            if (brush == null || brush.IsFrozen)
            {
                App.Current.Resources[ResourceName] = new SolidColorBrush(value);
            }
            else
            {
                brush.Color = value;
            }

        }
    }
}
