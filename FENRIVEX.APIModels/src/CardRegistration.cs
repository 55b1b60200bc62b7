/*
 * Card details plus a company token of exactly 36 characters, checked by annotations.
 */
using System.ComponentModel.DataAnnotations;

namespace FENRIVEX.APIModels
{
    public class CardRegistration : CardInformation
    {
        [Required]
        [StringLength(36, MinimumLength = 36)]
        public string CompanyToken { get; set; }
    }
}
