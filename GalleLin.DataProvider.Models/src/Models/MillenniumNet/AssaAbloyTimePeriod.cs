namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Time period item as it is downloaded to an AssaAbloy controller; Days is a bit set of weekdays.
    /// </summary>
    public class AssaAbloyTimePeriod
    {
        public int TimePeriodID { get; set; }
        public int TimePeriodItemID { get; set; }
        public DateTime TimeFrom { get; set; }
        public DateTime TimeTo { get; set; }
        public byte Days { get; set; }
    }
}
