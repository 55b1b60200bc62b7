/*
 * Extends a door configuration with site, event and alarm data, so doors can be listed per tenant
 * in DCDDoorTenantGroup. Instances are built from an existing DCDDoorConfig, whose settings are
 * copied field by field.
 */
using System.Collections.Generic;
using GalleLin.ClientCommon.WebServiceModels.DCD;

namespace GalleLin.ReportCommon.Models
{
    public class DCDDoorConfigGroup : DCDDoorConfig
    {
        public int DoorID { get; set; }
        public int SiteID { get; set; }
        public string SiteName { get; set; }
        public string Events { get; set; }
        public List<DCDDoorAlarm> Alarms { get; set; }

        public string SelectedAlarms { get; set; }

        /// <summary>
        /// Requires a non-null door. DoorID, SiteID, SiteName, Events and SelectedAlarms are not
        /// copied and keep their defaults until set, and Alarms starts as a new empty list. The
        /// description strings need no copying because they are computed from the copied enums. Any
        /// field added to DCDDoorConfig has to be copied here as well.
        /// </summary>
        public DCDDoorConfigGroup(DCDDoorConfig door)
        {
            Name = door.Name;
            Description = door.Description;
            Address = door.Address;
            OnLine = door.OnLine;
            LockDeviceType = door.LockDeviceType;
            ReaderType = door.ReaderType;
            WeigandMode = door.WeigandMode;
            ABAMode = door.ABAMode;
            KeyPadEnabled = door.KeyPadEnabled;
            DoorPin = door.DoorPin;
            PinOnlyTimePeriod = door.PinOnlyTimePeriod;
            CardOnlyTimePeriod = door.CardOnlyTimePeriod;
            FirstRelayMode = door.FirstRelayMode;
            FirstRelayActivationTimePeriod = door.FirstRelayActivationTimePeriod;
            FirstRelayActiveSeconds = door.FirstRelayActiveSeconds;
            FirstRelayRexActive = door.FirstRelayRexActive;
            SecondRelayMode = door.SecondRelayMode;
            SecondRelayActivationTimePeriod = door.SecondRelayActivationTimePeriod;
            SecondRelayActiveSeconds = door.SecondRelayActiveSeconds;
            SendRequestToExit = door.SendRequestToExit;
            SendRequestToExitTimePeriod = door.SendRequestToExitTimePeriod;
            AlarmMode = door.AlarmMode;
            AntiPassbackMode = door.AntiPassbackMode;
            ToggleMode = door.ToggleMode;
            ToggleTimePeriod = door.ToggleTimePeriod;
            Alarms = new List<DCDDoorAlarm>();
        }

        public override string ToString()
        {
            // Displays as the door's Name.
            return Name;
        }
    }
}
