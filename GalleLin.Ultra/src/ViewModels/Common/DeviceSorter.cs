using System.Collections;

namespace GalleLin.Ultra.ViewModels.Common;

/// <summary>
/// CustomSort of the device lists of the operator command control: by the device's name.
/// </summary>
public class DeviceSorter : IComparer
{
    public int Compare(object x, object y)
    {
        return string.Compare((x as BaseHardwareClassOperatorCommand)?.BaseHardwareClass?.Name,
            (y as BaseHardwareClassOperatorCommand)?.BaseHardwareClass?.Name, StringComparison.CurrentCultureIgnoreCase);
    }
}
