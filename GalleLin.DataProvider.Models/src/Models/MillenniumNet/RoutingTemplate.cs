namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Routing template: who alarms are routed to.
    /// </summary>
    public class RoutingTemplate
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int TenantID { get; set; }
        public bool IsActive { get; set; }
    }
}
