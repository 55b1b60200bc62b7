/*
 * Names a tenant by ID and Name and lists its doors; ToString returns the tenant name.
 */
using System.Collections.Generic;

namespace GalleLin.ReportCommon.Models
{
    public class DCDDoorTenantGroup
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public List<DCDDoorConfigGroup> Doors { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
