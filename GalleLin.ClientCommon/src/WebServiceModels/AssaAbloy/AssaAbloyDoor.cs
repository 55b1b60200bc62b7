/*
 * Holds a door's settings as plain auto-properties, without change notices. The door's lock and
 * alarm behaviour is spread over several groups: the access mode with its time periods, per-mode
 * event flags, and timing values.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AssaAbloy
{
    /// <summary>
    /// Assa Abloy door
    /// </summary>
    public class AssaAbloyDoor : BaseHardwareOnControllerClass
    {
        public string ControllerName { get; set; }
        public object DependentDevice { get; set; }
        public bool IsController { get; set; }
        public bool IsUserSelected { get; set; }
        public int MprNumber { get; set; }
        /// <summary>
        /// A null AltTenantID means no alternate tenant is set, unlike the non-nullable IDs here,
        /// which default to 0.
        /// </summary>
        public int? AltTenantID { get; set; }
        public int ReaderID { get; set; }
        public GalleLin.Common.AssaAbloy.AccessPointModeType AccessMode { get; set; }
        public int AccessModeTimePeriodID { get; set; }
        public int AutoUnlockTimePeriodID { get; set; }
        public int FirstPersonActivateTimePeriodID { get; set; }
        /// <summary>
        /// The Secured flags and the Passage flags form two separate sets, and the Passage set has
        /// no Forced, AccessGranted or AccessDenied counterpart.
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
    }
}
