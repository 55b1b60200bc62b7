using System.Collections;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;

namespace GalleLin.ClientCommon;

/// <summary>
/// CustomSort by Name with the ordinal string order.
/// </summary>
public class ByNameSorterStandard : IComparer
{
    public int Compare(object x, object y)
    {
        return string.CompareOrdinal((x as IBaseClass)?.Name, (y as IBaseClass)?.Name);
    }
}
