/*
 * Compares one object's card count in hardware with its card count in the database, together with
 * its site and object statuses and its controller.
 */
using System;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DashboardCardDetail
    {
        public Int32 ID { get; set; }
        public String Name { get; set; }
        /// <summary>
        /// HardwareCards and DatabaseCards sit side by side so a mismatch between them can be seen
        /// directly.
        /// </summary>
        public Int32 HardwareCards { get; set; }
        public Int32 DatabaseCards { get; set; }
        public ObjectType ObjectTypeID { get; set; }
        public Int16 SiteStatus { get; set; }
        public Int16 ObjectStatus { get; set; }
        public Int32 ControllerID { get; set; }
    }
}
