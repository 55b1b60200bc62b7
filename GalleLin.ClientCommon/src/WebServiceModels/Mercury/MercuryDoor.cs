using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury
{
    /// <summary>
    /// Mercury door
    /// </summary>
    public class MercuryDoor : BaseHardwareOnControllerClass
    {
        /// <summary>
        /// Request-to-exit input
        /// </summary>
        public int? RexID { get; set; }
        /// <summary>
        /// Egress input
        /// </summary>
        public int? EgressID { get; set; }
        /// <summary>
        /// Door contact input
        /// </summary>
        public int ContactMonitorID { get; set; }
        /// <summary>
        /// Lock relay output
        /// </summary>
        public int LockRelayID { get; set; }
        /// <summary>
        /// Secondary shunt relay output
        /// </summary>
        public int? SecondaryShuntRelayID { get; set; }
        public object BaseCommand { get; set; }
        public object Command { get; set; }
        public bool IsChecked { get; set; }
        public GalleLin.Common.Mercury.MRModel MRModelID { get; set; }
        public byte Channel { get; set; }
        public byte Sio { get; set; }
        public byte Number { get; set; }
        public int RexDisableTimePeriodID { get; set; }
        public int EgressDisableTimePeriodID { get; set; }
        public int InReaderID { get; set; }
        public int? OutReaderID { get; set; }
        public int AutoUnlockTimePeriodID { get; set; }
        public int ToggleTimePeriodID { get; set; }
    }
}
