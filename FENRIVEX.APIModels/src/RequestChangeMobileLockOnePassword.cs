/*
 * Asks for a MobileLockOne password change for the company whose 36-character token is given.
 */
using System.ComponentModel.DataAnnotations;

namespace FENRIVEX.APIModels
{
    public class RequestChangeMobileLockOnePassword
    {
        [Required]
        [StringLength(36, MinimumLength = 36)]
        public string CompanyToken { get; set; }
    }
}
