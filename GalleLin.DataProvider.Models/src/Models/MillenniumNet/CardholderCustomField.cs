/*
 * Defines a named custom cardholder field with a database-generated key, a required name of up to
 * 150 characters and an optional description.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardholderCustomField
    {
        /// <summary>
        /// A new instance reports ID Int32.MaxValue until the database assigns a real key.
        /// </summary>
        public CardholderCustomField()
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
    }
}
