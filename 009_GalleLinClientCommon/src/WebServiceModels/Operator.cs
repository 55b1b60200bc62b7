using GalleLin.Common;
using System.Collections.Generic;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// An operator: sign-in, level, tenants and settings. SessionID is set on the operator returned at sign-in.
/// </summary>
public class Operator : BaseHardwareClass
{
    private string password;
    public string Password
    {
        get { return password; }
        set { Set(ref password, value); }
    }

    private string confirmPwd;
    public string ConfirmPwd
    {
        get { return confirmPwd; }
        set { Set(ref confirmPwd, value); }
    }

    private string sessionID;
    public string SessionID
    {
        get { return sessionID; }
        set { Set(ref sessionID, value); }
    }

    private int operatorLevelID;
    public int OperatorLevelID
    {
        get { return operatorLevelID; }
        set { Set(ref operatorLevelID, value); }
    }

    private int eventColorSchemeID;
    public int EventColorSchemeID
    {
        get { return eventColorSchemeID; }
        set { Set(ref eventColorSchemeID, value); }
    }

    private int operatorFilterID;
    public int OperatorFilterID
    {
        get { return operatorFilterID; }
        set { Set(ref operatorFilterID, value); }
    }

    private bool isGlobalAdmin;
    public bool IsGlobalAdmin
    {
        get { return isGlobalAdmin; }
        set { Set(ref isGlobalAdmin, value); }
    }

    private bool isDomainAccount;
    public bool IsDomainAccount
    {
        get { return isDomainAccount; }
        set { Set(ref isDomainAccount, value); }
    }

    private bool disableAlways;
    public bool DisableAlways
    {
        get { return disableAlways; }
        set { Set(ref disableAlways, value); }
    }

    private bool enablePushNotifications;
    public bool EnablePushNotifications
    {
        get { return enablePushNotifications; }
        set { Set(ref enablePushNotifications, value); }
    }

    private bool tFA_Secret_Present;
    public bool TFA_Secret_Present
    {
        get { return tFA_Secret_Present; }
        set { Set(ref tFA_Secret_Present, value); }
    }

    private List<int> tenants = new();
    public List<int> Tenants
    {
        get { return tenants; }
        set { Set(ref tenants, value); }
    }

    /// <summary>
    /// Validates a property of the operator on the screen (property name to error text).
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public Func<Operator, string, string> ValidateOperator { get; set; }
}
