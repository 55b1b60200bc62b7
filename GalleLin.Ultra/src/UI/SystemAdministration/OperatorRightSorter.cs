/*
 * Orders UserRight objects by Name with string.Compare; if either argument is not a UserRight, the
 * pair compares as equal.
 */
using System.Collections;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.UI.SystemAdministration;

public class OperatorRightSorter : IComparer
{
    public int Compare(object x, object y)
    {
        UserRight a = x as UserRight;
        UserRight b = y as UserRight;
        if (a == null || b == null)
            return 0;

        return string.Compare(a.Name, b.Name);
    }
}
