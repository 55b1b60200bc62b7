using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Threat level a row is about, with its name and whether switching to it logs every operator off.
    /// </summary>
    public class ThreatLevelBase
    {
        public ThreatLevel ID { get; set; }
        public string Name { get; set; }
        public bool LogoffAll { get; set; }
    }
}
