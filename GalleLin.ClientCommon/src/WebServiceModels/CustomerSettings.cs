/*
 * Carries the customer-wide settings as one object that the client loads and edits. Each setting
 * declared here is a field behind a property that calls Set, so each change raises PropertyChanged
 * under the property name and, between BeginEdit and EndEdit or CancelEdit, sets HasChanges.
 * GenerateReplyUrls builds the two single sign-on reply addresses from Sso_UltraPublicUrl or a
 * given base and writes them through those same setters. LdapPortMaxValue is computed and carries
 * JsonIgnore for both serializers, so it is never sent.
 */
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// The site settings read at sign-in and edited on the customer settings screen.
/// </summary>
public class CustomerSettings : BaseHardwareClass
{
    /// <summary>
    /// The expiry date, the IsPeriod flag and the period are three independent fields; this class
    /// does not choose between date and period or keep them consistent.
    /// </summary>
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

    /// <summary>
    /// Starts as a new DriverLicenseSettings, so a fresh object never holds null here; Set notifies
    /// only when the whole object is replaced, not when its members change.
    /// </summary>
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

    /// <summary>
    /// Unlike DriverLicenseSettings, PasswordPolicy has no initial value and stays null until
    /// assigned.
    /// </summary>
    private OperatorPasswordPolicy passwordPolicy;
    public OperatorPasswordPolicy PasswordPolicy
    {
        get { return passwordPolicy; }
        set { Set(ref passwordPolicy, value); }
    }

    /// <summary>
    /// TFARequiredForAllOperators and OperatorTFARequiredType are stored apart, and nothing here
    /// makes one depend on the other.
    /// </summary>
    private bool tFARequiredForAllOperators;
    public bool TFARequiredForAllOperators
    {
        get { return tFARequiredForAllOperators; }
        set { Set(ref tFARequiredForAllOperators, value); }
    }

    private TFARequiredType operatorTFARequiredType;
    public TFARequiredType OperatorTFARequiredType
    {
        get { return operatorTFARequiredType; }
        set { Set(ref operatorTFARequiredType, value); }
    }

    private bool visitorManagementEnableGenerateID;
    public bool VisitorManagementEnableGenerateID
    {
        get { return visitorManagementEnableGenerateID; }
        set { Set(ref visitorManagementEnableGenerateID, value); }
    }

    /// <summary>
    /// GenerateReplyUrls prefers this public address over the base it is given whenever this is
    /// neither null nor empty.
    /// </summary>
    private string sso_UltraPublicUrl;
    public string Sso_UltraPublicUrl
    {
        get { return sso_UltraPublicUrl; }
        set { Set(ref sso_UltraPublicUrl, value); }
    }

    /// <summary>
    /// GenerateReplyUrls overwrites both reply addresses, so values set here by hand last only
    /// until its next call.
    /// </summary>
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

    private bool hideSupportExpiredMessageFor15Days;
    public bool HideSupportExpiredMessageFor15Days
    {
        get { return hideSupportExpiredMessageFor15Days; }
        set { Set(ref hideSupportExpiredMessageFor15Days, value); }
    }

    private bool deviceMapHideEmptyTenants;
    public bool DeviceMapHideEmptyTenants
    {
        get { return deviceMapHideEmptyTenants; }
        set { Set(ref deviceMapHideEmptyTenants, value); }
    }

    private int historicalLogAutoDelete;
    public int HistoricalLogAutoDelete
    {
        get { return historicalLogAutoDelete; }
        set { Set(ref historicalLogAutoDelete, value); }
    }

    private int databaseBackupAutoDelete;
    public int DatabaseBackupAutoDelete
    {
        get { return databaseBackupAutoDelete; }
        set { Set(ref databaseBackupAutoDelete, value); }
    }

    private int sessionTimeOut;
    public int SessionTimeOut
    {
        get { return sessionTimeOut; }
        set { Set(ref sessionTimeOut, value); }
    }

    private int globalEventsQuantity;
    public int GlobalEventsQuantity
    {
        get { return globalEventsQuantity; }
        set { Set(ref globalEventsQuantity, value); }
    }

