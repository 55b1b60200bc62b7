/*
 * An object's ID, name, controller and tenant, plus an alternate tenant that may be null.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class ObjectForAccessLevel
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public int ControllerID { get; set; }

        public int TenantID { get; set; }

        public Nullable<int> AltTenantID { get; set; }
    }
}
