using System.Collections;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;

namespace GalleLin.ClientCommon;

/// <summary>
/// CustomSort of the lists: by Name, ignoring case and culture (a natural order for the operator).
/// </summary>
public class ByNameSorter : IComparer
{
    public int Compare(object x, object y)
    {
        return string.Compare((x as IBaseClass)?.Name, (y as IBaseClass)?.Name, StringComparison.CurrentCultureIgnoreCase);
    }
}
