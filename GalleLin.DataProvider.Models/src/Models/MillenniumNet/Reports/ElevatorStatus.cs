namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    /// <summary>
    /// Elevator (lift car) row of the elevator status report.
    /// </summary>
    public class ElevatorStatus
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public byte Address { get; set; }
        public bool Online { get; set; }
    }
}
