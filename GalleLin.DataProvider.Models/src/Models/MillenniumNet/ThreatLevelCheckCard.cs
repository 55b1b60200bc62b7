namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Threat level a card switches to, and the card's cardholder.
    /// </summary>
    public class ThreatLevelCheckCard : ThreatLevelBase
    {
        public int CardholderID { get; set; }
    }
}
