/*
 * Company token of exactly 36 characters with full card records, each CardInformation carrying its
 * own validation rules.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace FENRIVEX.APIModels
{
    public class CompanySynchronization
    {
        [Required]
        [StringLength(36, MinimumLength = 36)]
        public string CompanyToken { get; set; }

        public IEnumerable<CardInformation> Cards { get; set; }
    }
}
