/*
 * The editor takes the BindableProperty out of the grid item and writes the user's choices
 * straight back into it: choosing a field sets FieldInfo and FieldName, and the value editor under
 * the list edits Value. Subclasses narrow the list through GetFields and replace the value editor
 * through CreateValueEditor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Badging.DataProvider.Common;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Badging.Designer.Helpers.Properties
{
    /// <summary>
    /// Edits a BindableProperty: a list of the data provider's fields, whose first entry means no
    /// field (fixed content), and under it the fixed content, here text.
    /// </summary>
    public class BindablePropertyEditor : ITypeEditor
    {
        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            var property = (BindableProperty)propertyItem.Value;

            var fields = new ComboBox { DisplayMemberPath = nameof(FieldInfo.DisplayName) };
            // The "(None)" entry keeps the empty default Name, which is how the selection handler
            // tells fixed content from a field.
            fields.Items.Add(new FieldInfo { DisplayName = "(None)" });
            foreach (var field in GetFields())
                fields.Items.Add(field);
            // An empty FieldName matches "(None)" by its empty Name. A name that is no longer
            // listed also falls back to "(None)", and the property is left unchanged.
            fields.SelectedItem = fields.Items.Cast<FieldInfo>().FirstOrDefault(f => f.Name == property.FieldName) ?? fields.Items[0];
            fields.SelectionChanged += (sender, e) =>
            {
                var field = (FieldInfo)fields.SelectedItem;
                property.FieldInfo = string.IsNullOrEmpty(field.Name) ? null : field;
                property.FieldName = field.Name;
            };

            var panel = new StackPanel();
            panel.Children.Add(fields);
            panel.Children.Add(CreateValueEditor(property));
            return panel;
        }

        protected virtual IEnumerable<FieldInfo> GetFields()
        {
            var provider = Global.Static.DataProvider;
            // Provider fields come first, then user fields; a null UserFields adds none.
            return provider.Fields.Concat(provider.UserFields ?? new FieldInfo[0]);
        }

        protected virtual FrameworkElement CreateValueEditor(BindableProperty property)
        {
            var textBox = new TextBox();
            BindingOperations.SetBinding(textBox, TextBox.TextProperty, new Binding(nameof(BindableProperty.Value)) { Source = property, Mode = BindingMode.TwoWay });
            return textBox;
        }
    }
}
