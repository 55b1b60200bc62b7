using System.Linq;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// Alarm point of a DCD door
    /// </summary>
    public class DCDDoorAlarm : BaseHardwareOnControllerClass
    {
        public int DoorID { get; set; }

        private byte number;
        public byte Number
        {
            get { return number; }
            set { Set(ref number, value); }
        }

        public int IgnoreTimePeriodID { get; set; }
        public string IgnoreTimePeriodName { get; set; }
        public byte ShuntDelay { get; set; }
        public GalleLin.Common.DCD.AlarmPointMode AlarmPointMode { get; set; }
        public short AjarTime { get; set; }
        public byte Priority { get; set; }
        public string DoorName { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// Prepares a new alarm of the door: the lowest number (1 to 7) no alarm of the door holds.
        /// </summary>
        public void PrepareNewAlarm(DCDDoor door)
        {
            DoorID = door.ID;
            DoorName = door.Name;
            Priority = 1;
            Number = (byte)Enumerable.Range(1, 7).Except(door.Alarms.Select(x => (int)x.Number)).DefaultIfEmpty(1).First();
        }
    }
}
