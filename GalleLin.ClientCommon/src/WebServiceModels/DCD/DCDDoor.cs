using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD door
    /// </summary>
    public class DCDDoor : BaseHardwareOnControllerClass, IComments, IDisposable
    {
        public byte Address { get; set; }
        public GalleLin.Common.DCD.DoorAlarmMode AlarmMode { get; set; }
        public GalleLin.Common.DCD.DoorAntiPassbackMode AntiPassbackMode { get; set; }
        public int ExitDoor { get; set; }
        public byte ExitDoorMinutes { get; set; }
        public GalleLin.Common.DCD.ReaderType ReaderType { get; set; }
        public GalleLin.Common.DCD.WeigandMode WeigandMode { get; set; }
        public GalleLin.Common.DCD.ABAMode ABAMode { get; set; }
        public int PinOnlyTimePeriod { get; set; }
        public int CardOnlyTimePeriod { get; set; }
        public GalleLin.Common.DCD.FirstRelayMode FirstRelayMode { get; set; }
        public int FirstRelayActivationTimePeriod { get; set; }
        public int SecondRelayActivationTimePeriod { get; set; }
        public bool ToggleMode { get; set; }
        public int? AltTenantID { get; set; }
        public GalleLin.Common.DCD.LockDeviceType LockDeviceType { get; set; }
        public bool KeyPadEnabled { get; set; }
        public int DoorPin { get; set; }
        public byte FirstRelayActiveSeconds { get; set; }
        public bool RexActiveFirstRelay { get; set; }
        public GalleLin.Common.DCD.ShuntType ShuntType { get; set; }
        public GalleLin.Common.DCD.SecondRelayMode SecondRelayMode { get; set; }
        public byte SecondRelayActiveSeconds { get; set; }
        public bool SendRequestToExit { get; set; }
        public int SendRequestToExitTimePeriod { get; set; }
        public int ToggleTimePeriod { get; set; }
        public bool ReaderToggleMode { get; set; }
        public bool AllowSecondRelay { get; set; }
        public string Comments { get; set; }

        private string selectedEvents = string.Empty;
        /// <summary>
        /// Comma-separated event identificators the door reports (an alarm's events: alarm ID * 100 + event)
        /// </summary>
        public string SelectedEvents
        {
            get { return selectedEvents; }
            set { Set(ref selectedEvents, value ?? string.Empty); }
        }

        private string activeForAlarm = string.Empty;
        /// <summary>
        /// Comma-separated identificators of the alarms that activate the door's relay
        /// </summary>
        public string ActiveForAlarm
        {
            get { return activeForAlarm; }
            set { Set(ref activeForAlarm, value ?? string.Empty); }
        }

        public ObservableCollection<DCDDoorAlarm> Alarms { get; set; } = new();

        /// <summary>
        /// Alarm IDs and numbers only, for a door not fully loaded (client side only)
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public List<DCDDoorAlarm> AlarmsSimple { get; set; }

        /// <summary>
        /// Card format identificators the door's reader accepts
        /// </summary>
        public List<int> CardFormats { get; set; } = new();

        /// <summary>
        /// Schedule identificators that turn the emergency mode off
        /// </summary>
        public ObservableCollection<int> TurnOffSchedules { get; set; } = new();

        private DCDDoor emergencyMode;
        /// <summary>
        /// The door's settings in emergency mode; null when the door has none
        /// </summary>
        public DCDDoor EmergencyMode
        {
            get { return emergencyMode; }
            set { Set(ref emergencyMode, value); }
        }

        /// <summary>
        /// Gives the door an emergency mode holding its current settings and alarms.
        /// </summary>
        public void AddEmergencyMode()
        {
            var mode = new DCDDoor();
            mode.Update(this);
            mode.EmergencyMode = null;
            mode.EndEdit();
            EmergencyMode = mode;
        }

        /// <summary>
        /// Copies the collections and the emergency mode too, not only the value fields.
        /// </summary>
        public override void Update(BaseClass source)
        {
            base.Update(source);
            if (source is not DCDDoor door || ReferenceEquals(door, this))
                return;
            Alarms = new ObservableCollection<DCDDoorAlarm>((door.Alarms ?? new()).Select(x => (DCDDoorAlarm)x.Clone()));
            AlarmsSimple = door.AlarmsSimple?.ToList();
            CardFormats = (door.CardFormats ?? new()).ToList();
            TurnOffSchedules = new ObservableCollection<int>(door.TurnOffSchedules ?? new());
            EmergencyMode = (DCDDoor)door.EmergencyMode?.Clone();
        }

        /// <summary>
        /// Raises a change notice for every property, so all bindings read the door again.
        /// </summary>
        public void RefreshAllBinding()
        {
            RaisePropertyChanged(string.Empty);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
