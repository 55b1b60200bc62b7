/*
 * Pairs an event type with its display color by copying the type's ID and name into this derived
 * object and keeping the color alongside them.
 */
using GalleLin.Common;
using static GalleLin.ClientCommon.EventNamesHelper;

namespace GalleLin.Ultra.ViewModels.Settings.EventColors
{
    public class EventGridColor : EventType
    {
        public EventColor Color { get; private set; }

        public EventGridColor(EventType eventType, EventColor color)
        {
            EventTypeID = eventType.EventTypeID;
            Name = eventType.Name;
            Color = color;
        }
    }
}
