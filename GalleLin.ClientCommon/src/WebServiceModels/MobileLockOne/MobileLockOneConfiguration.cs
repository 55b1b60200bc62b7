using GalleLin.Common;
using GalleLin.Common.MobileLockOne;

namespace GalleLin.ClientCommon.WebServiceModels.MobileLockOne;

/// <summary>
/// The MobileLockOne cloud connection.
/// </summary>
public class MobileLockOneConfiguration : BaseHardwareClass
{
    private string clientID;
    public string ClientID
    {
        get { return clientID; }
        set { Set(ref clientID, value); }
    }

    private string clientSecret;
    public string ClientSecret
    {
        get { return clientSecret; }
        set { Set(ref clientSecret, value); }
    }

    private string username;
    public string Username
    {
        get { return username; }
        set { Set(ref username, value); }
    }

    /// <summary>
    /// The password as the lock cloud takes it: the MD5 of the typed password (MD5Helper).
    /// </summary>
    private string password;
    public string Password
    {
        get { return password; }
        set { Set(ref password, value); }
    }

    private int cardFormatID;
    public int CardFormatID
    {
        get { return cardFormatID; }
        set { Set(ref cardFormatID, value); }
    }

    /// <summary>
    /// A typed password is replaced by its MD5 before it is saved; a stored one (already the
    /// 32 hex digits of a hash) is left as it is.
    /// </summary>
    public void HashPasswordIfNeeded()
    {
        if (!string.IsNullOrEmpty(Password) && !System.Text.RegularExpressions.Regex.IsMatch(Password, "^[0-9a-f]{32}$"))
            Password = MD5Helper.GetHash(Password);
    }
}
