/*
 * An alarm number on a device, with IsDoor marking door devices.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DeviceAlarm
    {
        public bool IsDoor { get; set; }

        public byte Number { get; set; }

        public int ID { get; set; }

        public int DeviceID { get; set; }
    }
}
