using GalleLin.ClientCommon;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Filter of the cardholders-by report
    /// </summary>
    public class ReportCardholderGroupedFilter
    {
        /// <summary>
        /// Field to group by
        /// </summary>
        public CardholderGroupBy groupBy { get; set; }
        /// <summary>
        /// Only rows with this value of the group field; 0 for rows without one
        /// </summary>
        public int? FilterBy { get; set; }
        /// <summary>
        /// Last names from
        /// </summary>
        public string textFrom { get; set; }
        /// <summary>
        /// Last names to
        /// </summary>
        public string textTo { get; set; }
        /// <summary>
        /// Field groups to return
        /// </summary>
        public CardholderReportFieldsGroup? FieldsGroup { get; set; }
    }
}
