/*
 * Holds a total card count and a count of cards with PINs.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDCardsMapCount
    {
        public System.Int32 Total { get; set; }
        public System.Int32 Pin { get; set; }
    }
}
