/*
 * Time period row holding an item ID, all-day and all-holidays flags, three holiday list flags, a
 * from and to time, and a days name.
 */
using System;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    public class TimePeriod
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int TimePeriodItemID { get; set; }
        public bool AllDay { get; set; }
        public bool AllHolidays { get; set; }

        public bool HolidayList1 { get; set; }
        public bool HolidayList2 { get; set; }
        public bool HolidayList3 { get; set; }
        /// <summary>
        /// Unlike ReportTimePeriod, TimeFrom and TimeTo are non-nullable, so unset values read as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime TimeFrom { get; set; }
        public DateTime TimeTo { get; set; }
        public string DaysName { get; set; }
    }

}
