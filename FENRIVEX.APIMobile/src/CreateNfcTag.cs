/*
 * Carries a tag writer token and a tag serial number, both required, plus an optional company ID.
 */
using System.ComponentModel.DataAnnotations;

namespace FENRIVEX.APIMobile
{

    public class CreateNfcTag
    {
        [Required]
        public string TagWriterToken { get; set; }
        public int? CompanyID { get; set; }
        [Required]
        public byte[] SerialNumber { get; set; }
    }
}
