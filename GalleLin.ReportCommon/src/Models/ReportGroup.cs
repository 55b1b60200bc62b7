namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Row of the groups report
    /// </summary>
    public class ReportGroup
    {
    }
}
