/*
 * Holds one scheduled job's settings as a plain data object passed between the scheduler and the
 * management tool, with nested types for a one-time start, a periodic recurrence and the devices
 * the job targets. The outer constructor fills every part with usable defaults so a new task can
 * be edited without null checks. Periodic packs its seven weekday flags into a bitmask whose bit
 * positions follow System.DayOfWeek, which is why the alias above matters.
 */
using System;
using System.Collections.Generic;
using GalleLin.Common;
// GalleLin.Common has a DayOfWeek of its own; the schedule hands this one to the job scheduler.
using DayOfWeek = System.DayOfWeek;

namespace GalleLin.ServerCommon
{
    //This class is used to interchange data between scheduler and management tool
    public class ScheduledTask
    {
        public int ID { get; set; }
        public ScheduleTaskType TaskType { get; set; }
        public bool Enabled { get; set; }
        public int TenantID { get; set; }
        public string Database { get; set; }
        public string TimeZone { get; set; }
        public ScheduleType ScheduleType { get; set; }
        /// <summary>
        /// Only the getter is public, so callers add and remove entries on the dictionary created
        /// in the constructor rather than replacing it.
        /// </summary>
        public Dictionary<string, string> Parameters { get; private set; }
        public List<ScheduleDevice> ScheduleDevices { get; set; }
        public OnceAtthis OnceAtSchedule { get; set; }
        public Periodic PeriodicSchedule { get; set; }
        public string Notification { get; set; }
        public int CompanyID { get; set; }

        /// <summary>
        /// Initializes a new instance with default values.
        /// </summary>
        public ScheduledTask()
        {
            Enabled = true;
            ScheduleType = ScheduleType.OncePeriodic;
            // Periodic's own constructor runs first, then this initializer overrides five of its
            // values; NoEndDate stays true and RunOnDayOfMonth stays 1 from that constructor,
            // while IsRunOnDayOfMonth becomes true.
            PeriodicSchedule = new Periodic
                                   {
                                       AtTime = DateTime.Today,
                                       EndDate = DateTime.Today.AddMonths(1),
                                       StartDate = DateTime.Today.AddDays(1),
                                       OccurTo = DateTime.Today.AddSeconds(-1),
                                       IsRunOnDayOfMonth = true
                                   };
            // A one-time run defaults to midnight at the start of tomorrow.
            OnceAtSchedule = new OnceAtthis {DeleteOnSuccess = false, StartAt = DateTime.Today.AddDays(1), };
            TaskType = ScheduleTaskType.Remote;
            Parameters = new Dictionary<string, string>();
            Notification = "";
            ScheduleDevices = new List<ScheduleDevice>();
        }

        public class OnceAtthis
        {
            public DateTime StartAt { get; set; }
            public bool DeleteOnSuccess { set; get; }
        }

        public class Periodic
        {
            /// <summary>
            /// Defaults to a weekly recurrence with no weekday chosen, EndDate at
            /// PublicConst.MaxDateTime, and an occurrence window covering all of today, from
            /// midnight to one second before the next midnight.
            /// </summary>
            public Periodic()
            {
                StartDate = new DateTime(1900, 1, 1);
                EndDate = PublicConst.MaxDateTime;
                NoEndDate = true;
                IsRunOnDayOfMonth = false;
                RunOnDayOfMonth = 1;
                Sunday = false;
                Monday = false;
                Tuesday = false;
                Wednesday = false;
                Thursday = false;
                Friday = false;
                Saturday = false;
                EveryTimePeriod = 23;
                Occur = OccurType.WithTimePeriodWithin;
                AtTime = DateTime.Today;
                OccurFrom = DateTime.Today;
                OccurTo = DateTime.Today.AddDays(1).AddSeconds(-1);
                DayNumber = RecurrenceOnDay.First;
                RecurrenceType = RecurrenceType.Weekly;
                DayOfWeek = DayOfWeek.Sunday;
                Month = Month.January;
            }

            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public Int16 RunOnDayOfMonth { get; set; }
            public bool NoEndDate { get; set; }
            public RecurrenceType RecurrenceType { get; set; }
            public RecurrenceOnDay DayNumber { get; set; }
            public DayOfWeek DayOfWeek { get; set; }
            public Month Month { get; set; }
            public bool IsRunOnDayOfMonth { get; set; }
            public bool Sunday { get; set; }
            public bool Monday { get; set; }
            public bool Tuesday { get; set; }
            public bool Wednesday { get; set; }
            public bool Thursday { get; set; }
            public bool Friday { get; set; }
            public bool Saturday { get; set; }
            public OccurType Occur { get; set; }
            public DateTime AtTime { get; set; }
            public Int16 EveryTimePeriod { get; set; }
            public DateTime OccurFrom { get; set; }
            public DateTime OccurTo { get; set; }


            /// <summary>
            /// Tests a packed weekday mask as built by DaysOfWeekToInt, where a day's bit is 2
            /// raised to its System.DayOfWeek number. For a mask of 34 (Monday and Friday) and
            /// Friday (5) the bit is 32, 34 &amp; 32 is 32 and the result is true, while Sunday
            /// (bit 1) gives false.
            /// </summary>
            public static bool IsDayWeekSelected(int pattern, DayOfWeek day)
            {
                var bit = (int)Math.Pow(2, (int)day);
                return (pattern & bit) == bit;
            }
            /// <summary>
            /// Same test as the static overload, applied to this instance's own flags via
            /// DaysOfWeekToInt.
            /// </summary>
            public bool IsDayWeekSelected(DayOfWeek day)
            {
                var bit = (int)Math.Pow(2, (int)day);
                return (DaysOfWeekToInt() & bit) == bit;
            }

            /// <summary>
            /// Ors one bit per selected day, Sunday lowest at 1 through Saturday at 64, so the
            /// result ranges from 0 (no day) to 127 (all seven) and fits in Int16.
            /// </summary>
            public Int16 DaysOfWeekToInt()
            {
                var retval = 0;

                if (Sunday)
                    retval |= 1;
                if (Monday)
                    retval |= 2;
                if (Tuesday)
                    retval |= 4;
                if (Wednesday)
                    retval |= 8;
                if (Thursday)
                    retval |= 16;
                if (Friday)
                    retval |= 32;
                if (Saturday)
                    retval |= 64;

                return (Int16)retval;
            }



        }
        public class ScheduleDevice
        {
            public int ObjectID { get; set; }
            public ObjectType ObjectType { get; set; }
            public HardwareType HardwareType { get; set; }
            /// <summary>
            /// Two devices are equal when ObjectID and ObjectType match; HardwareType is not
            /// compared, and GetHashCode uses the same two fields so equal devices also hash alike.
            /// </summary>
            public override bool Equals(object obj)
            {
                ScheduleDevice d = obj as ScheduleDevice;
                if (d == null)
                    return false;

                return this.ObjectID == d.ObjectID && this.ObjectType == d.ObjectType;

            }
            public override int GetHashCode()
            {
                return this.ObjectID.GetHashCode() ^ this.ObjectType.GetHashCode();
            }
        }
    }
}
