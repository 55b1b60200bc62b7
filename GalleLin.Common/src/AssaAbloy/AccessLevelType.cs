/*
 * Lists access level kinds with implicit values from Undefined (0) to ServerType (12), and only
 * three members carry a Description for display.
 */
namespace GalleLin.Common.AssaAbloy {
    using System.ComponentModel;

    public enum AccessLevelType {
        Undefined,
        
        Access,

        [Description("Access Override Deadbolt")]
        AccessOverrideDeadbolt,
        
        UAPM,

        [Description("Wake Up")]
        Wakeup,
        
        [Description("Limited Use")]
        LimitedUse,
        Clock,
        General,
        Lockout,
        Master,
        Mifare,
        None,
        ServerType,
    }
}
