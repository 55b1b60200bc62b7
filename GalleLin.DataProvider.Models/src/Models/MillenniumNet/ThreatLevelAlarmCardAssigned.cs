namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Card assigned to a threat level, with its cardholder and the operator who assigned it.
    /// </summary>
    public class ThreatLevelAlarmCardAssigned
    {
        public int CardID { get; set; }
        public string OperatorName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int? CardNUmber { get; set; }
        public long? NumberOnCard { get; set; }
        public long? Number { get; set; }
        public long? CustomerNumber { get; set; }
    }
}
