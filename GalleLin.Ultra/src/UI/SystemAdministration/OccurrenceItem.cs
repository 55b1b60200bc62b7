using GalleLin.Common;

namespace GalleLin.Ultra.UI.SystemAdministration;

/// <summary>
/// One holiday occurrence of the holidays screen's list: the value and its shown text.
/// </summary>
public class OccurrenceItem
{
    public HolidayOccurrence Value { get; set; }
    public string Text { get; set; }
}
