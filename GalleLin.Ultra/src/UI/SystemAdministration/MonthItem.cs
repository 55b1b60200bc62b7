using GalleLin.Common;

namespace GalleLin.Ultra.UI.SystemAdministration;

/// <summary>
/// One month of the holidays screen's list: the value and its shown text.
/// </summary>
public class MonthItem
{
    public Month Value { get; set; }
    public string Text { get; set; }
}
