/*
 * Holds one pair of grid colors for a single event, found by its category and event type ID;
 * EventColorScheme groups these into named sets.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// The colors of an event type in the event grid.
/// </summary>
public class EventColor : BaseClass
{
    private EventStateIDs eventCategoryID;
    public EventStateIDs EventCategoryID
    {
        get { return eventCategoryID; }
        set { Set(ref eventCategoryID, value); }
    }

    /// <summary>
    /// Same type as EventMessage.EventID; together with EventCategoryID it names one event.
    /// </summary>
    private short eventTypeID;
    public short EventTypeID
    {
        get { return eventTypeID; }
        set { Set(ref eventTypeID, value); }
    }

    private int backgroundColor;
    public int BackgroundColor
    {
        get { return backgroundColor; }
        set { Set(ref backgroundColor, value); }
    }

    private int foregroundColor;
    public int ForegroundColor
    {
        get { return foregroundColor; }
        set { Set(ref foregroundColor, value); }
    }

}
