/*
 * Holds two free-place counts for parking, one for each kind of place.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardholderParkingPlaces
    {
        public System.Int32 FreePlaces { get; set; }
        public System.Int32 ParkingFreePlaces { get; set; }
    }
}
