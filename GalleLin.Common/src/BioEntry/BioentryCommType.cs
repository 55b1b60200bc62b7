/*
 * Device communication channels numbered Unknown (0) to USB_UF (9); Unknown, UDP, Serial485 and
 * USB_UF carry no Description text.
 */
namespace GalleLin.Common.BioEntry {
    using System.ComponentModel;

    public enum BioentryCommType {
        Unknown,

        UDP,

        [Description("LAN")]
        LAN,

        [Description("WAN")]
        WAN,

        [Description("USB")]
        USB,

        [Description("Serial")]
        Serial,

        Serial485,

        [Description("Slave")]
        Slave,

        USB_UF
    }
}
