/*
 * Links a holiday ID to a time period ID, one pair per instance.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDTimePeriodVacation
    {
        public int HolidayID { get; set; }

        public int TimePeriodID { get; set; }

        public DCDTimePeriodVacation() { }
    }
}