    private bool cardholderUniqueEmployeeId;
    public bool CardholderUniqueEmployeeId
    {
        get { return cardholderUniqueEmployeeId; }
        set { Set(ref cardholderUniqueEmployeeId, value); }
    }

    private int cardholderCardsAging;
    public int CardholderCardsAging
    {
        get { return cardholderCardsAging; }
        set { Set(ref cardholderCardsAging, value); }
    }

    private VisitorTenantLimit visitorTenantLimit;
    public VisitorTenantLimit VisitorTenantLimit
    {
        get { return visitorTenantLimit; }
        set { Set(ref visitorTenantLimit, value); }
    }

    private int visitorTenantLimitValue;
    public int VisitorTenantLimitValue
    {
        get { return visitorTenantLimitValue; }
        set { Set(ref visitorTenantLimitValue, value); }
    }

    /// <summary>
    /// Both Min/Max pairs are stored as given, and this class does not compare them.
    /// </summary>
    private long visitorManagementEmployeeIdMin;
    public long VisitorManagementEmployeeIdMin
    {
        get { return visitorManagementEmployeeIdMin; }
        set { Set(ref visitorManagementEmployeeIdMin, value); }
    }

    private long visitorManagementEmployeeIdMax;
    public long VisitorManagementEmployeeIdMax
    {
        get { return visitorManagementEmployeeIdMax; }
        set { Set(ref visitorManagementEmployeeIdMax, value); }
    }

    private long visitorManagementCardMin;
    public long VisitorManagementCardMin
    {
        get { return visitorManagementCardMin; }
        set { Set(ref visitorManagementCardMin, value); }
    }

    private long visitorManagementCardMax;
    public long VisitorManagementCardMax
    {
        get { return visitorManagementCardMax; }
        set { Set(ref visitorManagementCardMax, value); }
    }

    private string ldapServer;
    public string LdapServer
    {
        get { return ldapServer; }
        set { Set(ref ldapServer, value); }
    }

    /// <summary>
    /// LdapPortMaxValue gives 65535, the top of the 16-bit TCP port range, as the screen's limit;
    /// the setter itself accepts any int.
    /// </summary>
    private int ldapPort;
    public int LdapPort
    {
        get { return ldapPort; }
        set { Set(ref ldapPort, value); }
    }

    private string sso_LoginEndPoint;
    public string Sso_LoginEndPoint
    {
        get { return sso_LoginEndPoint; }
        set { Set(ref sso_LoginEndPoint, value); }
    }

    private string sso_ApplicationID;
    public string Sso_ApplicationID
    {
        get { return sso_ApplicationID; }
        set { Set(ref sso_ApplicationID, value); }
    }

    private string sso_Certificate;
    public string Sso_Certificate
    {
        get { return sso_Certificate; }
        set { Set(ref sso_Certificate, value); }
    }

    /// <summary>
    /// The highest LDAP port the screen accepts.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public int LdapPortMaxValue => 65535;

    /// <summary>
    /// The single sign-on reply addresses of this company under the public address (or the given base).
    /// </summary>
    public void GenerateReplyUrls(string companyName, string baseUrl)
    {
        // If Sso_UltraPublicUrl is null or empty the base is used instead. Trailing slashes are
        // trimmed, and a null base leaves root empty. Example: with no public address and base
        // "host/", root becomes "host".
        string root = (string.IsNullOrEmpty(Sso_UltraPublicUrl) ? baseUrl : Sso_UltraPublicUrl)?.TrimEnd('/') ?? string.Empty;
        // Escaping keeps spaces and slashes in the name from breaking the path, so "A B/C" becomes
        // "A%20B%2FC"; a null name gives an empty last segment.
        string company = Uri.EscapeDataString(companyName ?? string.Empty);
        // For the example this gives "host/sso/desktop/A%20B%2FC" and "host/sso/web/A%20B%2FC".
        // Both go through Set, so during an edit they mark HasChanges.
        Sso_ReplyDesktopUrl = $"{root}/sso/desktop/{company}";
        Sso_ReplyWebUrl = $"{root}/sso/web/{company}";
    }
}
