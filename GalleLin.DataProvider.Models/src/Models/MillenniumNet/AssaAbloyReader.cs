/*
 * Carries one reader's identity, controller, firmware state, encryption key and indication flags
 * as plain properties; the using brings in the ReaderPower and ReaderType types.
 */
using GalleLin.Common.AssaAbloy;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// AssaAbloy reader (access point) found on a controller, with its indication settings.
    /// </summary>
    public class AssaAbloyReader
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int ControllerID { get; set; }
        public Guid Address { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// AccessPointType is typed as ReaderPower, so the property name and its type differ.
        /// </summary>
        public ReaderPower AccessPointType { get; set; }
        public ReaderType ReaderType { get; set; }
        public string FirmwareVersion { get; set; }
        public bool FirmwareTampered { get; set; }
        public bool Confirmed { get; set; }
        public bool OnLine { get; set; }
        /// <summary>
        /// Both IDs are nullable, so a reader may have no mag card field and no schedule.
        /// </summary>
        public int? MagCardFieldID { get; set; }
        public int? ScheduleID { get; set; }
        public string AESEncryptionKey { get; set; }
        public int AwakeTime { get; set; }
        public bool AudibleFeedback { get; set; }
        public bool AudibleIndicator { get; set; }
        public bool VisibleFeedback { get; set; }
        public bool VisibleIndicator { get; set; }
        public DateTime DateUpdated { get; set; }
    }
}
