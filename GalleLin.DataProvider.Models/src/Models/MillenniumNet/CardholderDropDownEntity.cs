/*
 * Describes one drop-down choice for a cardholder field. It has a database-generated key, a
 * required name of up to 150 characters and the field it belongs to.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardholderDropDownEntity
    {
        /// <summary>
        /// A new instance reports ID Int32.MaxValue until the key is assigned.
        /// </summary>
        public CardholderDropDownEntity()
        {
            ID = Int32.MaxValue;
        }
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Int32 ID { get; set; }
        [MaxLength(150)]
        [Required]
        public String Name { get; set; }
        /// <summary>
        /// Typed as the CardholderField enum, so only its values map here.
        /// </summary>
        public CardholderField FieldID { get; set; }
    }
}
