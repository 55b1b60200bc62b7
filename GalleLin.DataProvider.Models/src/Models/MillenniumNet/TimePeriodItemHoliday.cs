namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Holiday list a time period item holds on.
    /// </summary>
    public class TimePeriodItemHoliday
    {
        public int TimePeriodItemID { get; set; }
        public int HolidayListID { get; set; }
    }
}
