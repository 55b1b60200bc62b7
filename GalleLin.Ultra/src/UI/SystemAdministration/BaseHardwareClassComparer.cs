using System.Collections.Generic;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// The same device: equal object type and ID (Groups matches group members with it).
    /// </summary>
    public class BaseHardwareClassComparer : IEqualityComparer<BaseHardwareClass>
    {
        public bool Equals(BaseHardwareClass x, BaseHardwareClass y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;
            return x.ID == y.ID && x.ObjectType == y.ObjectType;
        }

        public int GetHashCode(BaseHardwareClass obj)
        {
            return HashCode.Combine(obj.ID, obj.ObjectType);
        }
    }
}
