/*
 * Carries one input point's settings as a report row, with the alarm mode also offered as its
 * description text.
 */
using GalleLin.Common;
using GalleLin.Common.DCD;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Input point settings. AlarmPointModeAsString is derived from AlarmPointMode and its setter
    /// ignores writes.
    /// </summary>
    public class DCDInputConfig
    {
        public HardwareType HardwareType { get; set; }
        public string Name { get; set; }
        public string DoorName { get; set; }
        public byte Number { get; set; }
        public string IgnoreTimePeriod { get; set; }
        public byte ShuntDelay { get; set; }

        public AlarmPointMode AlarmPointMode { get; set; }

        /// <summary>
        /// The text is looked up again on each read, so it always follows the current
        /// AlarmPointMode.
        /// </summary>
        public string AlarmPointModeAsString { get { return AttributeHelper.GetDescriptionAttribute(AlarmPointMode); } set { return; } }
        public short AjarTime { get; set; }
        public byte Priority { get; set; }
    }
}
