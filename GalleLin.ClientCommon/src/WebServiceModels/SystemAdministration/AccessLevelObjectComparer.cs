using System.Collections.Generic;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration
{
    /// <summary>
    /// Comparer of AccessLevelObject
    /// </summary>
    public class AccessLevelObjectComparer : IEqualityComparer<AccessLevelObject>
    {
        /// <summary>
        /// Compares 2 values
        /// </summary>
        /// <param name="x">Item 1</param>
        /// <param name="y">Item 2</param>
        /// <returns></returns>
        public bool Equals(AccessLevelObject x, AccessLevelObject y)
        {
            // Name, TimePeriodName and GroupType are ignored. Two entries differing only in those
            // fields count as duplicates.
            return x.AccessLevelObjectType == y.AccessLevelObjectType && x.ObjectID == y.ObjectID && x.TimePeriodID == y.TimePeriodID && x.HardwareType == y.HardwareType;
        }
        /// <summary>
        /// Returns hash code
        /// </summary>
        /// <param name="cls">Object</param>
        /// <returns></returns>
        public int GetHashCode(AccessLevelObject cls)
        {
            if (cls == null)
            {
                return 0;
            }
            // Uses the same four fields as Equals, so entries that compare equal always hash
            // equal.
            return cls.AccessLevelObjectType.GetHashCode() ^ cls.ObjectID.GetHashCode() ^ cls.TimePeriodID.GetHashCode() ^ cls.HardwareType.GetHashCode();
        }
    }
}
