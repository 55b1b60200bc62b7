/*
 * COM port choices for the device connection, with AutoDetect at 0 so each ComN member's numeric
 * value equals its port number (for example, Com3 is 3), while the Description gives the spaced
 * label such as "COM 3".
 */
namespace GalleLin.Common.BioEntry {
    using System.ComponentModel;

    public enum ComPort {
        [Description("Auto Detect")]
        AutoDetect,

        [Description("COM 1")]
        Com1,

        [Description("COM 2")]
        Com2,

        [Description("COM 3")]
        Com3,

        [Description("COM 4")]
        Com4,

        [Description("COM 5")]
        Com5,

        [Description("COM 6")]
        Com6,

        [Description("COM 7")]
        Com7,

        [Description("COM 8")]
        Com8,

        [Description("COM 9")]
        Com9,

        [Description("COM 10")]
        Com10,

        [Description("COM 11")]
        Com11,

        [Description("COM 12")]
        Com12,

        [Description("COM 13")]
        Com13,

        [Description("COM 14")]
        Com14,

        [Description("COM 15")]
        Com15
    }
}
