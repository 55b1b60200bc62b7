/*
 * Records one scheduled report run: which report, task and operator, the report and email outcome
 * texts, any error text, and when rendering started and ended.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Result of one run of a scheduled report.
    /// </summary>
    public class ReportScheduled
    {
        public int ID { get; set; }
        public int ReportID { get; set; }
        public int ScheduledTaskID { get; set; }
        public int OperatorID { get; set; }
        public string ReportResult { get; set; }
        public string EmailResult { get; set; }
        public string Error { get; set; }
        public DateTime RenderStart { get; set; }
        public DateTime RenderEnd { get; set; }
    }
}
