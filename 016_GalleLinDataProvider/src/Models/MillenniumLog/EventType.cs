using System.ComponentModel.DataAnnotations;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    /// <summary>
    /// Event text lookup; only EventCategoryID carries [Key].
    /// </summary>
    public class EventType
    {
        [Key]
        public EventStateIDs EventCategoryID { get; set; }
        public short EventID { get; set; }

        /// <summary>
        /// EventText is required and limited to 1024 characters.
        /// </summary>
        [MaxLength(1024)]
        [Required]
        public string EventText { get; set; }
    }
}
