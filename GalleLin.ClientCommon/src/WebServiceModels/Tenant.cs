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

        private bool globalNotSelected;
        /// <summary>
        /// The client's list state: false greys the tenant out while "global" (tenant 0) is chosen.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public bool GlobalNotSelected
        {
            get { return globalNotSelected; }
            set { globalNotSelected = value; RaisePropertyChanged(); }
        }
    }
}
