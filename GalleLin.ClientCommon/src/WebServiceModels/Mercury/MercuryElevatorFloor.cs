using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury
{
    /// <summary>
    /// Floor of a Mercury elevator
    /// </summary>
    public class MercuryElevatorFloor : BaseHardwareOnControllerClass
    {
        /// <summary>
        /// Elevator the floor belongs to
        /// </summary>
        public int ElevatorID { get; set; }
        /// <summary>
        /// Floor number
        /// </summary>
        public byte Floor { get; set; }
        /// <summary>
        /// Floor input
        /// </summary>
        public int? InputID { get; set; }
        /// <summary>
        /// Floor output
        /// </summary>
        public int OutputID { get; set; }
        public object BaseCommand { get; set; }
        public object Command { get; set; }
        public string ControllerName { get; set; }
        public string ElevatorName { get; set; }
        public string InputName { get; set; }
        public string OutputName { get; set; }
        public bool IsChecked { get; set; }
    }
}
