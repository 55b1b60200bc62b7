/*
 * Holds one input point row of the inputs configuration report. It covers the point's number,
 * owning door and ignore period as text, shunt and ajar timing, alarm mode and priority. These are
 * followed by the status fields shared with the controller and elevator rows, plus the object and
 * hardware types.
 */
using GalleLin.Common.DCD;

namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    /// <summary>
    /// Input point row of the inputs configuration report; DoorName and IgnoreTimePeriod are names.
    /// </summary>
    public class InputConfig
    {
        public string Name { get; set; }
        public string DoorName { get; set; }
        public byte Number { get; set; }
        public string IgnoreTimePeriod { get; set; }
        public byte ShuntDelay { get; set; }
        public AlarmPointMode AlarmPointMode { get; set; }
        public short AjarTime { get; set; }
        public byte Priority { get; set; }
        public int Status { get; set; }
        public int OnlineStatus { get; set; }
        public string DependentDevices { get; set; }
        public string DependentDeviceStatus { get; set; }
        /// <summary>
        /// This is not the same property as the int Status; only the letter case differs.
        /// </summary>
        public string status { get; set; }
        public System.DateTime? statusTime { get; set; }
        public GalleLin.Common.ObjectType ObjectType { get; set; }
        public GalleLin.Common.HardwareType HardwareType { get; set; }
    }
}
