/*
 * Holds the settings of an AssaAbloy door as plain settable properties with no behaviour of its
 * own; the only import is for AccessPointModeType.
 */
using GalleLin.Common.AssaAbloy;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// AssaAbloy door: its reader, access mode, timings and which events it reports in secured and
    /// passage mode.
    /// </summary>
    public class AssaAbloyDoor
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int TenantID { get; set; }
        /// <summary>
        /// Nullable, unlike TenantID, so a door may have no alternate tenant.
        /// </summary>
        public int? AltTenantID { get; set; }
        public int ControllerID { get; set; }
        public int ReaderID { get; set; }
        public AccessPointModeType AccessMode { get; set; }
        public int AccessModeTimePeriodID { get; set; }
        public int AutoUnlockTimePeriodID { get; set; }
        public int FirstPersonActivateTimePeriodID { get; set; }
        /// <summary>
        /// Six flags cover secured mode, but passage mode has only three, with no Forced,
        /// AccessGranted or AccessDenied.
        /// </summary>
        public bool SecuredRxHeld { get; set; }
        public bool SecuredAjar { get; set; }
        public bool SecuredForced { get; set; }
        public bool SecuredNormal { get; set; }
        public bool SecuredAccessGranted { get; set; }
        public bool SecuredAccessDenied { get; set; }
        public bool PassageRxHeld { get; set; }
        public bool PassageAjar { get; set; }
        public bool PassageNormal { get; set; }
        public int ShuntTime { get; set; }
        public int UnlockTime { get; set; }
        public int AlternateUnlockTime { get; set; }
        public int SecondCredentialTimeout { get; set; }
        public int AntiTailgateDelay { get; set; }
        public int InvalideCredentialLockout { get; set; }
        public int LockoutDuration { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DateUpdate { get; set; }
        /// <summary>
        /// Columns and parameters the stored-procedure methods of the data layer read and send.
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// An int here, while AssaAbloyDeviceMap.Address is a Guid?, so copying between them needs
        /// a conversion.
        /// </summary>
        public int Address { get; set; }
    }
}
