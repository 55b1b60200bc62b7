/*
 * Holds an object type, its group and a display name. Two instances are equal when both ObjectType
 * and GroupType match, and NameWithParent plays no part in equality.
 */
namespace GalleLin.Ultra.ViewModels.Settings
{
    /// <summary>
    /// 手动布防、手动清防可操作设备类型
    /// </summary>
    public class OperatorCommandDeviceType
    {
        public GalleLin.Common.ObjectType ObjectType { get; set; }

        public string NameWithParent { get; set; }

        public GalleLin.Common.GlobalHardwareType GroupType { get; set; }

        public override bool Equals(object? obj)
        {
            if (obj is not OperatorCommandDeviceType target)
            {
                return false;
            }
            return ObjectType == target.ObjectType && GroupType == target.GroupType;
        }

        public override int GetHashCode()
        {
            // Hashing only ObjectType stays consistent with Equals because equal instances share
            // it, and types that differ only by GroupType just share a hash.
            return ObjectType.GetHashCode();
        }
    }
}
