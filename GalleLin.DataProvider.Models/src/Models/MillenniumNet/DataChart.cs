/*
 * Stores a chart entry with a database-generated key, a required name, an optional tab title of up
 * to 50 characters and a required URL.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DataChart
    {
        /// <summary>
        /// A new instance reports ID Int32.MaxValue until the database assigns the key.
        /// </summary>
        public DataChart()
        {
            ID = Int32.MaxValue;
        }
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Int32 ID { get; set; }
        [MaxLength(150)]
        [Required]
        public String Name { get; set; }
        [MaxLength(50)]
        public String TabTitle { get; set; }
        /// <summary>
        /// The URL must be non-empty and no longer than 50 characters.
        /// </summary>
        [MaxLength(50)]
        [Required]
        public String Url { get; set; }
    }
}
