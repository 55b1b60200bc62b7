/*
 * Holds one dashboard status row with an order, the object ID and type, a name and a controller.
 */
using System;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DashboardStatus
    {
        public Int32 Order { get; set; }
        public Int32 ID { get; set; }
        /// <summary>
        /// Status is nullable, so a missing status stays null instead of 0.
        /// </summary>
        public Int16? Status { get; set; }
        public ObjectType ObjectTypeID { get; set; }
        public String Name { get; set; }
        public Int32 ControllerID { get; set; }
    }
}
