using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD floor
    /// </summary>
    public class DCDFloor : BaseHardwareOnControllerClass
    {
        public byte Address { get; set; }
        public int ActiveTimePeriodID { get; set; }
        public int? AltTenantID { get; set; }
        /// <summary>
        /// Elevator the floor belongs to
        /// </summary>
        public int ElevatorID { get; set; }
        /// <summary>
        /// Comma-separated identificators of the readers serving the floor
        /// </summary>
        public string ActiveReaders { get; set; }
    }
}
