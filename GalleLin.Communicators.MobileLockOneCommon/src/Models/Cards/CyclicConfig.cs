/*
 * Describes one weekday time window, counted in minutes from midnight. Because endTime defaults to
 * 1440, the window ends at 24:00 unless it is set.
 */
using System;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Cards
{
    public class CyclicConfig
    {
        public int startTime { get; set; }
        /// <summary>
        /// For example, startTime 540 gives 09:00:00.
        /// </summary>
        public TimeSpan StartTime => TimeSpan.FromMinutes(startTime);
        public int endTime { get; set; } = 1440;
        public TimeSpan EndTime => TimeSpan.FromMinutes(endTime);
        public WeekDay weekDay { get; set; }

        public override string ToString()=> $"{weekDay}: [{StartTime} - {EndTime}]";
    }
}
