// Stand-in for the DevExpress.Xpf.Core EnumItemsSource markup extension: the members of an enum as items
// with Id (the value) and Name (its [Display] name, else the member name).
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;

namespace DevExpress.Xpf.Core
{
    public class EnumItemsSourceExtension : MarkupExtension
    {
        public Type EnumType { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Enum.GetValues(EnumType).Cast<object>()
                .Select(value => new EnumMemberInfo(value, EnumType.GetField(value.ToString())?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? value.ToString()))
                .ToList();
        }
    }

    public class EnumMemberInfo
    {
        public EnumMemberInfo(object id, string name)
        {
            Id = id;
            Name = name;
        }

        public object Id { get; }

        public string Name { get; }

        public override string ToString() => Name;
    }
}
