using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// An event type an operator's event filter lets through.
/// </summary>
public class OperatorEventFilterItem
{
    public EventStateIDs EventCategoryID { get; set; }
    public short EventTypeID { get; set; }
}
