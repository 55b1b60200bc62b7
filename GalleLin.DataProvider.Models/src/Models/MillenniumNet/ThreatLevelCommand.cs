/*
 * Carries one command tied to a threat level as settable properties with no logic. It records the
 * hardware command with its code and status, who issued it, and the site, controller and device it
 * targets. It also holds the card number involved, authorization and relay flags, and the related
 * hot command ID and log text.
 */
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Command sent to a device (or group) when a threat level is switched on.
    /// </summary>
    public class ThreatLevelCommand
    {
        public int ThreatLevelCommandID { get; set; }
        /// <summary>
        /// ThreatLevelID and CommandID are typed as the ThreatLevel and HardwareCommands enums,
        /// while CommandCodeID and CommandStatusID stay plain ints.
        /// </summary>
        public ThreatLevel ThreatLevelID { get; set; }
        public HardwareCommands CommandID { get; set; }
        public int GroupID { get; set; }
        public int OperatorID { get; set; }
        public int OperatorEventID { get; set; }
        public int CardHolderID { get; set; }
        public int SiteID { get; set; }
        public int ControllerID { get; set; }
        public int DeviceID { get; set; }
        public string DeviceName { get; set; }
        public int DeviceCategoryID { get; set; }
        public int CommandCodeID { get; set; }
        public int CommandStatusID { get; set; }
        public int CardNumberFormat { get; set; }
        public long CardNumber { get; set; }
        public bool IsAuthorized { get; set; }
        public bool RelayStatusFromPanelChecked { get; set; }
        public bool IsConnectedToOutput { get; set; }
        public int HotCommandID { get; set; }
        public string CommadLog { get; set; }
    }
}
