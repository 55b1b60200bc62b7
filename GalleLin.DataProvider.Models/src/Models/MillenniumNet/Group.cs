using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Group of devices of one global hardware type within a tenant.
    /// </summary>
    public class Group
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int TenantID { get; set; }
        public GlobalHardwareType GlobalObjectTypeID { get; set; }
        public GlobalHardwareType GroupType { get; set; }
    }
}
