using System.Linq;
using Badging.DataProvider.Common;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Badging.Designer.Helpers.Properties
{
    /// <summary>
    /// The data provider's lookup (Dictionary) fields a combo box can be bound to, as "##" and the
    /// field name, the form ComboBoxProperties.FieldName reads and writes.
    /// </summary>
    public class LookupFieldsSource : IItemsSource
    {
        public ItemCollection GetValues()
        {
            var items = new ItemCollection();
            var provider = Global.Static.DataProvider;
            foreach (var field in provider.Fields.Concat(provider.UserFields ?? new FieldInfo[0]).Where(f => f.DataType == DataType.Dictionary))
                items.Add("##" + field.Name, field.DisplayName);
            return items;
        }
    }
}
