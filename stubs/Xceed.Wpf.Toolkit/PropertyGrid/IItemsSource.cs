// Stand-in for Xceed.Wpf.Toolkit.PropertyGrid.Attributes.IItemsSource, ItemCollection and Item (Extended WPF
// Toolkit): the type named by [ItemsSource] lists the values (with display names) a property may take.
using System.Collections.Generic;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    public interface IItemsSource
    {
        ItemCollection GetValues();
    }

    public class Item
    {
        public string DisplayName { get; set; }

        public object Value { get; set; }
    }

    public class ItemCollection : List<Item>
    {
        public void Add(object value, string displayName)
        {
            Add(new Item { Value = value, DisplayName = displayName });
        }
    }
}
