using GalleLin.Common.Mercury;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury
{
    /// <summary>
    /// Link of a Mercury input to an output (client copy of the stored link; IsActivation is the stored IsActivationTrigger).
    /// </summary>
    public class MercuryInputOutputLink
    {
        public int InputID { get; set; }
        public int OutputID { get; set; }
        public bool IsActivation { get; set; }
        public OutputAction Action { get; set; }
        public string OutputName { get; set; }
    }
}
