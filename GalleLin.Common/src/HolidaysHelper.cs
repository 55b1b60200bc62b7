/*
 * Holds the same holiday calculations as Helpers but takes an int month. The relative version has
 * no Undefined-month check, so an out-of-range month throws from the DateTime constructor instead
 * of returning false.
 */
using System;

namespace GalleLin.Common {
    public static class HolidaysHelper {
        public static bool GetRelativeHoliday(out DateTime holidayDate, int year, int month, System.DayOfWeek dayOfWeek, HolidayOccurrence occurrence) {

            holidayDate = DateTime.MaxValue;
            if (occurrence == HolidayOccurrence.Undefined) {
                return false;
            }

            if(occurrence != HolidayOccurrence.Last) {
                holidayDate = new DateTime(year, month, 1);

                if(holidayDate.DayOfWeek > dayOfWeek) {
                    holidayDate = holidayDate.AddDays(7 + dayOfWeek - holidayDate.DayOfWeek);
                } else {
                    holidayDate = holidayDate.AddDays(dayOfWeek - holidayDate.DayOfWeek);
                }
                // Whole weeks are added after the first matching weekday; an occurrence valued 2
                // adds 7 days.
                holidayDate = holidayDate.AddDays(((int)occurrence - 1) * 7);
            } else {
                holidayDate = new DateTime(year, month, DateTime.DaysInMonth(year, month));
                if (holidayDate.DayOfWeek >= dayOfWeek) {
                    holidayDate = holidayDate.AddDays(dayOfWeek - holidayDate.DayOfWeek);
                } else {
                    holidayDate = holidayDate.AddDays(-7 + dayOfWeek - holidayDate.DayOfWeek);
                }
            }

            // False when the added weeks cross into the next month, for example a fifth weekday in
            // a month that has only four.
            return holidayDate.Month == month;
        }

        public static bool GetAnnualHoliday(out DateTime holidayDate, int year, int month, int day) {
            holidayDate = DateTime.MaxValue;
            // Feb 29 in a non-leap year leaves MaxValue, whose year fails the check below.
            if(month != 2 || day != 29 || DateTime.IsLeapYear(year)) {
                holidayDate = new DateTime(year, month, day);
            }

            return holidayDate.Year == year;
        }
    }
}
