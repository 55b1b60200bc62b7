/*
 * Holds a numeric tag label and a tag hash string.
 */
namespace FENRIVEX.APIMobile
{
    public class CreateNfcTagResponse
    {
        public int TagLabel { get; set; }
        public string TagHash { get; set; }
    }
}
