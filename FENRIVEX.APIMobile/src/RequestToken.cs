/*
 * Wraps a single required token that must be exactly 36 characters long.
 */
using System.ComponentModel.DataAnnotations;

namespace FENRIVEX.APIMobile
{
    public class RequestToken
    {
        [Required]
        [StringLength(36, MinimumLength = 36)]
        public string Token { get; set; }
    }
}
