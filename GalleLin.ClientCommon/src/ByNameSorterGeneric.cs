/*
 * Compares models by Name with a culture-sensitive, case-sensitive comparison. A null model or a
 * null name sorts before any text.
 */
using System.Collections.Generic;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.ClientCommon
{
    /// <summary>
    /// Orders client models by Name.
    /// </summary>
    public class ByNameSorterGeneric : IComparer<BaseClass>
    {
        public int Compare(BaseClass x, BaseClass y)
        {
            return string.Compare(x?.Name, y?.Name);
        }
    }
}
