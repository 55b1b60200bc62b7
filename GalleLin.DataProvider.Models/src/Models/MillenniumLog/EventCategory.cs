/*
 * Category entity keyed on an EventStateIDs enum value, with a required name.
 */
using System.ComponentModel.DataAnnotations;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    public class EventCategory
    {
        [Key]
        public EventStateIDs ID { get; set; }

        [Required]
        public string Name { get; set; }
    }
}
