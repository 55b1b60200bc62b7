/*
 * Describes one Mercury reader by number, SIO, channel and model, with its reader technology ID,
 * its offline mode and a list of channel IDs that stays null unless assigned.
 */
using GalleLin.Common;
using GalleLin.Common.Mercury;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury
{
    /// <summary>
    /// Mercury reader
    /// </summary>
    public class MercuryReader : BaseHardwareOnControllerClass
    {
        public byte Number { get; set; }
        public byte Sio { get; set; }
        public byte Channel { get; set; }
        public MRModel MRModelID { get; set; }
        public int ReaderTechnologyID { get; set; }
        public OfflineReaderMode OfflineReaderMode { get; set; }
        public object BaseCommand { get; set; }
        public bool IsChecked { get; set; }
        public System.Collections.Generic.List<int> ChannelIdList { get; set; }
    }
}
