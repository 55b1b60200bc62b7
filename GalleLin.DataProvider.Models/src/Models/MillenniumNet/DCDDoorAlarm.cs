/*
 * Describes an alarm point on a door. It holds the number, the ignore time period with its name,
 * shunt delay, point mode, ajar time, priority, tenant, controller, an active flag, and an old ID.
 * The door and controller names are carried alongside the IDs. A constant holds the table name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common;
using GalleLin.Common.DCD;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDDoorAlarm
    {
        /// <summary>
        /// A new instance reports ID Int32.MaxValue until the database assigns the key.
        /// </summary>
        public DCDDoorAlarm()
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
        public Int32 DoorID { get; set; }
        /// <summary>
        /// Validation accepts alarm numbers 1 through 7 only, so 0 fails even though a Byte
        /// defaults to 0.
        /// </summary>
        [Range(1, 7)]
        public Byte Number { get; set; }
        public Int32 IgnoreTimePeriodID { get; set; }
        public String IgnoreTimePeriodName { get; set; }
        public Byte ShuntDelay { get; set; }
        public AlarmPointMode AlarmPointMode { get; set; }
        public Int16 AjarTime { get; set; }
        /// <summary>
        /// Priority must be 1 to 100 under validation; the Byte default of 0 falls outside that
        /// range.
        /// </summary>
        [Range(1, 100)]
        public Byte Priority { get; set; }
        public Int32 TenantID { get; set; }
        public String DoorName { get; set; }
        public Int32 ControllerID { get; set; }
        public Int32 OldID { get; set; }
        /// <summary>
        /// TableName is the table DCDDoorAlarmsEmergency_Update writes IsActive to.
        /// </summary>
        public const String TableName = "DCDDoorAlarms";
        /// <summary>
        /// As a const, TableName belongs to the type, not to each instance. Its value is compiled
        /// into the callers that use it, so changing it means rebuilding those callers.
        /// </summary>
        public Boolean IsActive { get; set; }
    }
}
