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
            this.ID = Int32.MaxValue;
        }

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

        public byte TimeValue { get; set; }

        public string RCDName { get; set; }

        public RcdRelayMode Mode { get; set; }
    }
}
