/*
 * Gateway models stored as a byte. Unknown = 0 is default(GatewayType), and each Description holds
 * display text.
 */
using System.ComponentModel;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Gateways
{
    public enum GatewayType : byte
    {
        [Description("Unknown")] Unknown = 0,
        [Description("G1 - WiFi gateway")] G1 = 1,
        [Description("G2 - WiFi gateway")] G2 = 2,
        [Description("G3 - Wired gateway")] G3 = 3,
        [Description("G4 - 4G gateway")] G4 = 4
    }
}
