namespace GalleLin.ClientCommon.WebServiceModels.Reports
{
    /// <summary>
    /// Category of report types
    /// </summary>
    public class ReportCategory : BaseHardwareClass
    {
    }
}
