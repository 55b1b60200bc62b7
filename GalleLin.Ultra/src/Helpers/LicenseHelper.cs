/*
 * Holds two flags, LicenseOK and CanAddNewItem, that callers set and read.
 */
using GalleLin.Common;

namespace GalleLin.Ultra.Helpers
{
    public class LicenseHelper
    {
        public bool LicenseOK { get; set; }
        public bool CanAddNewItem { get; set; }
    }
}
