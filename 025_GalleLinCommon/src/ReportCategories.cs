using System.ComponentModel.DataAnnotations;
namespace GalleLin.Common
{
    /// <summary>
    /// Numbering starts at 1 and later members follow by position, so 0 is not a named category.
    /// </summary>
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
        Cardholder = 7,
        Configuration = 8,
        DCD_Reports = 9,
        Events = 10,
        Status = 11,
        Visitors = 12,
    }

}
