/*
 * Describes a floor relay served by an elevator on a controller, with its relay mode and active
 * time period. A new instance starts with ID Int32.MaxValue, not 0.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDFloor
    {
        public DCDFloor() 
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

        public int ControllerID { get; set; }

        /// <summary>
        /// The range is inclusive from 0 through 15, which allows sixteen addresses.
        /// </summary>
        [Range(0, 15)]
        public byte Address { get; set; }

        public int ElevatorID { get; set; }

        public int ActiveTimePeriodID { get; set; }

        /// <summary>
        /// A byte, so this holds at most 255 seconds.
        /// </summary>
        public byte SecondsActive { get; set; }

        public Common.DCD.FloorRelayMode RelayMode { get; set; }

        /// <summary>
        /// Null means no alternate tenant is set; unlike TenantID, this need not hold a value.
        /// </summary>
        public Nullable<int> AltTenantID { get; set; }
        /// <summary>
        /// Columns and parameters the stored-procedure methods of the data layer read and send.
        /// </summary>
        public int Number { get; set; }
        public bool FireLevel { get; set; }
        public bool UseFloorPlan { get; set; }
        public int FloorLevel { get; set; }
        public string MapName { get; set; }
    }
}
