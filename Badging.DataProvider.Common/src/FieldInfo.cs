namespace Badging.DataProvider.Common
{
    /// <summary>
    /// One field of the data object that a badge element can be bound to; the binding path is
    /// "DataObject." + Name.
    /// </summary>
    public class FieldInfo
    {
        public string Name { get; set; } = string.Empty;

        public string DisplayName { get; set; } = string.Empty;

        public DataType DataType { get; set; }
    }
}
