/*
 * Holds the mail server settings and validates them through IDataErrorInfo. The indexer reports an
 * error only for Login, and only when authentication is required and the login is null or empty.
 * Every other column, and the object as a whole through Error, reports no error.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Settings;

/// <summary>
/// The mail server.
/// </summary>
public class SmtpSettings : BaseHardwareClass, System.ComponentModel.IDataErrorInfo
{
    private bool smtpRequiredAuthentication;
    public bool SmtpRequiredAuthentication
    {
        get { return smtpRequiredAuthentication; }
        set { Set(ref smtpRequiredAuthentication, value); }
    }

    private string smtpServer;
    public string SmtpServer
    {
        get { return smtpServer; }
        set { Set(ref smtpServer, value); }
    }

    private int smtpPort;
    public int SmtpPort
    {
        get { return smtpPort; }
        set { Set(ref smtpPort, value); }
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

    private string smtpEmail;
    public string SmtpEmail
    {
        get { return smtpEmail; }
        set { Set(ref smtpEmail, value); }
    }

    private bool smtpUseSsl;
    public bool SmtpUseSsl
    {
        get { return smtpUseSsl; }
        set { Set(ref smtpUseSsl, value); }
    }

    /// <summary>
    /// With authentication required, the login must be given.
    /// </summary>
    public string this[string columnName]
    {
        get
        {
            // With SmtpRequiredAuthentication true and Login empty, the message is returned. With
            // authentication off, the same empty login passes.
            if (columnName == nameof(Login) && SmtpRequiredAuthentication && string.IsNullOrEmpty(Login))
            {
                return "The login is required";
            }
            return null;
        }
    }

    public string Error => null;

}
