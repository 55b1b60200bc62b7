/*
 * Entity for one log database, holding a required connection string of up to 500 characters and
 * DateFrom, DateTo and DateAdded dates.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    public class LogDatabase
    {
        /// <summary>
        /// ID starts at int.MaxValue instead of zero. The column is identity-generated, so the
        /// stored value comes from the database.
        /// </summary>
        public LogDatabase()
        {
            ID = int.MaxValue;
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }

        [Required]
        [MaxLength(500)]
        public string ConnectionString { get; set; }

        public DateTime DateFrom { get; set; }

        public DateTime DateTo { get; set; }

        public DateTime DateAdded { get; set; }
    }
}
