/*
 * Requests historical log records in a time range, filtered by record type, free text and selected
 * categories, plus a web base path.
 */
using GalleLin.Common;

namespace GalleLin.ServerCommon.Models
{
    public class GetHistoricalLogRequest
    {
        public int CompanyID { get; set; }
        public int OperatorID { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public ViewHistoricalLogRecordsType ViewRecordType { get; set; }
        public string TextFilter { get; set; }
        public List<FilterCategory> SelectedCategories { get; set; }
        public string WebBasePath { get; set; }
    }
}
