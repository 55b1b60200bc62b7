namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Report an operator level may run, with the report's category.
    /// </summary>
    public class OperatorLevelReportAllowed
    {
        public int OperatorLevelID { get; set; }
        public int ReportID { get; set; }
        public int CategoryID { get; set; }
    }
}
