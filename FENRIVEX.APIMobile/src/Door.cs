/*
 * Extends the ID and type ID of DoorCore with a required name, a tag label and hash, an opening
 * rule and a camera flag.
 */
using System.ComponentModel.DataAnnotations;

namespace FENRIVEX.APIMobile
{

    public class Door : DoorCore
    {
        [Required]
        public string Name { get; set; }

        public int TagLabel { get; set; }
        public string TagHash { get; set; }
        public OpenDoorOption OpenOption { get; set; }
        public bool HasCamera { get; set; }
    }
}
