/*
 * Declares a byte-backed gateway type, with Description text on every member, and an int enum of
 * configuration option keys.
 */
using System.ComponentModel;

namespace GalleLin.Common.MobileLockOne
{
    public enum GatewayType : byte
    {
        [Description("Unknown")]
        Unknown = 0,
        [Description("G1 - WiFi gateway")]
        G1,
        [Description("G2 - WiFi gateway")]
        G2,
        [Description("G3 - Wired gateway")]
        G3,
        [Description("G4 - 4G gateway")]
        G4
    }

    /// <summary>
    /// All values are implicit, running from Unknown at 0 to TokenTime at 20, so inserting or
    /// reordering members changes the number of every later key.
    /// </summary>
    public enum ConfigurationOption
    {
        Unknown,
        ClientID,
        ClientSecret,
        Username,
        Password,
        UID,
        AccessToken,
        AccessTokenUpdateTime,
        RefreshToken,
        AccessTokenExpirationTime,
        TenantID,
        TenantForEachDoor,
        UsernamePrefix,
        CardFormatID,
        MLOClientID,
        MLOClientSecret,
        MLOPassword,
        MLOUserName,
        Token,
        TokenExpirationTime,
        TokenTime,
    }
}
