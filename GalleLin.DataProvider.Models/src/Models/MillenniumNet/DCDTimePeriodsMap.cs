/*
 * Holds one item of a time period as mapped to a hardware ID. It keeps the enabled flag, from and
 * to times, all-day and all-holidays flags, a day type and the times the row was last updated and
 * downloaded.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDTimePeriodsMap
    {
        public int HardwareID { get; set; }

        public int TimePeriodID { get; set; }

        public int TimePeriodItemID { get; set; }

        public string Name { get; set; }

        public bool IsEnabled { get; set; }

        public System.DateTime TimeFrom { get; set; }

        public System.DateTime TimeTo { get; set; }

        public bool AllDay { get; set; }

        public bool AllHolidays { get; set; }

        public Common.DayOfWeek DayType { get; set; }

        public System.DateTime DateUpdate { get; set; }

        public System.DateTime DateDownload { get; set; }

        public DCDTimePeriodsMap() { }
    }
}
