/*
 * Describes a door's configuration: its controller and address, lock, alarm and anti-passback
 * modes, and reader and keypad settings. It also holds the PIN and card-only periods, the two
 * relays, shunt, request-to-exit and toggle behaviour. The key is database-generated and the name
 * is required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common;
using GalleLin.Common.DCD;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDDoor
    {
        /// <summary>
        /// A new instance reports ID Int32.MaxValue until the database assigns the key.
        /// </summary>
        public DCDDoor()
        {
            ID = Int32.MaxValue;
        }
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Int32 ID { get; set; }
        [MaxLength(150)]
        [Required]
        public String Name { get; set; }
        [MaxLength(150)]
        public String Description { get; set; }
        public Int32 TenantID { get; set; }
        public Int32 ControllerID { get; set; }
        public Boolean OnLine { get; set; }
        /// <summary>
        /// Byte can hold up to 255, but validating against Range(0, 99) rejects values from 100 to
        /// 255.
        /// </summary>
        [Range(0, 99)]
        public Byte Address { get; set; }
        public LockDeviceType LockDeviceType { get; set; }
        public DoorAlarmMode AlarmMode { get; set; }
        public DoorAntiPassbackMode AntiPassbackMode { get; set; }
        public Int32 ExitDoor { get; set; }
        /// <summary>
        /// Held in a Byte, so values top out at 255.
        /// </summary>
        public Byte ExitDoorMinutes { get; set; }
        public ReaderType ReaderType { get; set; }
        public WeigandMode WeigandMode { get; set; }
        public ABAMode ABAMode { get; set; }
        public Boolean KeyPadEnabled { get; set; }
        public Int32 DoorPin { get; set; }
        /// <summary>
        /// The time period settings are plain Int32 IDs with no nullable marker, so unset means
        /// whatever default the caller stores.
        /// </summary>
        public Int32 PinOnlyTimePeriod { get; set; }
        public Int32 CardOnlyTimePeriod { get; set; }
        public FirstRelayMode FirstRelayMode { get; set; }
        public Int32 FirstRelayActivationTimePeriod { get; set; }
        /// <summary>
        /// Relay active seconds are Bytes, limiting each relay to 0 through 255.
        /// </summary>
        public Byte FirstRelayActiveSeconds { get; set; }
        public Boolean RexActiveFirstRelay { get; set; }
        public ShuntType ShuntType { get; set; }
        public SecondRelayMode SecondRelayMode { get; set; }
        public Int32 SecondRelayActivationTimePeriod { get; set; }
        public Byte SecondRelayActiveSeconds { get; set; }
        public Boolean SendRequestToExit { get; set; }
        public Int32 SendRequestToExitTimePeriod { get; set; }
        public Boolean ToggleMode { get; set; }
        public Int32 ToggleTimePeriod { get; set; }
        public Boolean ReaderToggleMode { get; set; }
        /// <summary>
        /// AltTenantID is nullable, unlike TenantID, so a door may have no alternate tenant.
        /// </summary>
        public Int32? AltTenantID { get; set; }
        public Boolean AllowSecondRelay { get; set; }
        public String Comments { get; set; }
    }
}
