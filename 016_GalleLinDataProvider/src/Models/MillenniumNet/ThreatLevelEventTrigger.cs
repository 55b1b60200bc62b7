using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Event that switches the system to a threat level.
    /// </summary>
    public class ThreatLevelEventTrigger
    {
        public int EventID { get; set; }
        public string EventName { get; set; }
        public ThreatLevel ThreatLevelID { get; set; }
        public int CommandID { get; set; }
    }
}
