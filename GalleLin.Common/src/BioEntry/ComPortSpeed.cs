/*
 * Serial speed choices with AutoDetect at 0; the Descriptions hold the speed as digits, while the
 * member values simply run 0 to 5.
 */
namespace GalleLin.Common.BioEntry {
    using System.ComponentModel;

    public enum ComPortSpeed {
        [Description("Auto Detect")]
        AutoDetect,

        [Description("9600")]
        Speed9600,

        [Description("19200")]
        Speed19200,

        [Description("38400")]
        Speed38400,

        [Description("57600")]
        Speed57600,

        [Description("155200")]
        Speed155200
    }
}
