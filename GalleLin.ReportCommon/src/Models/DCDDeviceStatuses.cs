/*
 * Groups a device's current and advanced statuses under its ID, name and status date for
 * reporting.
 */
using System;
using System.Collections.Generic;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using Newtonsoft.Json;

namespace GalleLin.ReportCommon.Models
{
    public class DCDDeviceStatuses
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public DateTime StatusDate { get; set; }

        public List<DeviceStatus> CurrentStatuses { get; set; }
        public List<DeviceStatus> AdvancedStatuses { get; set; }

        /// <summary>
        /// Both lists start empty rather than null, so callers can add to them at once.
        /// </summary>
        public DCDDeviceStatuses()
        {
            CurrentStatuses = new List<DeviceStatus>();
            AdvancedStatuses = new List<DeviceStatus>();
        }
    }
}
