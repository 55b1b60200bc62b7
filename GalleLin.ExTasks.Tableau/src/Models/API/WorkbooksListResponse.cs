/*
 * The JSON shape of a workbooks list reply: paging data, plus a wrapper object whose workbook
 * array carries the entries.
 */
namespace GalleLin.ExTasks.Tableau.Models.API
{
    /// <summary>
    /// One page of the site's workbooks (fields id, name, contentUrl).
    /// </summary>
    public class WorkbooksListResponse
    {
        public Pagination pagination { get; set; } = default!;
        public Workbooks workbooks { get; set; } = default!;
        public class Workbooks
        {
            public Workbook[] workbook { get; set; } = default!;
        }
        public class Workbook
        {
            public string id { get; set; } = string.Empty;
            public string name { get; set; } = string.Empty;
            /// <summary>
            /// Starts as empty rather than null and stays empty unless the reply sets it.
            /// </summary>
            public string contentUrl { get; set; } = string.Empty;
        }
    }
}
