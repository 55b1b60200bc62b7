using System.Collections;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;

namespace GalleLin.ClientCommon;

/// <summary>
/// CustomSort by NameWithParent (the name under its parent, e.g. "Site 1 - Door 2"), ignoring case.
/// </summary>
public class ByNameWithParentSorter : IComparer
{
    public int Compare(object x, object y)
    {
        return string.Compare((x as IBaseClass)?.NameWithParent, (y as IBaseClass)?.NameWithParent, StringComparison.CurrentCultureIgnoreCase);
    }
}
