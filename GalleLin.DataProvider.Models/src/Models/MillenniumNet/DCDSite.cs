/*
 * Describes a site controller: its identity and tenant, network settings, encryption, time zone
 * and daylight saving, anti-passback mode, and many flags and numeric options. Annotations bound
 * the name, description and text fields and limit Address to 0 through 999. A new instance starts
 * with ID Int32.MaxValue rather than 0, and every other field keeps its type's default.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDSite
    {
        public DCDSite() 
        {
            this.ID = Int32.MaxValue;
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }

        [MaxLength(150)]
        [Required]
        public string Name { get; set; }

        [MaxLength(150)]
        public string Description { get; set; }

        public int TenantID { get; set; }

        public bool OnLine { get; set; }

        /// <summary>
        /// The bounds are inclusive. The Int16 type would allow negatives and values above 999,
        /// which only validation rejects.
        /// </summary>
        [Range(0, 999)]
        public Int16 Address { get; set; }

        public bool EnableCardTimeExpiration { get; set; }

        public Common.DCD.SiteAntiPassbackMode AntiPassbackMode { get; set; }

        /// <summary>
        /// MaxLength limits the length of the text only; it does not check that the value is a
        /// valid address.
        /// </summary>
        [MaxLength(39)]
        public string IPAddress { get; set; }

        public Int16 IPPort { get; set; }

        public bool DayLightSavingEnabled { get; set; }

        /// <summary>
        /// Free text of up to 50 characters; its format isn't checked here.
        /// </summary>
        [MaxLength(50)]
        public string TimeZoneID { get; set; }

        public bool ControllerToHost { get; set; }

        [MaxLength(17)]
        public string MacAddress { get; set; }

        public bool UseEncryption { get; set; }

        [MaxLength(32)]
        public string EncryptionKey { get; set; }

        public bool NetECU { get; set; }
        /// <summary>
        /// Columns and parameters the stored-procedure methods of the data layer read and send.
        /// </summary>
        public int OperatorID { get; set; }
        public bool ScpEnabled { get; set; }
        /// <summary>
        /// A second address and port pair with no annotations, so unlike IPAddress no length limit
        /// applies.
        /// </summary>
        public string IP { get; set; }
        public int PortNr { get; set; }
        public int DSTAdjust { get; set; }
        public bool GroupOperation { get; set; }
        public bool Disabled { get; set; }
        public int LastDataUpdate { get; set; }
        public bool SaveCardsList { get; set; }
        public bool BackupBatteryTest { get; set; }
        public int BackupBatteryTestDay { get; set; }
        public DateTime BackupBatteryTestTime { get; set; }
        public int SortID { get; set; }
        public int HWOptions { get; set; }
        public int Timeout { get; set; }
        public int LowBattery { get; set; }
        public int EventLockdownTimeout { get; set; }
        public int AccessDeniedAutocloseTimeoutMs { get; set; }
        public int TroublesMask { get; set; }
        public int RelaysConflictMask { get; set; }
        public int PanicButtonDevice1 { get; set; }
        public int PanicButtonDevice2 { get; set; }
        public bool PanicButtonDevice1UseCFGL { get; set; }
        public bool PanicButtonDevice2UseCFGL { get; set; }
        public bool DoorAlarmDeviceUseCFGL { get; set; }
    }
}
