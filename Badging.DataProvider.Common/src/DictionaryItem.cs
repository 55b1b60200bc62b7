namespace Badging.DataProvider.Common
{
    /// <summary>
    /// One entry of a lookup list; a combo box shows DisplayName and binds Value.
    /// </summary>
    public class DictionaryItem
    {
        public string DisplayName { get; set; } = string.Empty;

        public object Value { get; set; }
    }
}
