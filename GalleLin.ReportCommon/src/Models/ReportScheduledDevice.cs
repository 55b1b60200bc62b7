using GalleLin.Common;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Report row of a scheduled operator command with its target devices
    /// </summary>
    public class ReportScheduledDevice : ReportScheduledTask
    {
        /// <summary>
        /// GlobalHardwareType
        /// </summary>
        public GlobalHardwareType GlobalHardwareType { get; set; }
        /// <summary>
        /// HardwareType
        /// </summary>
        public HardwareType HardwareType { get; set; }
        /// <summary>
        /// Command
        /// </summary>
        public HardwareCommands Command { get; set; }
        /// <summary>
        /// CommandName
        /// </summary>
        public string CommandName { get; set; }
        /// <summary>
        /// Target objects, index-aligned with ObjectTypes
        /// </summary>
        public int[] ObjectsIDs { get; set; }
        /// <summary>
        /// ObjectTypes
        /// </summary>
        public ObjectType[] ObjectTypes { get; set; }
        /// <summary>
        /// Names of the target objects
        /// </summary>
        public string ObjectName { get; set; }
    }
}
