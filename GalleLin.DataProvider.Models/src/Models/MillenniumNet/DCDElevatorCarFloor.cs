/*
 * Links an elevator car ID to a floor ID, one pair per instance.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDElevatorCarFloor
    {
        public int ElevatorCarID { get; set; }

        public int FloorID { get; set; }

        public DCDElevatorCarFloor() { }
    }
}
