/*
 * Converts card schedule data between the API's string form and typed values: a schedule's first
 * entry becomes today's start or end time in Unix milliseconds, and week days move between a JSON
 * array of numeric strings and WeekDay arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Cards;

namespace GalleLin.Communicators.MobileLockOneCommon.API
{
    public class Utils
    {
        public static long GetStartDay(CyclicConfig[] cyclicConfig)
        {
            return _GetDayTime(cyclicConfig, (c) => c.StartTime);
        }
        public static long GetEndDay(CyclicConfig[] cyclicConfig)
        {
            return _GetDayTime(cyclicConfig, (c) => c.EndTime);
        }

        /// <summary>
        /// Only the first entry is read; a null or empty array returns 0.
        /// </summary>
        private static long _GetDayTime(CyclicConfig[] cyclicConfig, Func<CyclicConfig, TimeSpan> getTimeSpan)
        {
            if (cyclicConfig == null || cyclicConfig.Length == 0)
            {
                return 0;
            }

            var timespan = getTimeSpan(cyclicConfig[0]);
            // DateTime.Today is local midnight, so a StartTime of 08:30 yields today 08:30 in the
            // machine's time zone, expressed as Unix milliseconds.
            var today = new DateTimeOffset(DateTime.Today);
            return today.Add(timespan).ToUnixTimeMilliseconds();
        }

        public static WeekDay[] WeekDays(string weekDays)
        {
            if (string.IsNullOrEmpty(weekDays))
            {
                return new WeekDay[0];
            }
            // Input that is not a JSON string array makes Newtonsoft.Json throw; there is no catch
            // here.
            var daysStr = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(weekDays);
            if(daysStr == null || daysStr.Length == 0)
            {
                return new WeekDay[0];
            }

            List<WeekDay> days = new List<WeekDay>();
            foreach(var s in daysStr)
            {
                // Entries that do not parse as a byte are skipped, so ["1","x","3"] yields the
                // days for 1 and 3.
                if (byte.TryParse(s, out var weekday))
                {
                    days.Add((WeekDay)weekday);
                }
            }

            return days.ToArray();
        }

        public static string WeekDays(WeekDay[] weekDays)
        {
            if(weekDays == null || weekDays.Length == 0)
            {
                // Null or empty input gives an empty string rather than "[]", matching what the
                // string overload treats as no days.
                return string.Empty;
            }

            // Days are written as numeric strings, e.g. ["1","3"], the form the string overload
            // reads back.
            return Newtonsoft.Json.JsonConvert.SerializeObject(weekDays.Select(d => ((byte)d).ToString()));
        }

        public static string WeekDays(CyclicConfig[] cyclicConfig)
        {
            if (cyclicConfig == null || cyclicConfig.Length == 0)
            {
                return string.Empty;
            }

            // Takes every entry's weekDay in array order and formats them with the WeekDay[]
            // overload.
            return WeekDays(cyclicConfig.Select(d => d.weekDay).ToArray());
        }
    }
}
