/*
 * Describes one alarm input of an elevator and carries the elevator's name and controller beside
 * the alarm's own settings. A new instance starts with ID Int32.MaxValue rather than 0.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDElevatorAlarm
    {
        public DCDElevatorAlarm()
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

        public int ElevatorID { get; set; }

        /// <summary>
        /// The range is inclusive, so alarm numbers run from 1 through 4 and 0 fails.
        /// </summary>
        [Range(1, 4)]
        public byte Number { get; set; }

        public int IgnoreTimePeriodID { get; set; }

        public byte ShuntDelay { get; set; }

        /// <summary>
        /// Priority must fall in 1 through 100; 0 fails validation.
        /// </summary>
        [Range(1, 100)]
        public byte Priority { get; set; }

        public int TenantID { get; set; }

        public string ElevatorName { get; set; }

        public int ControllerID { get; set; }

        public int OldID { get; set; }
    }
}
