namespace GalleLin.Communicators.LanlatoCommunicator.Models
{
    /// <summary>
    /// A lock as the device map caches it, taken from its database row; ControllerID is its hub.
    /// </summary>
    internal class LanlatoLock
    {
        public int ID { get; }
        public int TenantID { get; }
        public int ControllerID { get; }
        public string Name { get; }

        public LanlatoLock(GalleLin.DataProvider.Models.MillenniumNet.LanlatoLock row)
        {
            ID = row.ID;
            TenantID = row.TenantID;
            ControllerID = row.ControllerID;
            Name = row.Name;
        }
    }
}
