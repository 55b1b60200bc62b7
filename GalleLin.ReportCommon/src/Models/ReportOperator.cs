namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Row of the operator list report
    /// </summary>
    public class ReportOperator
    {
    }
}
