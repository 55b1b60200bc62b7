/*
 * Report row for a time period: name, active flag, three holiday list flags, optional from and to
 * times, and a days text.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    public class ReportTimePeriod
    {
        public ReportTimePeriod()
        {
            HolidayList3 = HolidayList2 = HolidayList1 = false;
        }

        public string Name { get; set; }
        public bool Active { get; set; }
        public bool HolidayList1 { get; set; }
        public bool HolidayList2 { get; set; }
        public bool HolidayList3 { get; set; }
        public DateTime? FromTime { get; set; }
        public DateTime? ToTime { get; set; }
        public string Days { get; set; }
    }
}
