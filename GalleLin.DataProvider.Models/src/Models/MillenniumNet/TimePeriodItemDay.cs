namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Day a time period item holds on.
    /// </summary>
    public class TimePeriodItemDay
    {
        public int TimePeriodItemID { get; set; }
        public GalleLin.Common.DayOfWeek DayTypeID { get; set; }
        public int DayNumber { get; set; }
    }
}
