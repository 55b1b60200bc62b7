/*
 * Daily attendance row in which MaxValue and MinValue sentinels mark missing in and out times;
 * these render as empty strings.
 */
using System;

namespace GalleLin.ReportCommon.Models
{
    public class MusterTracAttendance
    {
        public DateTime Date { get; set; }
        public string Department { get; set; } = "<Not set>";
        public string EmployeeID { get; set; }
        public string Name { get; set; }
        public DateTimeOffset InTime { get; set; } = DateTimeOffset.MaxValue;
        public string InTimeString
        {
            // Formats with the current culture's short time pattern, "t".
            get { return InTime == DateTimeOffset.MaxValue ? string.Empty : InTime.ToString("t"); }
        }
        public DateTimeOffset OutTime { get; set; } = DateTimeOffset.MinValue;
        public string OutTimeString
        {
            get { return OutTime == DateTimeOffset.MinValue ? string.Empty : OutTime.ToString("t"); }
        }
        public int Total { get; set; }
        public string TotalString
        {
            // Total is in minutes, so 135 gives "2h 15min" and 0 gives "0h 0min".
            get { return Total == 0 ? "0h 0min" : string.Format("{0}h {1}min", Total / 60, Total % 60); } 
        }
        /// <summary>
        /// Displays as the name followed by the total, for example "name (2h 15min)".
        /// </summary>
        public override string ToString()
        {
            return Name + " (" + TotalString + ")";
        }
    }
}
