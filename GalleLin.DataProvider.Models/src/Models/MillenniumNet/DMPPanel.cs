/*
 * Describes a networked DMPPanel. Annotations require a name of up to 150 characters and IP
 * address text of up to 50, and cap the optional location at 255. A new instance starts with ID
 * Int32.MaxValue, not 0.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DMPPanel
    {
        public DMPPanel() 
        {
            this.ID = Int32.MaxValue;
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }

        [MaxLength(150)]
        [Required]
        public string Name { get; set; }

        public int TenantID { get; set; }

        public bool Status { get; set; }

        [MaxLength(255)]
        public string Location { get; set; }

        [MaxLength(50), Required]
        public string IPAddress { get; set; }

        public Int16 Port { get; set; }

        public int AccountNumber { get; set; }
    }
}
