/*
 * Describes a chart tab that shows a web page: the page address, the tab title and a password,
 * along with a count of activated controllers and flags for the module's connection and a simple
 * interface; each setter goes through the base class's Set.
 */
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


    /// <summary>
    /// Zero until set, like the two flags that follow, which start false.
    /// </summary>
    private int activatedControllerCount;
    public int ActivatedControllerCount
    {
        get { return activatedControllerCount; }
        set { Set(ref activatedControllerCount, value); }
    }

    private bool isModuleConnected;
    public bool IsModuleConnected
    {
        get { return isModuleConnected; }
        set { Set(ref isModuleConnected, value); }
    }

    private bool isSimpleInterface;
    public bool IsSimpleInterface
    {
        get { return isSimpleInterface; }
        set { Set(ref isSimpleInterface, value); }
    }

    private string password;
    public string Password
    {
        get { return password; }
        set { Set(ref password, value); }
    }
}
