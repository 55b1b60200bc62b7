/*
 * Carries a tag writer token, a tag serial number and a tag hash, all three marked as required.
 */
using System.ComponentModel.DataAnnotations;

namespace FENRIVEX.APIMobile
{
    public class VerifyNfcTag
    {
        [Required]
        public string TagWriterToken { get; set; }
        [Required]
        public byte[] SerialNumber { get; set; }
        [Required]
        public string TagHash { get; set; }
    }
}
