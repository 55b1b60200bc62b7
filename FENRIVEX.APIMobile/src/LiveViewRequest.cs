/*
 * Identifies a cardholder, a door and its door type for a camera lookup, authorised by a token.
 */
using System.ComponentModel.DataAnnotations;

namespace FENRIVEX.APIMobile
{
    public class LiveViewRequest
    {
        /// <summary>
        /// Validation rejects a token that is not exactly 36 characters long.
        /// </summary>
        [Required]
        [StringLength(36, MinimumLength = 36)]
        public string Token { get; set; }
        [Required]
        public int CardholderID { get; set; }
        [Required]
        public int DoorID { get; set; }
        [Required]
        public int DoorTypeID { get; set; }
    }
}
