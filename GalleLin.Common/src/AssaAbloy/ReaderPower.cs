/*
 * Reader power modes run from Undefined (0) to Scheduled (4), and the first three have
 * Descriptions that repeat their names.
 */
namespace GalleLin.Common.AssaAbloy {
    using System.ComponentModel;

    public enum ReaderPower {
        [Description("Undefined")]
        Undefined,

        [Description("SxPx_Batteries")]
        SxPx_Batteries,

        [Description("SxPx_Powered")]
        SxPx_Powered,
        None,
        Scheduled,
    }
}
