using GalleLin.Common;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Filter of the cardholder reports
    /// </summary>
    public class ReportCardholdersFilter
    {
        /// <summary>
        /// Cardholder type
        /// </summary>
        public CardholderType CardhodlerType { get; set; }
        /// <summary>
        /// Cardholders; empty for all
        /// </summary>
        public int[] IDs { get; set; }
        /// <summary>
        /// Field groups to return
        /// </summary>
        public CardholderReportFieldsGroup FieldsGroup { get; set; }
    }
}
