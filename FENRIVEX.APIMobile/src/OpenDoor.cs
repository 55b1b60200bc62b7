/*
 * Asks to open a door by ID and type with a token of exactly 36 characters; the serial number and
 * tag hash carry no Required attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace FENRIVEX.APIMobile
{
    public class OpenDoor
    {
        [Required]
        [StringLength(36, MinimumLength = 36)]
        public string Token { get; set; }
        public int DoorID { get; set; }
        public int TypeID { get; set; }
        public byte[] SerialNumber { get; set; }
        public string TagHash { get; set; }
    }
}
