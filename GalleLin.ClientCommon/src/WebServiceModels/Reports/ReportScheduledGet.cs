using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Reports;

/// <summary>
/// The period of the scheduled report runs asked.
/// </summary>
public class ReportScheduledGet
{
    public DateTime From { get; set; }
    public DateTime To { get; set; }
}
