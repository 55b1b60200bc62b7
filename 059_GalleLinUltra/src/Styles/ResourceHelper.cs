using System.Windows;
using System.Windows.Media;

namespace GalleLin.Ultra.Styles
{

    public static partial class ResourceHelper
    {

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
