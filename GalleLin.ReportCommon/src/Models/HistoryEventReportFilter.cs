/*
 * History event filter that adds a single category, a records type, text, tenant and controller to
 * the base filter.
 */
namespace GalleLin.ReportCommon.Models
{
    public class HistoryEventReportFilter : HistoryBaseReportFilter
    {
        public GalleLin.Common.FilterCategory FilterCategory { get; set; }
        public GalleLin.Common.ViewHistoricalLogRecordsType RecordsType { get; set; }
        public string TextFilter { get; set; }
        public int? TenantID { get; set; }
        public int? ControllerID { get; set; }

        /// <summary>
        /// Copies the date range, inclusiveness, categories, tenant, controller and timezone.
        /// FilterCategory, RecordsType and TextFilter are not carried over, and the
        /// FilterCategories array is shared rather than cloned.
        /// </summary>
        public HistoryReportFilter ToHistoryReportFilter()
        {
            return new HistoryReportFilter
            {
                DateTimeRangeFrom = DateTimeRangeFrom,
                DateTimeRangeTo = DateTimeRangeTo,
                DateTimeRangeIsInclusive = DateTimeRangeIsInclusive,
                FilterCategories = FilterCategories,
                TenantID = TenantID,
                ControllerID = ControllerID,
                TimezoneOffset = TimezoneOffset
            };
        }
    }
}
