using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Settings;

/// <summary>
/// An event type, by category and ID.
/// </summary>
public class AlarmEventKey
{
    public EventStateIDs EventCategoryID { get; set; }
    public short EventTypeID { get; set; }
}
