/*
 * An event ID on a device, with IsDoor marking door devices.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DeviceEvent
    {
        public bool IsDoor { get; set; }

        public int EventID { get; set; }

        public int DeviceID { get; set; }
    }
}
