namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Row of the holidays report
    /// </summary>
    public class ReportHoliday
    {
    }
}
