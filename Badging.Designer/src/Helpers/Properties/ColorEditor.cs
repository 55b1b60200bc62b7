using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Badging.Designer.Helpers.Properties
{
    /// <summary>
    /// Edits a Color property as text: a name such as "Red" or "#AARRGGBB".
    /// </summary>
    public class ColorEditor : ITypeEditor
    {
        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            var textBox = new TextBox();
            BindingOperations.SetBinding(textBox, TextBox.TextProperty, new Binding(nameof(PropertyItem.Value)) { Source = propertyItem, Mode = BindingMode.TwoWay });
            return textBox;
        }
    }
}
