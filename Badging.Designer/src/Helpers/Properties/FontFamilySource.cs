/*
 * Each installed font family is listed in order of its Source name, with the FontFamily object as
 * the value and its Source as the text shown.
 */
using System.Linq;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Badging.Designer.Helpers.Properties
{
    /// <summary>
    /// The fonts installed on this computer, by name.
    /// </summary>
    public class FontFamilySource : IItemsSource
    {
        public ItemCollection GetValues()
        {
            var items = new ItemCollection();
            foreach (var fontFamily in Fonts.SystemFontFamilies.OrderBy(f => f.Source))
                items.Add(fontFamily, fontFamily.Source);
            return items;
        }
    }
}
