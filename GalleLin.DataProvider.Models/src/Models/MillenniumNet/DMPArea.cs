/*
 * Describes an area on a DMPPanel, with its address, active time period and optional cardholder
 * and cardholder-exit groups. A new instance starts with ID Int32.MaxValue and ActiveTimePeriodID
 * -1 rather than 0.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DMPArea
    {
        public DMPArea()
        {
            this.ID = Int32.MaxValue;
            this.ActiveTimePeriodID = -1;
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }

        [MaxLength(150)]
        [Required]
        public string Name { get; set; }

        public int DMPPanelID { get; set; }

        public int Address { get; set; }

        public int ActiveTimePeriodID { get; set; }

        /// <summary>
        /// Null means no group is assigned.
        /// </summary>
        public Nullable<int> CardholderGroupID { get; set; }

        public Nullable<int> CardholderExitGroupID { get; set; }

        public int TenantID { get; set; }
    }
}
