/*
 * Holds one holiday as mapped to a hardware ID. It keeps both the rule fields (type, length,
 * month, occurrence and weekday) and a concrete date, plus the times the row was last updated and
 * downloaded.
 */
using System;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDHolidaysMap
    {
        public int HardwareID { get; set; }

        public int HolidayID { get; set; }

        public string Name { get; set; }

        public DateTime HolidayDate { get; set; }

        public HolidayType HolidayType { get; set; }

        public byte HolidayLength { get; set; }

        public Month Month { get; set; }

        public HolidayOccurrence Occurrence { get; set; }

        public System.DayOfWeek DayOfWeek { get; set; }

        public DateTime DateUpdate { get; set; }

        public DateTime DateDownload { get; set; }

        public DateTime DateHoliday { get; set; }

        public DCDHolidaysMap() { }
    }
}
