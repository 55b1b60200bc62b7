namespace GalleLin.ReportServerCommon.Services;

/// <summary>
/// Filter of the operator history by date report: the date range and the operators to include.
/// </summary>
public class ReportOperatorHistoryByDate
{
    public DateTime FromDate { get; set; }
    public DateTime ToDate { get; set; }
    public IEnumerable<int> Operators { get; set; }
}
