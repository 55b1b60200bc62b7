using System.Text.Json.Serialization;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels
{
    /// <summary>
    /// Current threat level
    /// </summary>
    public class ThreatLevelCurrent
    {
        /// <summary>
        /// Identificator
        /// </summary>
        public ThreatLevel ID { get; set; }
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Threat level, for which all currently logged on operators will be logged off
        /// </summary>
        public bool LogoffAll { get; set; }
        /// <summary>
        /// Indicates whether this threat level is current
        /// </summary>
        public bool IsCurrent { get; set; }
    }
}
