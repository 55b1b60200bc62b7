using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Settings;

/// <summary>
/// The report settings: the logo printed on the reports (Base64).
/// </summary>
public class ReportSettings : BaseClass
{
    private string reportLogoImage;
    public string ReportLogoImage
    {
        get { return reportLogoImage; }
        set { Set(ref reportLogoImage, value); }
    }

}
