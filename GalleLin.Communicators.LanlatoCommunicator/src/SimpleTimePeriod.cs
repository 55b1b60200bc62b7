/*
 * Decides whether one time window of a time period applies at a given moment. The constructor
 * turns a database row into minute-of-day bounds, a seven-entry weekday table indexed by
 * System.DayOfWeek, and the holiday list IDs of this row. IsActive then checks the clock time,
 * handles windows that cross midnight, and chooses between the weekday table and the holiday
 * rules.
 */
using GalleLin.Common;
using GalleLin.Communicators.LanlatoCommunicator.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.LanlatoCommunicator
{
    internal class SimpleTimePeriod
    {
        private int ID;
        /// <summary>
        /// Start and Stop are minutes since midnight and both bounds are inclusive; for example,
        /// 08:30 gives 510.
        /// </summary>
        private int Start;
        private int Stop;
        private bool[] Days = new bool[7] { false, false, false, false, false, false, false };
        private bool DCDAllHolidays;
        private List<int> holidayList = new List<int>();

        public SimpleTimePeriod(
			GalleLin.DataProvider.Models.MillenniumNet.TimePeriodItem timePeriodRow,
			IList<GalleLin.DataProvider.Models.MillenniumNet.TimePeriodItemDay> timePeriodDaySet,
			IList<GalleLin.DataProvider.Models.MillenniumNet.TimePeriodItemHoliday> holidaySet,
			Dictionary<int, Boolean> activeHolidayList)
        {
            ID = timePeriodRow.ID;
            var timeFrom = timePeriodRow.TimeFrom;
            var timeTo = timePeriodRow.TimeTo;

            Start = timeFrom.Hour * 60 + timeFrom.Minute;
            Stop = timeTo.Hour * 60 + timeTo.Minute;
            DCDAllHolidays = timePeriodRow.AllHolidays;

            // Only day rows whose TimePeriodItemID matches this row are used; day types not listed
            // below are ignored.
            foreach (GalleLin.DataProvider.Models.MillenniumNet.TimePeriodItemDay row in timePeriodDaySet
				.Where(day => day.TimePeriodItemID == ID))
            {
                switch (row.DayTypeID)
                {
                    case GalleLin.Common.DayOfWeek.AllDays:
                        foreach (System.DayOfWeek day in System.Enum.GetValues(typeof(System.DayOfWeek)))
                        {
                            Days[(int)day] = true;
                        }
                        break;
                    // Covers Monday through Friday, because the Saturday bound is excluded.
                    case GalleLin.Common.DayOfWeek.Chain:
                        for (System.DayOfWeek day = System.DayOfWeek.Monday; day < System.DayOfWeek.Saturday; day++)
                        {
                            Days[(int)day] = true;
                        }
                        break;
                    case GalleLin.Common.DayOfWeek.Sunday:
                    case GalleLin.Common.DayOfWeek.Monday:
                    case GalleLin.Common.DayOfWeek.Tuesday:
                    case GalleLin.Common.DayOfWeek.Wednesday:
                    case GalleLin.Common.DayOfWeek.Thursday:
                    case GalleLin.Common.DayOfWeek.Friday:
                    case GalleLin.Common.DayOfWeek.Saturday:
                        // Uses the day type's numeric value directly as the System.DayOfWeek
                        // index.
                        Days[(int)row.DayTypeID] = true;
                        break;
                }
            }

            holidayList.AddRange(holidaySet
				.Where(row => row.TimePeriodItemID == ID)
				.Select(row => row.HolidayListID)
				);
        }

        public bool IsActive(HardwareType hardwareType, DateTime time, bool holidayFlag, Dictionary<int, bool> activeHolidayList)
        {
            int currentTime = time.Hour * 60 + time.Minute;
            if (Start <= Stop) // Time period belongs to only one period
            {
                // Example: 08:00 to 17:00 gives 480 and 1020, so 17:00 is still active and 17:01
                // is not.
                if ((currentTime < Start) || (currentTime > Stop)) return false;
            }
            else  // Time period belongs to two different days(the same day of the week) - for example from 23:00 to 4:01
            {
                // Example: 23:00 to 04:01 gives Start 1380 and Stop 241. At 02:00 (120) the moment
                // belongs to the window that began the previous evening, so the previous weekday's
                // flag decides, with Sunday wrapping back to Saturday. On a holiday this part
                // always yields false.
                if (currentTime <= Stop)
                {
                    if (holidayFlag) return false;
                    System.DayOfWeek day = (time.DayOfWeek == System.DayOfWeek.Sunday) ? System.DayOfWeek.Saturday : (time.DayOfWeek - 1);
                    return Days[(int)day];
                }
                else
                {
                    // A time between Stop and Start, such as 12:00 (720) in the example above, is
                    // outside the window; from Start on, the same-day rules below apply.
                    if (currentTime < Start) return false;
                }
            }
            if (holidayFlag)
            {
                // On holidays, non-AC300 hardware is active if any of this row's holiday lists
                // appears as a key in activeHolidayList; the stored value is not checked. AC300
                // uses only the row's all-holidays flag.
                if (hardwareType != HardwareType.AC300)
                {
                    foreach (int holidayID in holidayList)
                    {
                        if (activeHolidayList.ContainsKey(holidayID)) return true;
                    }
                    return false;
                }
                else
                {
                    return DCDAllHolidays;
                }
            }
            else return Days[(int)time.DayOfWeek];
        }
    }
}
