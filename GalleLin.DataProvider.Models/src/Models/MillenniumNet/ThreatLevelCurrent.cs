namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Threat level; IsCurrent marks the level in force.
    /// </summary>
    public class ThreatLevelCurrent : ThreatLevelBase
    {
        public bool IsCurrent { get; set; }
    }
}
