namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Card blocked at a parking gate (door).
    /// </summary>
    public class ParkingGateBlockedCard
    {
        public int DoorID { get; set; }
        public int CardID { get; set; }
        public int CardholderID { get; set; }
    }
}
