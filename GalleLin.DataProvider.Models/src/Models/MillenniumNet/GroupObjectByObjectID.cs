/*
 * Pairs a group ID with a global object type, one pair per instance.
 */
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class GroupObjectByObjectID
    {
        public int GroupID { get; set; }

        public Common.GlobalHardwareType GlobalObjectTypeID { get; set; }
    }
}
