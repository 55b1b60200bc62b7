using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.BLOB
{
    /// <summary>
    /// Request for the images of several cardholders at once.
    /// </summary>
    public class CardholderImagesRequest
    {
        /// <summary>
        /// Cardholder identificators
        /// </summary>
        public int[] IDs { get; set; }

        /// <summary>
        /// Which image of each cardholder
        /// </summary>
        public ImageType ImageType { get; set; }
    }
}
