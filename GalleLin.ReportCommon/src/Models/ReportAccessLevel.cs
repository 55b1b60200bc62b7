namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Row of the access level reports
    /// </summary>
    public class ReportAccessLevel
    {
        /// <summary>
        /// ThreatLevelName
        /// </summary>
        public string ThreatLevelName { get; set; }
    }
}
