using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Settings;

/// <summary>
/// A cards view configuration.
/// </summary>
public class CardsViewConfig : BaseHardwareClass
{
    private string viewName;
    public string ViewName
    {
        get { return viewName; }
        set { Set(ref viewName, value); }
    }

}
