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
    }
}
