/*
 * Holds the connection settings of one 2N intercom: its address, whether HTTPS is used, and the
 * login and password.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// A 2N intercom.
/// </summary>
public class Intercom2N : BaseHardwareClass
{
    private string address;
    public string Address
    {
        get { return address; }
        set { Set(ref address, value); }
    }

    /// <summary>
    /// IntercomVerifyCredential has the same Address, Login and Password but no protocol flag.
    /// </summary>
    private bool httpsProtocol;
    public bool HttpsProtocol
    {
        get { return httpsProtocol; }
        set { Set(ref httpsProtocol, value); }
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

}
