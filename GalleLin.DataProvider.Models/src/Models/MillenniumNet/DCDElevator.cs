/*
 * Describes an elevator reader on a controller, with its validation rules given as data
 * annotations. The name is required and limited to 150 characters, the description shares that
 * limit, and the address must lie from 0 through 6. The constructor seeds ID with Int32.MaxValue,
 * so a new instance reads that value, not 0, until an ID is assigned.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDElevator
    {
        public DCDElevator() 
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

        public bool OnLine { get; set; }

        /// <summary>
        /// The range is inclusive, so 0 and 6 pass and 7 fails; the byte type already rules out
        /// negatives.
        /// </summary>
        [Range(0, 6)]
        public byte Address { get; set; }

        public Common.DCD.ReaderType ReaderType { get; set; }

        public Common.DCD.WeigandMode WeigandMode { get; set; }

        public Common.DCD.ABAMode ABAMode { get; set; }

        public bool KeyPadEnabled { get; set; }

        public int Pin { get; set; }

        public int PinOnlyTimePeriod { get; set; }

        public int CardOnlyTimePeriod { get; set; }

        public bool ToggleMode { get; set; }
        /// <summary>
        /// Columns and parameters the stored-procedure methods of the data layer read and send.
        /// </summary>
        public int SlotType { get; set; }
        /// <summary>
        /// None of the fields from SlotType down carry annotations, so validation sets no bounds on
        /// them.
        /// </summary>
        public bool TripleSlotsAsCassette { get; set; }
        public bool EnableRemoteReportCards { get; set; }
        public int RemoteReportCardsEachAlarmCount { get; set; }
        public bool EnableCarCallAction { get; set; }
        public bool EnableRemoteArm { get; set; }
        public bool BiDirection { get; set; }
        public bool ReadCardDisablesArm { get; set; }
        public int TimePeriodID { get; set; }
        public bool Rs485Reader { get; set; }
    }
}
