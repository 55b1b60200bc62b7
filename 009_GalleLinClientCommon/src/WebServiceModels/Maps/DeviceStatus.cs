using System;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Maps
{
    /// <summary>
    /// One stored status of a device
    /// </summary>
    public class DeviceStatus
    {
        /// <summary>
        /// Object identificator
        /// </summary>
        public int ObjectID { get; set; }
        /// <summary>
        /// Time of the status
        /// </summary>
        public DateTime StatusDateTime { get; set; }
        /// <summary>
        /// Event category of the status
        /// </summary>
        public EventStateIDs CategoryID { get; set; }
        /// <summary>
        /// Event type of the status within its category
        /// </summary>
        public short EventTypeID { get; set; }
        /// <summary>
        /// Event category name
        /// </summary>
        public string CategoryName { get; set; }
        /// <summary>
        /// Event name
        /// </summary>
        public string EventName { get; set; }
    }
}
