using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Settings;

/// <summary>
/// The mail server.
/// </summary>
public class SmtpSettings : BaseHardwareClass
{
    private bool smtpRequiredAuthentication;
    public bool SmtpRequiredAuthentication
    {
        get { return smtpRequiredAuthentication; }
        set { Set(ref smtpRequiredAuthentication, value); }
    }

}
