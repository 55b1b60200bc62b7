namespace GalleLin.ClientCommon.WebServiceModels.Reports
{
    /// <summary>
    /// Category of report types
    /// </summary>
    public class ReportCategory : BaseHardwareClass
    {
        public System.Collections.Generic.List<ReportType> OpeatorReportTypes { get; set; }
    }
}
