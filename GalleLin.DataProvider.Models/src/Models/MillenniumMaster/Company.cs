/*
 * Entity for a company. It has a required name, database name and historical log name, each up to
 * 150 characters, plus add and update dates and free-text Data and AllowedPorts.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalleLin.DataProvider.Models.MillenniumMaster
{
    public class Company
    {
        /// <summary>
        /// ID defaults to int.MaxValue until the database assigns the identity value.
        /// </summary>
        public Company()
        {
            ID = int.MaxValue;
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }

        [Required]
        [MaxLength(150)]
        public string Name { get; set; }

        [Required]
        [MaxLength(150)]
        public string DatabaseName { get; set; }

        [Required]
        [MaxLength(150)]
        public string HistoricalLog { get; set; }

        public DateTime DateAdd { get; set; }

        public DateTime DateUpdate { get; set; }

        public string Data { get; set; }

        public string AllowedPorts { get; set; }
    }
}
