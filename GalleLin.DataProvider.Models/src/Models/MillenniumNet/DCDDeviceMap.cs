/*
 * Maps a hardware object to its device address, controller, optional owner, state, and download
 * and update times.
 */
using System;
using System.ComponentModel.DataAnnotations;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDDeviceMap
    {
        /// <summary>
        /// ObjectID, DeviceAddr, ObjectTypeID and StateID together form the key. ControllerID and
        /// the owner fields are not part of it.
        /// </summary>
        [Key]
        public Int32 ObjectID { get; set; }
        [Key]
        public Int16 DeviceAddr { get; set; }
        public Int32 ControllerID { get; set; }
        public Int16 ControllerAddr { get; set; }
        /// <summary>
        /// The owner address and owner type are both nullable, so an object with no owner leaves
        /// both null.
        /// </summary>
        public Int16? OwnerAddr { get; set; }
        public ObjectType? OwnerTypeID { get; set; }
        [Key]
        public ObjectType ObjectTypeID { get; set; }
        [Key]
        public Byte StateID { get; set; }
        public DateTime? DateUpdate { get; set; }
        public DateTime? DateDownload { get; set; }
        public String Name { get; set; }
    }
}
