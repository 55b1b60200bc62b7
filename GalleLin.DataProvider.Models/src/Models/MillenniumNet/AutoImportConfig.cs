using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// One setting of the cardholder auto import, stored as text.
    /// </summary>
    public class AutoImportConfig
    {
        public CardholderImportConfig Name { get; set; }
        public string Value { get; set; }
    }
}
