/*
 * Describes one Mercury input by model, channel, SIO and number, with its output links held twice:
 * once in a plain list and once in an observable collection that starts empty.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury
{
    /// <summary>
    /// Mercury input
    /// </summary>
    public class MercuryInput : BaseHardwareOnControllerClass
    {
        public object BaseCommand { get; set; }
        public object Command { get; set; }
        public bool IsChecked { get; set; }
        public GalleLin.Common.Mercury.MRModel MRModelID { get; set; }
        public byte Channel { get; set; }
        public byte Sio { get; set; }
        public byte Number { get; set; }
        public System.Collections.Generic.List<MercuryInputOutputLink> MercuryInputOutputLinks { get; set; }
        /// <summary>
        /// Not filled from MercuryInputOutputLinks here; the two collections are set separately.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MercuryInputOutputLink> Links { get; set; } = new();
    }
}
