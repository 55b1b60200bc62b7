/*
 * Holds one door row of the doors-by-tenant report, pairing the door's lock, reader, relay and
 * alarm settings with its tenant and site. The constructor gives Alarms an empty list so alarms
 * can be added to a new row straight away. Events is a single string and stays null until it is
 * set.
 */
using GalleLin.Common.DCD;

namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    /// <summary>
    /// Door row of the doors by tenant report, with its tenant and site. Time periods come as names;
    /// Events and Alarms are filled in afterwards from the door's events and alarms.
    /// </summary>
    public class DoorByTenant
    {
        public DoorByTenant()
        {
            // Without this line, Alarms would start as null, and adding an alarm to a freshly
            // built row would throw a NullReferenceException.
            Alarms = new List<DCDDoorAlarm>();
        }
        public int TenantID { get; set; }
        public string TenantName { get; set; }
        public int SiteID { get; set; }
        public string SiteName { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool OnLine { get; set; }
        /// <summary>
        /// This is a byte, so the door address is limited to the range 0 to 255.
        /// </summary>
        public byte Address { get; set; }
        public LockDeviceType LockDeviceType { get; set; }
        public ReaderType ReaderType { get; set; }
        public bool KeyPadEnabled { get; set; }
        public int DoorPin { get; set; }
        public string PinOnlyTimePeriod { get; set; }
        public string CardOnlyTimePeriod { get; set; }
        public ABAMode ABAMode { get; set; }
        public FirstRelayMode FirstRelayMode { get; set; }
        /// <summary>
        /// This is a byte, so the value range is 0 to 255. The same holds for
        /// SecondRelayActiveSeconds.
        /// </summary>
        public byte FirstRelayActiveSeconds { get; set; }
        public string FirstRelayActivationTimePeriod { get; set; }
        public bool FirstRelayRexActive { get; set; }
        public SecondRelayMode SecondRelayMode { get; set; }
        public byte SecondRelayActiveSeconds { get; set; }
        public string SecondRelayActivationTimePeriod { get; set; }
        public string SelectedAlarms { get; set; }
        public bool SendRequestToExit { get; set; }
        public string SendRequestToExitTimePeriod { get; set; }
        public DoorAlarmMode AlarmMode { get; set; }
        public DoorAntiPassbackMode AntiPassbackMode { get; set; }
        public bool ToggleMode { get; set; }
        public string ToggleTimePeriod { get; set; }
        /// <summary>
        /// Unlike Alarms, which is a list of DCDDoorAlarm items, the events are kept as one string.
        /// </summary>
        public string Events { get; set; }
        public List<DCDDoorAlarm> Alarms { get; set; }
    }
}
