namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Tenant a time period is available to.
    /// </summary>
    public class TimePeriodTenant
    {
        public int TimePeriodID { get; set; }
        public int TenantID { get; set; }
    }
}
