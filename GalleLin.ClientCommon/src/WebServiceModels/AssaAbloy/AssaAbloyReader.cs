/*
 * Holds a reader's state as plain auto-properties that raise no change notices.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AssaAbloy
{
    /// <summary>
    /// Assa Abloy reader
    /// </summary>
    public class AssaAbloyReader : BaseHardwareOnControllerClass
    {
        public bool ComIsFree { get; set; }
        public bool IsMainReader { get; set; }
        public bool Confirmed { get; set; }
        public string ObjectName { get; set; }
    }
}
