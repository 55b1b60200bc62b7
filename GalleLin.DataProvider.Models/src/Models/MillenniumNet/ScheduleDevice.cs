using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Device a scheduled task acts on.
    /// </summary>
    public class ScheduleDevice
    {
        public int ScheduleID { get; set; }
        public int ObjectID { get; set; }
        public ObjectType ObjectTypeID { get; set; }
        public HardwareType HardwareTypeID { get; set; }
    }
}
