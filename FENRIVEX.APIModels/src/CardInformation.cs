/*
 * Card and cardholder details whose annotations reject zero or negative IDs, missing names,
 * employee IDs or e-mails, and over-long text, while the dates and image stay optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FENRIVEX.APIModels
{
    public class CardInformation
    {
        /// <summary>
        /// Range 1 to int.MaxValue makes the default 0 fail validation, so a real ID must be sent.
        /// </summary>
        [Range(1, int.MaxValue)]
        public int CardID { get; set; }

        [Range(1, int.MaxValue)]
        public int CardholderID { get; set; }

        [Required]
        [StringLength(150)]
        public string FirstName { get; set; }

        [Required]
        [StringLength(150)]
        public string LastName { get; set; }

        [Required]
        [StringLength(50)]
        public string EmployeeID { get; set; }

        [Required]
        [StringLength(50)]
        public string EMail { get; set; }
        
        [Required]
        public long EncodedCardNumber { get; set; }

        // Optional Input
        public DateTime? ActivationDate { get; set; }

        // Optional Input
        public DateTime? ExpirationDate { get; set; }

        // Optional Input
        public byte[] Image { get; set; }
    }
}
