/*
 * Report categories numbered from 1 with Display labels, running from CardholderReports at 1 to
 * VisitorsReports at 6.
 */
using System.ComponentModel.DataAnnotations;
namespace GalleLin.Common
{
    public enum ReportCategories
    {
        [Display(Name = "Cardholder Reports")]
        CardholderReports = 1,

        [Display(Name = "Configuration Reports")]
        ConfigurationReports,

        [Display(Name = "Event Reports")]
        EventReports,

        [Display(Name = "Status Reports")]
        StatusReports,

        [Display(Name = "Time & Attendance Reports")]
        TimeAndAttendance,

        [Display(Name = "Visitors Reports")]
        VisitorsReports,
        /// <summary>
        /// These unlabelled aliases share their targets' values, so Cardholder equals
        /// CardholderReports (1). Only DCD_Reports takes a new value, 9, which leaves 7 and 8
        /// unused.
        /// </summary>
        Cardholder = CardholderReports,
        Configuration = ConfigurationReports,
        DCD_Reports = 9,
        Events = EventReports,
        Status = StatusReports,
        Visitors = VisitorsReports,
    }

}
