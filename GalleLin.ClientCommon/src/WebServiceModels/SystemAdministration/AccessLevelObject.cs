using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration
{
    /// <summary>
    /// Access level object
    /// </summary>
    public class AccessLevelObject
    {
        /// <summary>
        /// Access level object type
        /// </summary>
        public AccessLevelObjectType AccessLevelObjectType { get; set; }
        /// <summary>
        /// Hardware type
        /// </summary>
        public HardwareType HardwareType { get; set; }
        /// <summary>
        /// Access level object Id
        /// </summary>
        public int ObjectID { get; set; }
        /// <summary>
        /// Time period Id
        /// </summary>
        public int TimePeriodID { get; set; }
        /// <summary>
        /// Global hardware type
        /// </summary>
        public GlobalHardwareType GroupType { get; set; }
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Time period name
        /// </summary>
        public string TimePeriodName { get; set; }
        public string GlobalHardwareType { get; set; }
        public string HardwareName { get; set; }
        public string ObjectName { get; set; }
    }
}
