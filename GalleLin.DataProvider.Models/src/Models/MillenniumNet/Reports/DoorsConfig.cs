/*
 * Holds one DCD door row of the doors configuration report as settable properties with no logic.
 * It covers lock, reader, keypad and PIN settings, both relays, request-to-exit, anti-passback and
 * toggle mode, and every time period is a string.
 */
using GalleLin.Common.DCD;

namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    /// <summary>
    /// DCD door row of the doors configuration report (the settings ReportCommon's DCDDoorConfig takes);
    /// time periods come as names.
    /// </summary>
    public class DoorsConfig
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool OnLine { get; set; }
        public byte Address { get; set; }
        public LockDeviceType LockDeviceType { get; set; }
        public ReaderType ReaderType { get; set; }
        public bool KeyPadEnabled { get; set; }
        public int DoorPin { get; set; }
        public string PinOnlyTimePeriod { get; set; }
        public string CardOnlyTimePeriod { get; set; }
        public DoorAlarmMode AlarmMode { get; set; }
        public ABAMode ABAMode { get; set; }
        /// <summary>
        /// Unlike the DoorByTenant row, this one carries WeigandMode, but it has no tenant, site,
        /// ID, selected alarms or events.
        /// </summary>
        public WeigandMode WeigandMode { get; set; }
        public FirstRelayMode FirstRelayMode { get; set; }
        public string FirstRelayActivationTimePeriod { get; set; }
        /// <summary>
        /// Both relay active times are bytes, so each stays within 0 to 255.
        /// </summary>
        public byte FirstRelayActiveSeconds { get; set; }
        public bool FirstRelayRexActive { get; set; }
        public SecondRelayMode SecondRelayMode { get; set; }
        public string SecondRelayActivationTimePeriod { get; set; }
        public byte SecondRelayActiveSeconds { get; set; }
        public bool SendRequestToExit { get; set; }
        public string SendRequestToExitTimePeriod { get; set; }
        public DoorAntiPassbackMode AntiPassbackMode { get; set; }
        public bool ToggleMode { get; set; }
        public string ToggleTimePeriod { get; set; }
    }
}
