using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// One object (door, reader, elevator...) in an access level with the time period it is allowed in.
    /// </summary>
    public class AccessLevelObject
    {
        public int AccessLevelID { get; set; }
        public int ObjectID { get; set; }
        public AccessLevelObjectType ObjectTypeID { get; set; }
        public HardwareType HardwareTypeID { get; set; }
        public int TimePeriodID { get; set; }
    }
}
