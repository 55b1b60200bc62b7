using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD elevator
    /// </summary>
    public class DCDElevator : BaseHardwareOnControllerClass
    {
        public byte Address { get; set; }
        public GalleLin.Common.DCD.ReaderType ReaderType { get; set; }
        public GalleLin.Common.DCD.WeigandMode WeigandMode { get; set; }
        public GalleLin.Common.DCD.ABAMode ABAMode { get; set; }
        public int PinOnlyTimePeriod { get; set; }
        public int CardOnlyTimePeriod { get; set; }
        public bool ToggleMode { get; set; }
        public bool KeyPadEnabled { get; set; }
        public int Pin { get; set; }

        private string selectedEvents = string.Empty;
        /// <summary>
        /// Comma-separated event identificators the elevator reports
        /// </summary>
        public string SelectedEvents
        {
            get { return selectedEvents; }
            set { Set(ref selectedEvents, value ?? string.Empty); }
        }

        public ObservableCollection<DCDElevatorAlarm> Alarms { get; set; } = new();

        /// <summary>
        /// Alarm IDs and numbers only, for an elevator not fully loaded (client side only)
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public List<DCDElevatorAlarm> AlarmsSimple { get; set; }

        /// <summary>
        /// Card format identificators the elevator's reader accepts
        /// </summary>
        public List<int> CardFormats { get; set; } = new();

        /// <summary>
        /// Copies the alarms and card formats too, not only the value fields.
        /// </summary>
        public override void Update(BaseClass source)
        {
            base.Update(source);
            if (source is not DCDElevator elevator || ReferenceEquals(elevator, this))
                return;
            Alarms = new ObservableCollection<DCDElevatorAlarm>((elevator.Alarms ?? new()).Select(x => (DCDElevatorAlarm)x.Clone()));
            AlarmsSimple = elevator.AlarmsSimple?.ToList();
            CardFormats = (elevator.CardFormats ?? new()).ToList();
        }
    }
}
