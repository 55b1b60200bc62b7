using System.Collections.Generic;

namespace Badging.DataProvider.Common
{
    /// <summary>
    /// Named values kept in a badge element's Tag (such as "type", "value" and "format" of a
    /// barcode), saved with the element in the side's XAML. A missing name reads as null.
    /// </summary>
    public class ExtendedProperties : Dictionary<string, string>
    {
        public ExtendedProperties()
        {
        }

        public ExtendedProperties(params KeyValuePair<string, string>[] values)
        {
            foreach (var value in values)
                base[value.Key] = value.Value;
        }

        public new string this[string key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }
    }
}
