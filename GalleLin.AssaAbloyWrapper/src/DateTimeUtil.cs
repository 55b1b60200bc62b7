/*
 * Converts between .NET DateTime values and the AccessControl date and time objects in both
 * directions. The combined hardware value is built from the separate date and time converters, and
 * the reverse rebuilds a DateTime with fallbacks for missing parts.
 */
using System;

namespace GalleLin.AssaAbloyWrapper.DSR
{
    static class DateTimeUtil
    {
        public static AccessControl.LocalDate ToHardwareLocalDate(this DateTime val)
        {
            return new AccessControl.LocalDate
            {
                year = val.Year,
                month = val.Month,
                dayOfMonth = val.Day
            };
        }
        /// <summary>
        /// Milliseconds are always written as zero, so a round trip drops sub-second precision.
        /// </summary>
        public static AccessControl.LocalTime ToHardwareLocalTime(this DateTime val)
        {
            return new AccessControl.LocalTime
            {
                hour = val.Hour,
                minute = val.Minute,
                second = val.Second,
                millisecond = 0
            };
        }
        public static AccessControl.LocalDateTime ToHardwareLocalDateTime(this DateTime val)
        {
            return new AccessControl.LocalDateTime
            {
                localDate = ToHardwareLocalDate(val),
                localTime = ToHardwareLocalTime(val)
            };
        }
        /// <summary>
        /// A null date returns dtDefault, and a null time gives midnight of that date. Milliseconds
        /// are ignored, and the result's Kind is Unspecified. Out-of-range fields, such as month
        /// 13, make the DateTime constructor throw.
        /// </summary>
        public static DateTime ToUltraDateTime(this AccessControl.LocalDateTime val, DateTime dtDefault) {
            if (val.localDate == null)
                return dtDefault;
            return new DateTime(
                val.localDate.year,
                val.localDate.month,
                val.localDate.dayOfMonth,
                (val.localTime != null) ? val.localTime.hour : 0,
                (val.localTime != null) ? val.localTime.minute : 0,
                (val.localTime != null) ? val.localTime.second : 0);
        }
    }
}
