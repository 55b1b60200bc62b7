using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury
{
    /// <summary>
    /// Mercury elevator
    /// </summary>
    public class MercuryElevator : BaseHardwareOnControllerClass
    {
        public object BaseCommand { get; set; }
        public object Command { get; set; }
        public bool IsChecked { get; set; }
        public int ReaderID { get; set; }
        public System.Collections.Generic.List<MercuryElevatorFloor> MercuryElevatorFloors { get; set; }
        /// <summary>
        /// The floors the client edits and lists
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MercuryElevatorFloor> Floors { get; set; } = new();
    }
}
