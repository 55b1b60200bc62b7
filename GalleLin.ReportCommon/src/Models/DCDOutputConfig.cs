/*
 * Describes one output relay for reports: name, owning RCDName, byte address, mode with its
 * derived text, time period and time value.
 */
using GalleLin.Common;
using GalleLin.Common.DCD;

namespace GalleLin.ReportCommon.Models
{
    public class DCDOutputConfig
    {
        public string NewDoorState { get; set; }
        public string Name { get; set; }
        public string RCDName { get; set; }
        public byte Address { get; set; }
        public RcdRelayMode Mode { get; set; }
        /// <summary>
        /// The setter discards values, so the text always follows Mode.
        /// </summary>
        public string ModeAsString { get { return AttributeHelper.GetDescriptionAttribute(Mode); } set { return; } }
        public string TimePeriod { get; set; }
        public byte TimeValue { get; set; }
    }
}
