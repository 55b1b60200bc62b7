/*
 * Links one holiday ID to one holiday list ID.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class HolidayInHolidayList
    {
        public int HolidayID { get; set; }

        public int HolidayListID { get; set; }
    }
}
