/*
 * Ties a relay to one device and builds a short label from the device's type and ID.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDRcdRelayDevice
    {
        public int RcdRelayID { get; set; }
        
        public int DeviceID { get; set; }

        public Common.DCD.RcdRelayDeviceType DeviceTypeID { get; set; }

        public string RelayDevice
        {
            get
            {
                // A door with ID 7 gives "D7", an elevator "E7" and a floor "R7". Any other type
                // gives an empty string, so the label is never null.
                switch (DeviceTypeID)
                {
                    case Common.DCD.RcdRelayDeviceType.Door:
                        return "D" + DeviceID.ToString();

                    case Common.DCD.RcdRelayDeviceType.Elevator:
                        return "E" + DeviceID.ToString();

                    case Common.DCD.RcdRelayDeviceType.Floor:
                        return "R" + DeviceID.ToString();

                    default:
                        return string.Empty;
                }
            }
        }
    }
}
