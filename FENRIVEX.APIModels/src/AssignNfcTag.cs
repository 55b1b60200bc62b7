/*
 * Request body for assigning an NFC tag: a company token of exactly 36 characters and a tag label.
 */
using System.ComponentModel.DataAnnotations;

namespace FENRIVEX.APIModels
{
    #region Assing NFC Tag

    public class AssignNfcTag
    {
        [Required]
        [StringLength(36, MinimumLength = 36)]
        public string CompanyToken { get; set; }

        [Required]
        public int TagLabel { get; set; }
    }

    #endregion
}
