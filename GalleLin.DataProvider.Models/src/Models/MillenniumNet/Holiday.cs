/*
 * Describes a holiday either by a fixed date or by month, occurrence and weekday, and lists by ID
 * the holiday lists and tenants it belongs to. The constructor sets ID to Int32.MaxValue and
 * creates both lists empty, so a new instance can take IDs at once without null checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class Holiday
    {
        public Holiday() 
        {
            this.ID = Int32.MaxValue;
            this.InHolidayList = new List<int>();
            this.InTenant = new List<int>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }

        [MaxLength(150)]
        [Required]
        public string Name { get; set; }

        [MaxLength(150)]
        public string Description { get; set; }

        public Common.HolidayType HolidayType { get; set; }

        /// <summary>
        /// A byte, so the length runs from 0 through 255.
        /// </summary>
        public byte HolidayLength { get; set; }

        public bool RemoveAfterDate { get; set; }

        /// <summary>
        /// Null when no fixed date is set.
        /// </summary>
        public Nullable<DateTime> HolidayDate { get; set; }

        public Common.HolidayOccurrence Occurrence { get; set; }

        public System.DayOfWeek DayOfWeek { get; set; }

        public Common.Month Month { get; set; }

        public List<int> InHolidayList { get; set; }
        
        public List<int> InTenant { get; set; }
        /// <summary>
        /// Columns and parameters the stored-procedure methods of the data layer read and send.
        /// </summary>
        public string HolidayName { get; set; }
        public string LastModBy { get; set; }
        public DateTime LastModWhen { get; set; }
    }
}
