using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// The site settings read at sign-in and edited on the customer settings screen.
/// </summary>
public class CustomerSettings : BaseHardwareClass
{
    private DateTime defaultCardExpirationDate;
    public DateTime DefaultCardExpirationDate
    {
        get { return defaultCardExpirationDate; }
        set { Set(ref defaultCardExpirationDate, value); }
    }

    private bool defaultCardExpirationIsPeriod;
    public bool DefaultCardExpirationIsPeriod
    {
        get { return defaultCardExpirationIsPeriod; }
        set { Set(ref defaultCardExpirationIsPeriod, value); }
    }

    private short defaultCardExpirationPeriod;
    public short DefaultCardExpirationPeriod
    {
        get { return defaultCardExpirationPeriod; }
        set { Set(ref defaultCardExpirationPeriod, value); }
    }

    private DriverLicenseSettings driverLicenseSettings = new();
    public DriverLicenseSettings DriverLicenseSettings
    {
        get { return driverLicenseSettings; }
        set { Set(ref driverLicenseSettings, value); }
    }

    private string fENRIVEXTicket;
    public string FENRIVEXTicket
    {
        get { return fENRIVEXTicket; }
        set { Set(ref fENRIVEXTicket, value); }
    }

    private bool isEmployeeIDIsRequiredFiled;
    public bool IsEmployeeIDIsRequiredFiled
    {
        get { return isEmployeeIDIsRequiredFiled; }
        set { Set(ref isEmployeeIDIsRequiredFiled, value); }
    }

    private bool isExternalAlarmWindowAllowed;
    public bool IsExternalAlarmWindowAllowed
    {
        get { return isExternalAlarmWindowAllowed; }
        set { Set(ref isExternalAlarmWindowAllowed, value); }
    }

    private string operatorDomainName;
    public string OperatorDomainName
    {
        get { return operatorDomainName; }
        set { Set(ref operatorDomainName, value); }
    }

    private OperatorPasswordPolicy passwordPolicy;
    public OperatorPasswordPolicy PasswordPolicy
    {
        get { return passwordPolicy; }
        set { Set(ref passwordPolicy, value); }
    }

    private bool tFARequiredForAllOperators;
    public bool TFARequiredForAllOperators
    {
        get { return tFARequiredForAllOperators; }
        set { Set(ref tFARequiredForAllOperators, value); }
    }

    private bool visitorManagementEnableGenerateID;
    public bool VisitorManagementEnableGenerateID
    {
        get { return visitorManagementEnableGenerateID; }
        set { Set(ref visitorManagementEnableGenerateID, value); }
    }

    private string sso_UltraPublicUrl;
    public string Sso_UltraPublicUrl
    {
        get { return sso_UltraPublicUrl; }
        set { Set(ref sso_UltraPublicUrl, value); }
    }

    private string sso_ReplyDesktopUrl;
    public string Sso_ReplyDesktopUrl
    {
        get { return sso_ReplyDesktopUrl; }
        set { Set(ref sso_ReplyDesktopUrl, value); }
    }

    private string sso_ReplyWebUrl;
    public string Sso_ReplyWebUrl
    {
        get { return sso_ReplyWebUrl; }
        set { Set(ref sso_ReplyWebUrl, value); }
    }

    /// <summary>
    /// The single sign-on reply addresses of this company under the public address (or the given base).
    /// </summary>
    public void GenerateReplyUrls(string companyName, string baseUrl)
    {
        string root = (string.IsNullOrEmpty(Sso_UltraPublicUrl) ? baseUrl : Sso_UltraPublicUrl)?.TrimEnd('/') ?? string.Empty;
        string company = Uri.EscapeDataString(companyName ?? string.Empty);
        Sso_ReplyDesktopUrl = $"{root}/sso/desktop/{company}";
        Sso_ReplyWebUrl = $"{root}/sso/web/{company}";
    }
}
