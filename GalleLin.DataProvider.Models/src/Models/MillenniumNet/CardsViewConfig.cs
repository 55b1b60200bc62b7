/*
 * Describes a saved card view for a tenant. It has a database-generated key, a required name, a
 * view name, and card numbers and access levels stored as capped strings.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardsViewConfig
    {
        /// <summary>
        /// A new instance reports ID Int32.MaxValue until the database assigns the key.
        /// </summary>
        public CardsViewConfig()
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
        [MaxLength(50)]
        public String ViewName { get; set; }
        /// <summary>
        /// Card numbers and access levels are single strings capped at 50 and 200 characters, not
        /// collections.
        /// </summary>
        [MaxLength(50)]
        public String CardNumbers { get; set; }
        [MaxLength(200)]
        public String AccessLevels { get; set; }
    }
}
