namespace GalleLin.ClientCommon.WebServiceModels.Reports
{
    /// <summary>
    /// Report type; ID and Name identify the report
    /// </summary>
    public class ReportType : BaseHardwareClass
    {
        public int ReportCategory { get; set; }
    }
}
