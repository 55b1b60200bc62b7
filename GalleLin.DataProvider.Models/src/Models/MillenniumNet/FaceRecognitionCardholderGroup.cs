/*
 * Pairs a cardholder group ID with its OpenDoor flag.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class FaceRecognitionCardholderGroup
    {
        public int GroupID { get; set; }

        public bool OpenDoor { get; set; }
    }
}
