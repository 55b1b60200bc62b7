/*
 * Assigns a card format to a site at a row number from 0 to 255.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDSiteElevatorCardFormat
    {
        public int SiteID { get; set; }

        public int CardFormatID { get; set; }

        public byte RowNumber { get; set; }
    }
}
