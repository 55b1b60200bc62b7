/*
 * Plain data class for one relay, with no logic or shared state: annotations mark a
 * database-generated key, require Name and cap Name and Description at 150 characters, and every
 * other member is a freely settable value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using GalleLin.Common.DCD;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Single relay on a relay control board.
    /// </summary>
    public class DCDRcdRelay
    {
        /// <summary>
        /// Int32.MaxValue holds until the database assigns the identity.
        /// </summary>
        public DCDRcdRelay() 
        {
            // Code that tests for an unsaved relay must compare ID with Int32.MaxValue, not 0.
            this.ID = Int32.MaxValue;
        }

        /// <summary>
        /// The Schema attribute is fully qualified because this file imports only the
        /// DataAnnotations namespace.
        /// </summary>
        [Key]
        [System.ComponentModel.DataAnnotations.Schema.DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }

        [MaxLength(150)]
        [Required]
        public string Name { get; set; }

        [MaxLength(150)]
        public string Description { get; set; }

        public int TenantID { get; set; }

        public int ControllerID { get; set; }

        public int RcdID { get; set; }

        /// <summary>
        /// Relay address is validated to 0 through 7.
        /// </summary>
        [Range(0, 7)]
        public byte Address { get; set; }

        public int TimePeriodID { get; set; }

        /// <summary>
        /// As a byte, TimeValue holds 0 through 255.
        /// </summary>
        public byte TimeValue { get; set; }

        /// <summary>
        /// Unlike Name, RCDName and RelayName carry no MaxLength, so validation puts no length
        /// limit on them.
        /// </summary>
        public string RCDName { get; set; }

        public RcdRelayMode Mode { get; set; }
        /// <summary>
        /// Columns and parameters the stored-procedure methods of the data layer read and send.
        /// </summary>
        public string RelayName { get; set; }
        public int SiteID { get; set; }
        public int DoorID { get; set; }
        public string StatusValue { get; set; }
        public bool IsConnected { get; set; }
        public bool IsEnabled { get; set; }
        public string TrackingGroupName { get; set; }
        public int RelayNumber { get; set; }
        public int RcdRelayID { get; set; }
        public short Type { get; set; }
        /// <summary>
        /// As a short, PulseDuration holds at most 32767.
        /// </summary>
        public short PulseDuration { get; set; }
        public int DeviceFunction { get; set; }
        public int Timezone { get; set; }
        public bool RunCommand { get; set; }
        public short Commission { get; set; }
        public short Model { get; set; }
        public bool AutoRestoreThreatLevel { get; set; }
        public bool RestoreAccessControlFunctionalityOnArmed { get; set; }
        public bool MonitorAccessControlReturnToNormalCondition { get; set; }
    }
}
