/*
 * Wraps a list of door configurations for reporting.
 */
using System.Collections.Generic;

namespace GalleLin.ReportCommon.Models
{
    public class DoorsConfig
    {
        public List<DCDDoorConfig> DCDDoors { get; set; }
    }
}
