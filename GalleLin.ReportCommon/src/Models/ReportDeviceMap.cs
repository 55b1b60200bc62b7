namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Row of the device map report, in tree pre-order
    /// </summary>
    public class ReportDeviceMap
    {
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// DeviceType
        /// </summary>
        public string DeviceType { get; set; }
        /// <summary>
        /// Depth in the device tree
        /// </summary>
        public int Offset { get; set; }
        /// <summary>
        /// 1 online, 2 offline, 0 unknown
        /// </summary>
        public byte Status { get; set; }
    }
}
