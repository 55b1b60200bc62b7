/*
 * Holds one routing template row: name, active flag, login, time period and routing level.
 */
namespace GalleLin.ReportCommon.Models
{
    public class RoutingTemplateReport
    {
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public string Login { get; set; }
        public string TimePeriod { get; set; }
        public string RoutingLevel { get; set; }
    }
}
