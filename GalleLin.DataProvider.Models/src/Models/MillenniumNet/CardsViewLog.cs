/*
 * Records one logged hardware command for a cardholder, with a snapshot of the cardholder's name
 * parts and tenant string.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardsViewLog
    {
        /// <summary>
        /// The key is a Guid marked database-generated, so the database supplies it on insert.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Guid ID { get; set; }
        public Int32 CardholderID { get; set; }
        /// <summary>
        /// Unlike CardholderBase, each name part here is Required, so validation rejects null or
        /// empty names, including an empty middle name.
        /// </summary>
        [Required]
        [MaxLength(150)]
        public String FirstName { get; set; }
        [Required]
        [MaxLength(150)]
        public String LastName { get; set; }
        [Required]
        [MaxLength(50)]
        public String MiddleName { get; set; }
        [Required]
        [MaxLength(1000)]
        public String TenantsString { get; set; }
        public HardwareCommands CommandID { get; set; }
    }
}
