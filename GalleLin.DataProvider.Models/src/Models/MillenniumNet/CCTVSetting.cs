/*
 * Pairs a setting name, taken from a shared enum, with its value stored as text.
 */
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CCTVSetting
    {
        public CCTVOption Name { get; set; }
        public string Value { get; set; }
    }
}
