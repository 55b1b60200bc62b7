using GalleLin.Common;
using DayOfWeek = GalleLin.Common.DayOfWeek;

namespace GalleLin.Ultra.UI.SystemAdministration;

/// <summary>
/// One day of the week of the holidays screen's list: the value and its shown text.
/// </summary>
public class DayOfWeekItem
{
    public DayOfWeek Value { get; set; }
    public string Text { get; set; }
}
