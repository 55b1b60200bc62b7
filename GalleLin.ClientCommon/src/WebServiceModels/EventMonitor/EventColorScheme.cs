/*
 * Names a set of EventColor entries; the list starts empty rather than null, so entries can be
 * added at once, and replacing it goes through Set.
 */
using GalleLin.Common;
using System.Collections.Generic;

namespace GalleLin.ClientCommon.WebServiceModels.EventMonitor;

/// <summary>
/// A named set of event colors.
/// </summary>
public class EventColorScheme : BaseClass
{
    private string description;
    public string Description
    {
        get { return description; }
        set { Set(ref description, value); }
    }

    private List<EventColor> eventColors = new();
    public List<EventColor> EventColors
    {
        get { return eventColors; }
        set { Set(ref eventColors, value); }
    }

}
