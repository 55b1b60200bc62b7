/*
 * Flattens one relay's settings into a single row: the unit's ID and address, the relay's number,
 * mode, time value and time zone, and the device and event the relay is tied to.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDRcdDownloadInfo
    {
        public int ID { get; set; }

        public string RelayName { get; set; }

        public int RCDID { get; set; }

        public byte RCDAddress { get; set; }

        public byte RelayNumber { get; set; }

        public Common.DCD.RcdRelayMode Mode { get; set; }

        public byte TimeValue { get; set; }

        public int TimeZone { get; set; }

        public int DeviceID { get; set; }

        public Common.DCD.RcdRelayDeviceType DeviceTypeID { get; set; }

        public Common.DCD.RcdEventType EventID { get; set; }
    }
}
