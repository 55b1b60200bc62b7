/*
 * Turns one time-period row, with its weekday and holiday-list rows, into a window in minutes
 * since midnight, a seven-slot weekday mask and a list of holiday-list ids. It then answers
 * whether the period is active at a given moment. The constructor keeps only the day and holiday
 * rows whose TimePeriodItemID matches the row's ID. IsActive first checks the time window and then
 * decides by holiday or by weekday. A window whose start is later than its stop runs past
 * midnight, and its after-midnight part is judged by the previous day's weekday.
 */
using GalleLin.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.DataProvider.Models.MillenniumNet;

using DayOfWeek = System.DayOfWeek;
using DayType = GalleLin.Common.DayOfWeek;

namespace GalleLin.Services.RoutingManager
{
    internal class SimpleTimePeriod
    {
        private int ID;
        private int Start;
        private int Stop;
        private bool DCDAllHolidays;
        private bool[] Days = new bool[7];
        private List<int> holidayList = new List<int>();

        internal SimpleTimePeriod(
            TimePeriodItem timePeriodRow,
            IList<TimePeriodItemDay> timePeriodDaySet,
            IList<TimePeriodItemHoliday> holidaySet,
            Dictionary<int, bool> activeHolidayList)
        {
            ID = timePeriodRow.ID;
            DateTime TimeFrom = timePeriodRow.TimeFrom;
            DateTime TimeTo = timePeriodRow.TimeTo;
            // Seconds are dropped, so 08:30:45 becomes 8*60+30 = 510.
            Start = TimeFrom.Hour * 60 + TimeFrom.Minute;
            Stop = TimeTo.Hour * 60 + TimeTo.Minute;
            DCDAllHolidays = timePeriodRow.AllHolidays;
            foreach (TimePeriodItemDay day in timePeriodDaySet.Where(
                day => day.TimePeriodItemID == ID))
            {
                DayType dayType = day.DayTypeID;
                switch (dayType)
                {
                    case DayType.AllDays:
                        foreach (DayOfWeek d in Enum.GetValues(typeof(DayOfWeek)))
                        {
                            Days[(int)d] = true;
                        }
                        break;
                    case DayType.WorkDays:
                        // System.DayOfWeek runs from Sunday = 0 to Saturday = 6, so this marks
                        // Monday (1) through Friday (5).
                        for (DayOfWeek d = DayOfWeek.Monday; (int)d < (int)DayOfWeek.Saturday; d++)
                        {
                            Days[(int)d] = true;
                        }
                        break;
                    default: //day defined by DayOfWeek
                        // Values from 0 to 6 index the mask directly as System.DayOfWeek slots;
                        // any other value is ignored.
                        if ((int)dayType >= 0 && (int)dayType < Days.Length)
                        {
                            Days[(int)dayType] = true;
                        }
                        break;
                }
            }

            holidayList.AddRange(holidaySet.Where(
                row => row.TimePeriodItemID == ID).Select(row => row.HolidayListID));
        }

        internal bool IsActive(
            HardwareType hardwareType,
            DateTime time,
            bool holidayFlag,
            Dictionary<int, bool> activeHolidayList)
        {
            int timeIn = time.Hour * 60 + time.Minute;
            // A same-day window includes both ends: 08:00–17:00 gives 480..1020, so 17:00 is still
            // active and 17:01 is not.
            if (Start <= Stop)
            {
                if (timeIn < Start || timeIn > Stop)
                {
                    return false;
                }
            }
            else if (timeIn <= Stop)
            {
                // The after-midnight part of a wrapping window is never active on a holiday.
                if (holidayFlag)
                {
                    return false;
                }

                // For 22:00–06:00 (Start 1320, Stop 360), Monday 02:00 (120) belongs to Sunday
                // night's window, so Monday (1) maps to Sunday (0) and Sunday wraps round to
                // Saturday (6).
                DayOfWeek dayOfWeek = time.DayOfWeek == DayOfWeek.Sunday
                    ? DayOfWeek.Saturday
                    : (time.DayOfWeek - 1);
                return Days[(int)dayOfWeek];
            }
            else if (timeIn < Start)
            {
                // The gap between Stop and Start in a wrapping window, such as 12:00 in
                // 22:00–06:00.
                return false;
            }

            // Reaching here means the time falls inside the window on the same calendar day.
            if (holidayFlag)
            {
                // DCD hardware checks only the AllHolidays flag and never looks at the holiday
                // lists.
                if (hardwareType == HardwareType.DCD)
                {
                    return DCDAllHolidays;
                }

                // Other hardware is active if any of this period's holiday-list ids is a key in
                // activeHolidayList; the dictionary's bool values are not read.
                foreach (int item in holidayList)
                {
                    if (activeHolidayList.ContainsKey(item))
                    {
                        return true;
                    }
                }

                return false;
            }

            return Days[(int)time.DayOfWeek];
        }
    }
}
