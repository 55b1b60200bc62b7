/*
 * Base contract for workbook filter views: return filter key-value pairs, cancel, and validate
 * input.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace GalleLin.ExTasks.Tableau.Common.UI
{
    public abstract class FilterControl : UserControl
    {
        public abstract Dictionary<string, string> GetModelFilter();

        public abstract void Cancel();

        public abstract bool Validate();
    }
}
