using System.Collections.Generic;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.UI.OperatorCommands
{
    /// <summary>
    /// Orders hot command group items by name (HotCommandGroups keeps one).
    /// </summary>
    public class HotCommandItemComparer : IComparer<HotCommandGroupItem>
    {
        public int Compare(HotCommandGroupItem x, HotCommandGroupItem y)
        {
            return string.Compare(x?.Name, y?.Name, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
