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
        /// <summary>
        /// Device name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Object type
        /// </summary>
        public ObjectType ObjectType { get; set; }
        /// <summary>
        /// Hardware type
        /// </summary>
        public HardwareType HardwareType { get; set; }
        /// <summary>
        /// Device status, as a number
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// Online status, as a number
        /// </summary>
        public int OnlineStatus { get; set; }
        /// <summary>
        /// Devices this one depends on
        /// </summary>
        public string DependentDevice { get; set; }
        /// <summary>
        /// Status of the devices this one depends on
        /// </summary>
        public string DependenceDeviceStatus { get; set; }
        /// <summary>
        /// Status text
        /// </summary>
        public string Information { get; set; }
        /// <summary>
        /// Time of the status text
        /// </summary>
        public DateTime? InformationTime { get; set; }
    }
}
