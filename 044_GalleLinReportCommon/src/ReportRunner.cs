namespace GalleLin.ReportCommon
{
    /// <summary>
    /// Builds reports from the layouts in this assembly and the data of IReportData. Registered as
    /// a transient service by the client (059) and the report server (045); its assembly is
    /// trusted for layout deserialization in DevExpressSetTrustAssembly.
    /// </summary>
    public class ReportRunner
    {
    }
}
