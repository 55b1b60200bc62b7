/*
 * Holds a device's total card count and its PIN card count.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDCardsOnDeviceCount
    {
        public System.Int32 Total { get; set; }
        public System.Int32 Pin { get; set; }
    }
}
