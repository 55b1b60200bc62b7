/*
 * Carries a report request: its ID, a global-report flag, and named string parameters in a
 * dictionary that is created empty and can't be replaced from outside.
 */
using System.Collections.Generic;

namespace GalleLin.ExTasks.Tableau.Common
{
    public class TableauRequest
    {
        public Dictionary<string, string> Parameters { get; private set; }

        public int ReportID { get; set; }
        public bool IsGlobalReport { get; set; }

        public TableauRequest()
        {
            Parameters = new Dictionary<string, string>();
        }
    }
}
