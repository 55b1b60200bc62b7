/*
 * Holds a tenant's ID, name, description, and whether the master access level is allowed for it.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Tenant.
    /// </summary>
    public class Tenant
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool MasterAccessLevelAllowed { get; set; }
    }
}
