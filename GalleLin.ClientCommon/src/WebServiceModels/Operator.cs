/*
 * Models an operator for the operators screen and sign-in, and answers that screen's per-field
 * validation through IDataErrorInfo. The indexer first asks the screen-supplied ValidateOperator
 * callback and, failing that, compares the password with its confirmation unless the account is a
 * domain account. Login has no storage of its own and reads and writes the inherited Name. Every
 * other property keeps a private backing field and hands it, with the new value, to the inherited
 * Set. Login, Error and ValidateOperator are kept out of Newtonsoft JSON, and Login and Error also
 * out of System.Text.Json.
 */
using GalleLin.Common;
using System.Collections.Generic;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// An operator: sign-in, level, tenants and settings. SessionID is set on the operator returned at sign-in.
/// </summary>
public class Operator : BaseHardwareClass, System.ComponentModel.IDataErrorInfo
{
    /// <summary>
    /// The operators screen's checks: its ValidateOperator callback while it shows this operator,
    /// then the password and its confirmation must match (a domain account has no password here).
    /// </summary>
    public string this[string columnName]
    {
        get
        {
            // The callback goes first, and any non-empty text it returns wins. With no callback
            // set, the null-conditional call yields null, so only the password check runs.
            var error = ValidateOperator?.Invoke(this, columnName);
            if (!string.IsNullOrEmpty(error))
                return error;
            // Only the Password and ConfirmPwd columns report a mismatch, so both boxes show it.
            // Null counts as empty: a null Password with an empty ConfirmPwd passes, while "abc"
            // against "abd" fails.
            if ((columnName == nameof(Password) || columnName == nameof(ConfirmPwd))
                && !IsDomainAccount && (Password ?? string.Empty) != (ConfirmPwd ?? string.Empty))
            {
                return "The password and its confirmation differ";
            }
            // Null, not an empty string, means the column has no error.
            return null;
        }
    }

    /// <summary>
    /// Error is null for every operator, so only per-column errors from the indexer are shown.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public string Error => null;

    /// <summary>
    /// The login name, which is the operator's Name (the operators screen binds it as Login).
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public string Login
    {
        // Reading or writing Login goes straight to Name, so a change to one shows through the
        // other. Being ignored by both serializers, the value travels only as Name.
        get { return Name; }
        set { Name = value; }
    }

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

    /// <summary>
    /// Besides marking the account, this flag switches off the password and confirmation comparison
    /// in the indexer.
    /// </summary>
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

    // The operator signs in with a second factor (the Operators screen sets it; DataProvider.Models' TFA_Enabled).
    private bool useTFA;
    public bool UseTFA
    {
        get { return useTFA; }
        set { Set(ref useTFA, value); }
    }

    /// <summary>
    /// Tenants starts as an empty list, so items can be added to a new operator at once.
    /// </summary>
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

    private string cHUID;
    public string CHUID
    {
        get { return cHUID; }
        set { Set(ref cHUID, value); }
    }

    private int eventFilterId;
    public int EventFilterId
    {
        get { return eventFilterId; }
        set { Set(ref eventFilterId, value); }
    }

    /// <summary>
    /// Filters and Groups have no initializer and stay null until set, so callers must check them
    /// before use.
    /// </summary>
    private System.Collections.Generic.List<int> filters;
    public System.Collections.Generic.List<int> Filters
    {
        get { return filters; }
        set { Set(ref filters, value); }
    }

    private System.Collections.Generic.List<int> groups;
    public System.Collections.Generic.List<int> Groups
    {
        get { return groups; }
        set { Set(ref groups, value); }
    }

    private bool isActive;
    public bool IsActive
    {
        get { return isActive; }
        set { Set(ref isActive, value); }
    }

    private bool isAssignedToImage;
    public bool IsAssignedToImage
    {
        get { return isAssignedToImage; }
        set { Set(ref isAssignedToImage, value); }
    }

    private bool isSecondTfa;
    public bool IsSecondTfa
    {
        get { return isSecondTfa; }
        set { Set(ref isSecondTfa, value); }
    }

    private object maxThreatLevel;
    public object MaxThreatLevel
    {
        get { return maxThreatLevel; }
        set { Set(ref maxThreatLevel, value); }
    }

    private int maxThreatLevelId;
    public int MaxThreatLevelId
    {
        get { return maxThreatLevelId; }
        set { Set(ref maxThreatLevelId, value); }
    }

    private GalleLin.Common.ObjectType objectTypeID;
    public GalleLin.Common.ObjectType ObjectTypeID
    {
        get { return objectTypeID; }
        set { Set(ref objectTypeID, value); }
    }

    private int operatorID;
    public int OperatorID
    {
        get { return operatorID; }
        set { Set(ref operatorID, value); }
    }

    private object parameters;
    public object Parameters
    {
        get { return parameters; }
        set { Set(ref parameters, value); }
    }

    private string primaryEmail;
    public string PrimaryEmail
    {
        get { return primaryEmail; }
        set { Set(ref primaryEmail, value); }
    }

    private string secondaryEmail;
    public string SecondaryEmail
    {
        get { return secondaryEmail; }
        set { Set(ref secondaryEmail, value); }
    }

    private byte[] thumbnail;
    public byte[] Thumbnail
    {
        get { return thumbnail; }
        set { Set(ref thumbnail, value); }
    }

    /// <summary>
    /// UserName has its own field and is separate from Login and Name, so setting one leaves the
    /// others unchanged.
    /// </summary>
    private string userName;
    public string UserName
    {
        get { return userName; }
        set { Set(ref userName, value); }
    }
}
