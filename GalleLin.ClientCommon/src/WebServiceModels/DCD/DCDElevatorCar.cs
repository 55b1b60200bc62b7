using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD elevator car
    /// </summary>
    public class DCDElevatorCar : BaseHardwareOnControllerClass
    {
        public byte Address { get; set; }
        /// <summary>
        /// Comma-separated identificators of the floors the car serves
        /// </summary>
        public string SelectedFloors { get; set; }
    }
}
