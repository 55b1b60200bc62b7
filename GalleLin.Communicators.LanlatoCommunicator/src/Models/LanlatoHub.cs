namespace GalleLin.Communicators.LanlatoCommunicator.Models
{
    /// <summary>
    /// A hub as the device map caches it, taken from its database row.
    /// </summary>
    internal class LanlatoHub
    {
        public int ID { get; }
        public int TenantID { get; }

        public LanlatoHub(GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub row)
        {
            ID = row.ID;
            TenantID = row.TenantID;
        }
    }
}
