/*
 * Holds what is needed to sign in to a Tableau server: its address, site name, login and password.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// A Tableau server account.
/// </summary>
public class TableauAccount
{
    public string ServerAddress { get; set; }
    public string SiteName { get; set; }
    public string Login { get; set; }
    public string Password { get; set; }
}
