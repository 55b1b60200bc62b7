// Stand-in for Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemsSourceAttribute (Extended WPF Toolkit): names
// the type that supplies the values a property may take in the property grid.
using System;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ItemsSourceAttribute : Attribute
    {
        public ItemsSourceAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
