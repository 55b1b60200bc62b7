namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Cardholder row grouped by one field
    /// </summary>
    public class ReportCardholderGrouped : ReportCardholder
    {
        public string CardholderGroup { get; set; }
        public byte[] Photo { get; set; }
        /// <summary>
        /// First letter of the last name
        /// </summary>
        public string Letter { get; set; }
        /// <summary>
        /// Value the row is grouped by
        /// </summary>
        public string Group { get; set; }
    }
}
