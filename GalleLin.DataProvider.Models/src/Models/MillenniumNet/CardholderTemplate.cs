/*
 * Stores a named cardholder template with a database-generated key. Its required Definition text
 * has no length cap.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardholderTemplate
    {
        /// <summary>
        /// A new instance reports ID Int32.MaxValue until the database assigns the key.
        /// </summary>
        public CardholderTemplate()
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
        /// <summary>
        /// Required rejects both null and empty strings, and with no MaxLength there is no length
        /// limit.
        /// </summary>
        [Required]
        public String Definition { get; set; }
    }
}
