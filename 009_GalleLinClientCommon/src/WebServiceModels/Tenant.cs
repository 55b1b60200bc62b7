namespace GalleLin.ClientCommon.WebServiceModels
{
    /// <summary>
    /// Tenant
    /// </summary>
    public class Tenant : BaseHardwareClass
    {
        public System.Collections.Generic.List<int> ChildServers { get; set; }
        public string DatabaseConnectionName { get; set; }
        public string Server { get; set; }
        public int ServerId { get; set; }
        public bool TenantModified { get; set; }
    }
}
