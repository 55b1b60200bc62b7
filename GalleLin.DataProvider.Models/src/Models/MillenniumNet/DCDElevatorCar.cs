namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Elevator car (lift car) of a DCD controller.
    /// </summary>
    public class DCDElevatorCar
    {
        public int ID { get; set; }
        public int ControllerID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public byte Address { get; set; }
    }
}
