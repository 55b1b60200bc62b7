namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Card that can raise a threat level alarm.
    /// </summary>
    public class ThreatLevelAlarmCard
    {
        public int CardID { get; set; }
        public bool Enabled { get; set; }
        public int? CardNUmber { get; set; }
        public long? NumberOnCard { get; set; }
        public long? Number { get; set; }
        public long? CustomerNumber { get; set; }
    }
}
