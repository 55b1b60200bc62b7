/*
 * Holds the Tableau server, site, sign-in and project names as bindable properties, each setter
 * passing its backing field by reference and the new value to the inherited Set.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// The Tableau server and project the reports use.
/// </summary>
public class TableauSettings : BaseHardwareClass
{
    private string serverAddress;
    public string ServerAddress
    {
        get { return serverAddress; }
        set { Set(ref serverAddress, value); }
    }

    private string siteName;
    public string SiteName
    {
        get { return siteName; }
        set { Set(ref siteName, value); }
    }

    private string login;
    public string Login
    {
        get { return login; }
        set { Set(ref login, value); }
    }

    private string password;
    public string Password
    {
        get { return password; }
        set { Set(ref password, value); }
    }

    /// <summary>
    /// No value is checked here, so any of these strings may be null or empty when read.
    /// </summary>
    private string projectName;
    public string ProjectName
    {
        get { return projectName; }
        set { Set(ref projectName, value); }
    }

}
