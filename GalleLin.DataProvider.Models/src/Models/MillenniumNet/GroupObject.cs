/*
 * Places an object of some type in a group. Equality and hashing use only ObjectID and
 * ObjectTypeID, so the same object in two groups counts as equal.
 */
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class GroupObject
    {
        public int GroupID { get; set; }

        public int ObjectID { get; set; }

        public HardwareType HardwareTypeID { get; set; }

        public Common.ObjectType ObjectTypeID { get; set; }

        public int ParentID { get; set; }

        public override bool Equals(object obj)
        {
            GroupObject other = obj as GroupObject;
            return other != null && this.ObjectID == other.ObjectID && this.ObjectTypeID == other.ObjectTypeID;
        }

        public override int GetHashCode()
        {
            // The XOR of the two hashes. Equal objects share both inputs, so this agrees with
            // Equals.
            return this.ObjectID.GetHashCode() ^ this.ObjectTypeID.GetHashCode();
        }
    }
}
