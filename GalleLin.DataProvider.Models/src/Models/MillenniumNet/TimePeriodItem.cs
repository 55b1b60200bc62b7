namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Time window of a time period; AllDay ignores the times, AllHolidays makes it hold on holidays.
    /// </summary>
    public class TimePeriodItem
    {
        public int ID { get; set; }
        public int TimePeriodID { get; set; }
        public DateTime TimeFrom { get; set; }
        public DateTime TimeTo { get; set; }
        public bool AllDay { get; set; }
        public bool AllHolidays { get; set; }
    }
}
