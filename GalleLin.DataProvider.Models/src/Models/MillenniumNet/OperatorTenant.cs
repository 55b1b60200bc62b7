namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Tenant an operator may work with.
    /// </summary>
    public class OperatorTenant
    {
        public int OperatorID { get; set; }
        public int TenantID { get; set; }
    }
}
