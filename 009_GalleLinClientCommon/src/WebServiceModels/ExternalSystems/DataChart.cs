using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// A web page shown as a chart tab.
/// </summary>
public class DataChart : BaseHardwareClass
{
    private string url;
    public string Url
    {
        get { return url; }
        set { Set(ref url, value); }
    }

    private string tabTitle;
    public string TabTitle
    {
        get { return tabTitle; }
        set { Set(ref tabTitle, value); }
    }

}
