namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Row of the operator level privileges report
    /// </summary>
    public class ReportOperatorLevels
    {
    }
}
