namespace GalleLin.ExTasks.GalneTo.Models
{
    /// <summary>
    /// Struct containing Access level ID, and tenant
    /// </summary>
    public struct MandatoryAccessLevelID
    {
        /// <summary>
        /// Access Level ID from Lenel database
        /// </summary>
        public int AccessLevelID;
        /// <summary>
        /// Tenant for Access Level ID
        /// </summary>
        public int TenantID;
    }
}
