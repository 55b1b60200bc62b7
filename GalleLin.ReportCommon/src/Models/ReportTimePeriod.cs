/*
 * Holds one time period row, with a name, an active flag, three holiday-list flags, optional from
 * and to times, and the days as text. The file also holds one row pairing a time period with what
 * uses it.
 */
using System;
using GalleLin.Common;

namespace GalleLin.ReportCommon.Models
{
    public class ReportTimePeriod
    {
        public ReportTimePeriod()
        {
            // The chained assignment sets all three holiday flags to false, right to left.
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

    public class ReportTimePeriodUsage
    {
        public string TimePeriod { get; set; }
        public string UsedBy { get; set; }
        public override string ToString()
        {
            // Builds "period - user". String concatenation turns null into empty text, so a null
            // UsedBy with TimePeriod "Night" gives "Night - ".
            return TimePeriod + " - " + UsedBy;
        }
    }
}
