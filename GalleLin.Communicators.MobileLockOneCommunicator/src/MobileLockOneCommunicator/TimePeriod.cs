using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using GalleLin.Common;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Cards;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MobileLockOneCommunicator
{
    /// <summary>
    /// The time period items to download to a lock, and their conversion to the lock's week days
    /// and cyclic windows. Days bit n (1 Monday ... 7 Sunday) is WeekDay n.
    /// </summary>
    internal class TimePeriod
    {
        public class TimePeriodItem
        {
            public int TimePeriodID { get; set; }
            public string TimePeriodName { get; set; }
            public TimeSpan TimeFrom { get; set; }
            public TimeSpan TimeTo { get; set; }
            public byte Days { get; set; }
        }

        public static async Task<IEnumerable<TimePeriodItem>> GetList(int lockId)
        {
            return (await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneTimePeriod_GetToDownloadAsync(lockId)).Select((MobileLockOneTimePeriodItem v) =>
            {
                return new TimePeriodItem()
                {
                    TimePeriodID = v.TimePeriodID,
                    TimePeriodName = v.TimePeriodName,
                    TimeFrom = v.TimeFrom.TimeOfDay,
                    TimeTo = v.TimeTo.TimeOfDay,
                    Days = v.Days
                };
            });
        }

        public static WeekDay[] TimePeriodToWeekDays(TimePeriodItem item)
        {
            return Enum.GetValues<WeekDay>().Where(d => (item.Days & (1 << (int)d)) != 0).ToArray();
        }

        /// <summary>
        /// One window per week day of the item, from TimeFrom to TimeTo.
        /// </summary>
        public static CyclicConfig[] TimePeriodToCyclic(TimePeriodItem item)
        {
            return TimePeriodToWeekDays(item).Select(d => new CyclicConfig
            {
                startTime = (int)item.TimeFrom.TotalMinutes,
                endTime = (int)item.TimeTo.TotalMinutes,
                weekDay = d
            }).ToArray();
        }

        /// <summary>
        /// A time period change reaches every lock that uses the period (cmd.ObjectID).
        /// </summary>
        public static async Task ProcessDownload(CommandMessage cmd, LockCommandProcessor lockCommandProcessor, bool isFull)
        {
            var lockIds = await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneTimePeriod_GetLocksAsync(cmd.ObjectID);
            foreach (var lockId in lockIds)
            {
                await lockCommandProcessor.FullDownload(lockId, cmd, isFull);
            }
        }
    }
}
