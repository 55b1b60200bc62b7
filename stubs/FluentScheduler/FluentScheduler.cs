// Stands in for the FluentScheduler package (with the calendar members the scheduler calls:
// StartDate/EndDate/TimeZone, OnWeek, EveryHour/EveryMinutes windows). Only the members GalleLin.Services.Scheduler calls;
// jobs run for real: a one-second timer starts each due job on the thread pool.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FluentScheduler
{
    public interface IJob
    {
        void Execute();
    }

    /// <summary>
    /// Empty here: FluentScheduler's Registry offers Schedule methods to declare jobs, while in
    /// this stub jobs come only from JobManager.AddJob.
    /// </summary>
    public class Registry
    {
    }

    public static class JobManager
    {
        private static readonly object sync = new();
        private static readonly List<Schedule> schedules = new();
        private static Timer? timer;

        public static IEnumerable<Schedule> AllSchedules
        {
            get { lock (sync) return schedules.ToArray(); }
        }

        /// <summary>
        /// The registry argument is ignored and only the polling timer is started, whereas
        /// FluentScheduler's Initialize schedules the jobs the registries hold.
        /// </summary>
        public static void Initialize(Registry registry)
        {
            lock (sync)
                timer ??= new Timer(_ => Tick(), null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
        }

        public static void AddJob(IJob job, Action<Schedule> configure)
        {
            var schedule = new Schedule(job);
            configure(schedule);
            schedule.CalculateNextRun(DateTime.Now);
            lock (sync)
                schedules.Add(schedule);
        }

        public static Schedule? GetSchedule(string name)
        {
            lock (sync) return schedules.FirstOrDefault(x => x.Name == name);
        }

        public static void RemoveJob(string name)
        {
            lock (sync) schedules.RemoveAll(x => x.Name == name);
        }

        public static void RemoveAllJobs()
        {
            lock (sync) schedules.Clear();
        }

        public static void Stop()
        {
            lock (sync)
            {
                timer?.Dispose();
                timer = null;
            }
        }

        private static void Tick()
        {
            var now = DateTime.Now;
            foreach (var schedule in AllSchedules)
            {
                if (schedule.NextRun == DateTime.MinValue || schedule.NextRun > now)
                    continue;
                if (schedule.Reentrant is false && schedule.Running)
                    continue;

                schedule.Running = true;
                if (schedule.RunOnce)
                    RemoveJob(schedule.Name);
                else
                    schedule.CalculateNextRun(now);

                Task.Run(() =>
                {
                    // An exception thrown by a job is dropped silently here; FluentScheduler
                    // passes it to the JobManager.JobException event.
                    try { schedule.Job.Execute(); }
                    catch { }
                    finally { schedule.Running = false; }
                });
            }
        }
    }

    public class Schedule
    {
        internal readonly IJob Job;
        internal bool Running;
        internal bool? Reentrant;
        internal bool RunOnce;
        internal DateTime OnceAt;
        internal int MonthInterval;
        internal int? DayOfMonth;
        internal (int Number, DayOfWeek Day)? WeekOfMonth;
        internal DayOfWeek? WeekDay;
        internal TimeSpan[] Times = Array.Empty<TimeSpan>();

        internal Schedule(IJob job)
        {
            Job = job;
        }

        public string Name { get; private set; } = string.Empty;

        /// <summary>Next run in server local time; MinValue when there is none.</summary>
        public DateTime NextRun { get; private set; }

        public TimeZoneInfo TimeZone { get; set; } = TimeZoneInfo.Local;

        public DateTime StartDate { get; set; } = DateTime.MinValue;

        public DateTime EndDate { get; set; } = DateTime.MaxValue;

        public IEnumerable<dynamic> Jobs => new dynamic[] { Job };

        public void WithName(string name) => Name = name;

        public Schedule NonReentrant()
        {
            Reentrant = false;
            return this;
        }

        public void ToRunOnceAt(DateTime time)
        {
            RunOnce = true;
            OnceAt = time;
        }

        public TimeUnit ToRunEvery(int interval) => new(this, interval);

        internal void CalculateNextRun(DateTime nowLocal)
        {
            NextRun = DateTime.MinValue;
            var now = TimeZoneInfo.ConvertTime(nowLocal, TimeZoneInfo.Local, TimeZone);
            if (RunOnce)
            {
                NextRun = ToLocal(OnceAt);
                return;
            }

            var firstDay = now.Date < StartDate.Date ? StartDate.Date : now.Date;
            for (var day = firstDay; day <= firstDay.AddYears(2) && day <= EndDate.Date; day = day.AddDays(1))
            {
                if (!IsRunDay(day))
                    continue;
                foreach (var time in Times)
                {
                    var at = day + time;
                    if (at > now && !TimeZone.IsInvalidTime(at))
                    {
                        NextRun = ToLocal(at);
                        return;
                    }
                }
            }
        }

        private DateTime ToLocal(DateTime zoneTime) =>
            TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(zoneTime, DateTimeKind.Unspecified), TimeZone, TimeZoneInfo.Local);

        private bool IsRunDay(DateTime day)
        {
            if (WeekDay.HasValue)
                return day.DayOfWeek == WeekDay.Value;

            if (MonthInterval > 1)
            {
                var start = StartDate == DateTime.MinValue ? day : StartDate;
                if (((day.Year - start.Year) * 12 + day.Month - start.Month) % MonthInterval != 0)
                    return false;
            }

            if (DayOfMonth.HasValue)
                return day.Day == Math.Min(DayOfMonth.Value, DateTime.DaysInMonth(day.Year, day.Month));

            if (WeekOfMonth.HasValue)
            {
                var (number, dayOfWeek) = WeekOfMonth.Value;
                if (day.DayOfWeek != dayOfWeek)
                    return false;
                // A number beyond the weeks of the month means the last such weekday.
                var nth = (day.Day - 1) / 7 + 1;
                return nth == number || (number > 4 && day.AddDays(7).Month != day.Month);
            }

            return true;
        }
    }

    public class TimeUnit
    {
        private readonly Schedule schedule;
        private readonly int interval;

        internal TimeUnit(Schedule schedule, int interval)
        {
            this.schedule = schedule;
            this.interval = interval;
        }

        public MonthUnit Months(int months = 1)
        {
            schedule.MonthInterval = Math.Max(1, interval * months);
            return new MonthUnit(schedule);
        }

        public WeekUnit Weeks() => new(schedule);
    }

    public class MonthUnit
    {
        private readonly Schedule schedule;

        internal MonthUnit(Schedule schedule) => this.schedule = schedule;

        public DayUnit On(int day)
        {
            schedule.DayOfMonth = day;
            return new DayUnit(schedule);
        }

        public DayUnit OnWeek(int number, DayOfWeek day)
        {
            schedule.WeekOfMonth = (number, day);
            return new DayUnit(schedule);
        }
    }

    public class WeekUnit
    {
        private readonly Schedule schedule;

        internal WeekUnit(Schedule schedule) => this.schedule = schedule;

        public DayUnit On(DayOfWeek day)
        {
            schedule.WeekDay = day;
            return new DayUnit(schedule);
        }
    }

    public class DayUnit
    {
        private readonly Schedule schedule;

        internal DayUnit(Schedule schedule) => this.schedule = schedule;

        public void At(int hours, int minutes, int seconds = 0) =>
            schedule.Times = new[] { new TimeSpan(hours, minutes, seconds) };

        public void EveryHour(int hours, int fromHour, int fromMinute, int fromSecond, int toHour, int toMinute, int toSecond) =>
            Every(TimeSpan.FromHours(Math.Max(1, hours)), new TimeSpan(fromHour, fromMinute, fromSecond), new TimeSpan(toHour, toMinute, toSecond));

        public void EveryMinutes(int minutes, int fromHour, int fromMinute, int fromSecond, int toHour, int toMinute, int toSecond) =>
            Every(TimeSpan.FromMinutes(Math.Max(1, minutes)), new TimeSpan(fromHour, fromMinute, fromSecond), new TimeSpan(toHour, toMinute, toSecond));

        private void Every(TimeSpan step, TimeSpan from, TimeSpan to)
        {
            var times = new List<TimeSpan>();
            for (var t = from; t <= to && t < TimeSpan.FromDays(1); t += step)
                times.Add(t);
            schedule.Times = times.ToArray();
        }
    }
}
