/*
 * Static helpers for building "Type.Method" names from the caller through CallerMemberName and for
 * shallow-copying any object by reflection. Others compute relative and fixed-date holidays, join
 * sequences into XML or delimited text, and force en-US culture on current and future threads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace GalleLin.Common {
    public static class Helpers {
        public static string GetFullName(string className, string methodName) {
            return className + "." + methodName;
        }

        public static string GetFullName(this object type,
            [CallerMemberName] string methodName = "") {
            return GetFullName(type.GetType().FullName, methodName);
        }

        /// <summary>
        /// Invokes the protected Object.MemberwiseClone by reflection, so any type can be copied;
        /// referenced objects are shared with the copy. A null o throws.
        /// </summary>
        public static T CreateShallowCopy<T>(T o) {
            return (T)o
                .GetType()
                .GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(o, null);
        }

        /// <summary>
        /// Finds the Nth weekday of a month by moving from day 1 to the first matching weekday and
        /// then adding whole weeks. If day 1 is Friday (5) and Monday (1) is wanted, 5 &gt; 1 adds
        /// 7+1-5 = 3 days to reach day 4. An occurrence valued 3 then adds 14 more, giving day 18.
        /// </summary>
        public static bool GetRelativeHoliday(out DateTime holidayDate, int year, Month month,
            System.DayOfWeek dayOfWeek, HolidayOccurrence occurrence) {
            holidayDate = DateTime.MaxValue;
            if (occurrence == HolidayOccurrence.Undefined) return false;
            if (month == Month.Undefined) return false;

            if (occurrence != HolidayOccurrence.Last) {
                holidayDate = new DateTime(year, (int)month, 1);

                if (holidayDate.DayOfWeek > dayOfWeek) {
                    holidayDate = holidayDate.AddDays(7 + dayOfWeek - holidayDate.DayOfWeek);
                } else {
                    holidayDate = holidayDate.AddDays(dayOfWeek - holidayDate.DayOfWeek);
                }
                holidayDate = holidayDate.AddDays(((int)occurrence - 1) * 7);
            } else {
                holidayDate = new DateTime(year, (int)month, DateTime.DaysInMonth(year, (int)month));

                // For Last, the search walks back from the month's final day. If that day is
                // Sunday (0) and Friday (5) is wanted, 0 < 5 moves -7+5-0 = -2 days.
                if (holidayDate.DayOfWeek >= dayOfWeek) {
                    holidayDate = holidayDate.AddDays(dayOfWeek - holidayDate.DayOfWeek);
                } else {
                    holidayDate = holidayDate.AddDays(-7 + dayOfWeek - holidayDate.DayOfWeek);
                }
            }
            // Added weeks can run into the next month, as with a fifth weekday in a month that has
            // only four. This check then returns false, while holidayDate still holds that later
            // date.
            return holidayDate.Month == (int)month;
        }

        public static bool GetAnnualHoliday(out DateTime holidayDate, int year, int month, int day) {
            holidayDate = DateTime.MaxValue;
            // Feb 29 is built only in leap years. Otherwise holidayDate stays at MaxValue, whose
            // year differs, so false is returned.
            if (month != 2 || day != 29 || DateTime.IsLeapYear(year)) {
                holidayDate = new DateTime(year, month, day);
            }

            return holidayDate.Year == year;
        }
        #region GetFullName for objects
        public static string GetMethodFullName(this object instance, [CallerMemberName] string methodName = null) {
            return instance.GetType().FullName + "." + methodName;
        }
        #endregion

        public static string ArrayToXml<T>(this IEnumerable<T> items, string rootNodeName, string itemNodeName) {
            StringBuilder sb = new StringBuilder("<?xml version=\"1.0\"?>");
            sb.AppendFormat("<{0}>", rootNodeName);
            foreach (T item in (items ?? Array.Empty<T>())) {
                // Each item is inserted as its ToString text as it is. A null sequence yields just
                // an empty root element.
                sb.AppendFormat("<{0}>{1}</{0}>", itemNodeName, item);
            }
            sb.AppendFormat("</{0}>", rootNodeName);

            return sb.ToString();
        }        
        
        public static string ArrayToString<T>(this IEnumerable<T> items, string separator = ",") {
            // A null sequence returns an empty string, and a null separator falls back to a comma.
            if(items == null) {
                return string.Empty;
            }

            if (separator == null) {
                separator = ",";
            }     

            return string.Join(separator, items);
        }

        /// <summary>
        /// Applies en-US to the calling thread and as the default for threads created afterward, so
        /// parsing and formatting stop depending on machine settings.
        /// </summary>
        public static void SetCultureToEnglish() {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}
