using GalleLin.Common;
using System.Collections.Generic;

namespace GalleLin.ClientCommon.WebServiceModels.Settings;

/// <summary>
/// The events raised for cards about to expire.
/// </summary>
public class EventsForCardsExpirationSettings : BaseHardwareClass
{
    private List<AlarmEventKey> assignedEvents = new();
    public List<AlarmEventKey> AssignedEvents
    {
        get { return assignedEvents; }
        set { Set(ref assignedEvents, value); }
    }

}
