/*
 * Holds a door's toggle settings: whether toggle mode is on, its time period and a short status
 * value.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDDoorToggleStatus
    {
        public bool ToggleMode { get; set; }

        public int ToggleTimePeriod { get; set; }

        public short ToggleStatus { get; set; }

        public DCDDoorToggleStatus() { }
    }
}
