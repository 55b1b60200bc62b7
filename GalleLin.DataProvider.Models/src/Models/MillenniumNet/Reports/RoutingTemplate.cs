/*
 * Report row for a routing template: name, active flag, login, time period and routing level.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    public class RoutingTemplate
    {
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public string Login { get; set; }
        public string TimePeriod { get; set; }
        public string RoutingLevel { get; set; }

    }
}
