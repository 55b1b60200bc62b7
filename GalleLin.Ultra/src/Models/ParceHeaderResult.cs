using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.Models
{
    /// <summary>
    /// The columns read from the first line of an import file, or the error that stopped the reading.
    /// </summary>
    public class ParceHeaderResult
    {
        public CardholderField[] Headers { get; set; }

        /// <summary>
        /// The file could not be opened or read.
        /// </summary>
        public string ErrorFile { get; set; }

        /// <summary>
        /// The file was read but its header could not be parsed.
        /// </summary>
        public string ErrorParce { get; set; }
    }
}
