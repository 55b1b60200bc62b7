using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Maps
{
    /// <summary>
    /// Online state of one device
    /// </summary>
    public class DeviceOnlineStatus
    {
        /// <summary>
        /// Object identificator
        /// </summary>
        public int ObjectID { get; set; }
        /// <summary>
        /// Object type
        /// </summary>
        public ObjectType ObjectType { get; set; }
        /// <summary>
        /// Online state; null when unknown
        /// </summary>
        public bool? IsOnline { get; set; }
    }
}
