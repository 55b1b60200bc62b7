using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Links an access level to a threat level it stays active in.
    /// </summary>
    public class AccessLevelThreatLevel
    {
        public int AccessLevelID { get; set; }
        public ThreatLevel ThreatLevelID { get; set; }
    }
}
