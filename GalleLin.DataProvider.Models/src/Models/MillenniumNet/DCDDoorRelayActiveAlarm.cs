/*
 * Links a door to one relay alarm by their two IDs and has no behavior of its own.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDDoorRelayActiveAlarm
    {
        public int DoorID { get; set; }

        public int AlarmID { get; set; }

        public DCDDoorRelayActiveAlarm()
        {

        }
    }
}
