/*
 * Describes one Mercury output by model, channel, SIO and number, with command slots typed as
 * object and a checked flag; it holds auto-properties only, with no logic.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury
{
    /// <summary>
    /// Mercury output
    /// </summary>
    public class MercuryOutput : BaseHardwareOnControllerClass
    {
        public object BaseCommand { get; set; }
        public object Command { get; set; }
        public bool IsChecked { get; set; }
        public GalleLin.Common.Mercury.MRModel MRModelID { get; set; }
        public byte Channel { get; set; }
        public byte Sio { get; set; }
        public byte Number { get; set; }
    }
}
