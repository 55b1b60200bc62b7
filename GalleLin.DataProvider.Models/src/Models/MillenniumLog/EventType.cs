/*
 * Event type description whose Key attribute sits on EventCategoryID alone. The event text is
 * required and limited to 1024 characters.
 */
using System.ComponentModel.DataAnnotations;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumLog
{
    public class EventType
    {
        [Key]
        public EventStateIDs EventCategoryID { get; set; }
        /// <summary>
        /// EventID has no Key attribute, so only EventCategoryID is declared as the key.
        /// </summary>
        public short EventID { get; set; }

        [MaxLength(1024)]
        [Required]
        public string EventText { get; set; }
        /// <summary>
        /// Columns and parameters the stored-procedure methods of the data layer read and send.
        /// </summary>
        public string Event { get; set; }
        public Common.ObjectType ObjectTypeID { get; set; }
        public int SourceID { get; set; }
        public int TypeID { get; set; }
        public int MilestoneKind { get; set; }
        public bool IsAlarm { get; set; }
        public int NameID { get; set; }
        public int HelpID { get; set; }
    }
}
