using GalleLin.Common;
using System.Collections.Generic;

namespace GalleLin.ClientCommon.WebServiceModels.DCD;

/// <summary>
/// The events and alarms a DCD site reports for its devices.
/// </summary>
public class SiteEventAlarms
{
    public List<SiteEvent> Events { get; set; } = new();
    public List<SiteEvent> Alarms { get; set; } = new();
    /// <summary>
    /// An event or alarm of a device of the site.
    /// </summary>
    public class SiteEvent
    {
        public int DeviceID { get; set; }
        public bool IsDoor { get; set; }
        /// <summary>
        /// The alarm's identificator and number (alarms only)
        /// </summary>
        public int ID { get; set; }
        public byte Number { get; set; }
        public short EventID { get; set; }
        public string Name { get; set; }
    }
}
