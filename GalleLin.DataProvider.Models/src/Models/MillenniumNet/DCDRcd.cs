/*
 * Holds a named entry on a controller for a tenant, with a required name and an optional
 * description of up to 150 characters each. A new instance starts with ID Int32.MaxValue, not 0.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDRcd
    {
        public DCDRcd() 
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

        [Range(0, 6)]
        public byte Address { get; set; }
    }
}
