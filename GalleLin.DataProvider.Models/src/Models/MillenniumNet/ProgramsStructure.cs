/*
 * Defines small lookup records: event categories, event colors per type, event types with their
 * text, ExTask entries named by a class string, and favorite devices. Both color-bearing classes
 * set BackgroundColor to 0xFFFFFF and ForegroundColor to 0 in their constructors. Those values
 * stand until a caller or loader replaces them.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class EventCategory
    {
        [Key]
        public Common.EventStateIDs ID { get; set; }

        [Required]
        public string Name { get; set; }

        public Common.ObjectType ObjectTypeID { get; set; }
    }

    public class EventColorsDetail
    {
        public EventColorsDetail()
        {
            this.BackgroundColor = 0xFFFFFF;
            this.ForegroundColor = 0x000000;
        }

        /// <summary>
        /// EventCategoryID and EventTypeID are both keys, so there is one color row for each
        /// category and type pair.
        /// </summary>
        [Key]
        public Common.EventStateIDs EventCategoryID { get; set; }

        [Key]
        public Int16 EventTypeID { get; set; }

        public int BackgroundColor { get; set; }

        public int ForegroundColor { get; set; }
    }

    public class EventType
    {
        public EventType()
        {
            this.BackgroundColor = 0xFFFFFF;
            this.ForegroundColor = 0x000000;
        }

        [Key]
        public Common.EventStateIDs EventCategoryID { get; set; }

        public Int16 EventTypeID { get; set; }

        [MaxLength(1024)]
        [Required]
        public string EventText { get; set; }

        public int BackgroundColor { get; set; }

        public int ForegroundColor { get; set; }
    }

    public class ExTask
    {
        [Key]
        public Common.ExTaskType ID { get; set; }

        [Required]
        public string Name { get; set; }

        public bool IsEnabled { get; set; }

        /// <summary>
        /// Required, so validation rejects a null or empty class string.
        /// </summary>
        [Required]
        public string Class { get; set; }
    }

    public class FavoriteDevice
    {
        public int ObjectID { get; set; }

        public Common.ObjectType ObjectTypeID { get; set; }

        public Common.GlobalHardwareType GlobalObjectTypeID { get; set; }
    }
}
