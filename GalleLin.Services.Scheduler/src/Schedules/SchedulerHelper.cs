/*
 * Turns scheduled task definitions into jobs on FluentScheduler's static JobManager, and removes
 * them again by company or by schedule. AddJob first clears the task's old jobs, then asks GetJob
 * for a job object of the task's type, and then registers it as a one-time run, a monthly
 * recurrence or one weekly job per selected day. The JobManager is shared by the whole process, so
 * every method here reads and changes the same registrations. Job names are the only link between
 * a task and its registrations, so AddJob, AddWeekDayTask, RemoveJob and CompanyDeleted must build
 * the same prefixes.
 */
using GalleLin.Common;
using FluentScheduler;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ServerCommon;
using System;
using System.Linq;
using System.Collections.Generic;
using GalleLin.Services.Scheduler.Interfaces;
using DayOfWeek = System.DayOfWeek;

namespace GalleLin.Services.Scheduler.Schedules
{
    /// <summary>
    /// Registers each company's scheduled tasks with the static FluentScheduler JobManager. Job
    /// names follow "{CompanyID}_{ScheduleID}_" with the weekday appended for weekly tasks, and
    /// removal relies on these prefixes.
    /// </summary>
    public class SchedulerHelper : ISchedulerHelper
    {
        /// <summary>
        /// Stop never resets this flag, so once this instance has initialized the JobManager, later
        /// Initialize calls do nothing, even after Stop.
        /// </summary>
        private bool JobManagerInitialized = false;
        /// <summary>
        /// The logger, the scope factory and the violation sender are passed into the schedule
        /// objects that GetJob builds. Only LicenseViolationSchedule receives the sender.
        /// </summary>
        private readonly Common.Interfaces.ILoggerAdapter<SchedulerHelper> logger;
        IServiceScopeFactory factory;
        private readonly ILicenseViolationTaskSender violationTaskSender;

        public SchedulerHelper(Common.Interfaces.ILoggerAdapter<SchedulerHelper> logger, IServiceScopeFactory factory,
            ILicenseViolationTaskSender violationTaskSender)
            

        {
            this.logger = logger;
            this.factory = factory;
            this.violationTaskSender = violationTaskSender;
        }

        /// <summary>
        /// Replaces any existing registration of this schedule, so calling it again after an edit
        /// is the way to update a task. A disabled or unknown task ends up with no jobs at all.
        /// </summary>
        public void AddJob(int CompanyID, ScheduledTask schedule)
        {
            // GetJob copies task.CompanyID into the job it builds, so the company must be stamped
            // on the task before that call. Without this line, the job would carry whatever
            // company the caller left on the task.
            schedule.CompanyID = CompanyID;

            // The zone is resolved only after the job has been built, so an unsupported task type
            // never reaches the time-zone lookup.
            TimeZoneInfo timeZone;
            // The removal runs before the enabled check, so disabling a task and calling AddJob
            // unregisters it.
            RemoveJob(CompanyID, schedule.ID);

            if (!schedule.Enabled)
                return;

            // The job is built before any date checks. One job object serves all registrations of
            // this task, including every weekday job.
            var job = GetJob(schedule);

            // GetJob returns null only from its default branch, which means a task type with no
            // schedule class. The old jobs were already removed by then, so such a task ends up
            // with no registration.
            if (job is null)
            {
                logger.LogError("Unknown scheduler type:" + schedule.ToJson());
                return;
            }

            // An empty zone falls back to server local time. An unknown zone id makes
            // FindSystemTimeZoneById throw, and the old jobs are already removed by then.
            if(string.IsNullOrEmpty(schedule.TimeZone))
                timeZone = TimeZoneInfo.Local;
            else
                timeZone = TimeZoneInfo.FindSystemTimeZoneById(schedule.TimeZone);

            if (schedule.ScheduleType == Common.ScheduleType.OnceAt)
            {
                // A start time that falls in a daylight-saving gap, or one already in the past in
                // the task's zone, is dropped without logging.
                if (timeZone.IsInvalidTime(schedule.OnceAtSchedule.StartAt))
                    return;
                // The current time is converted with the task's zone before it is compared with
                // StartAt. For example, a StartAt of 09:00 with a local time of 09:05 in that zone
                // makes the task return without adding any job.
                if (Converter.ToControllerTime(DateTime.Now, timeZone) > schedule.OnceAtSchedule.StartAt)
                    return;
                // NonReentrant keeps a new run from starting while the previous run of the same
                // schedule is still going.
                JobManager.AddJob(job, (s) =>
                {
                    // Once-at and monthly jobs end the name with "_" and no weekday, so
                    // RemoveJob's prefix "{CompanyID}_{ScheduleID}_" matches them exactly.
                    s.WithName($"{CompanyID}_{schedule.ID}_");
                    // The zone is set on the schedule so that FluentScheduler reads StartAt in the
                    // company's zone rather than the server's zone.
                    s.TimeZone = timeZone;
                    s.NonReentrant().ToRunOnceAt(schedule.OnceAtSchedule.StartAt);
                });

                // The schedule is read back by the exact name it was given above, and its NextRun
                // is logged at warning level.
                logger.LogWarning($"Schedule {schedule.ID} Next run at:{JobManager.GetSchedule($"{CompanyID}_{schedule.ID}_").NextRun}");
            }
            else
            {
                // "Today" is taken in the task's zone, so an end date compares against the
                // company's local date rather than the server's.
                DateTime today = Converter.ToControllerTime(DateTime.Today, timeZone).Date;
                // When NoEndDate is set, EndDate is ignored, both here and where the end of the
                // registration is set.
                if (!schedule.PeriodicSchedule.NoEndDate)
                {
                    // Only the date parts are compared. An end date of today in the company's zone
                    // still registers the job, while an end date of yesterday returns with no job.
                    if (schedule.PeriodicSchedule.EndDate.Date < today)
                        return;
                }
               
                // Monthly recurrence. Daily here means a fixed day of the month; otherwise the
                // task runs on the Nth weekday of every Month-th month.
                if (schedule.PeriodicSchedule.IsRunOnDayOfMonth)
                {
                    if (schedule.PeriodicSchedule.RecurrenceType == RecurrenceType.Daily)
                    {
                        // Each recurrence has three occurrence modes: OnceAt runs once at AtTime
                        // on each matching day, EveryHours repeats by hours, and the final else
                        // repeats by minutes. The else branch also catches any Occur value other
                        // than these two.
                        if (schedule.PeriodicSchedule.Occur == OccurType.OnceAt)
                        {
                            // Every month, on day RunOnDayOfMonth, at the hour, minute and second
                            // of AtTime. The date part of AtTime is not used.
                            JobManager.AddJob(job, (s) =>
                            {
                                s.WithName($"{CompanyID}_{schedule.ID}_");
                                // StartDate and EndDate limit the span of days in which the
                                // recurrence may fire.
                                s.StartDate = schedule.PeriodicSchedule.StartDate;
                                // With no end date, MaxValue stands in so the job never expires.
                                s.EndDate = schedule.PeriodicSchedule.NoEndDate ? DateTime.MaxValue : schedule.PeriodicSchedule.EndDate;
                                s.TimeZone = timeZone;
                                s.NonReentrant()
                                    .ToRunEvery(1).Months().On((int)schedule.PeriodicSchedule.RunOnDayOfMonth)
                                    .At(schedule.PeriodicSchedule.AtTime.Hour, schedule.PeriodicSchedule.AtTime.Minute, schedule.PeriodicSchedule.AtTime.Second);
                            });

                            logger.LogWarning($"Schedule {schedule.ID} Next run at:{JobManager.GetSchedule($"{CompanyID}_{schedule.ID}_").NextRun}");
                        }
                        else if (schedule.PeriodicSchedule.Occur == OccurType.EveryHours)
                        {
                            // EveryTimePeriod is passed as the step. Only the time-of-day parts of
                            // OccurFrom and OccurTo are used, so their dates do not matter. For
                            // example, a step of 2 with a window from 08:00:00 to 18:00:00 is
                            // passed as 2, 8, 0, 0, 18, 0, 0.
                            JobManager.AddJob(job, (s) =>
                            {
                                s.WithName($"{CompanyID}_{schedule.ID}_");
                                s.StartDate = schedule.PeriodicSchedule.StartDate;
                                s.EndDate = schedule.PeriodicSchedule.NoEndDate ? DateTime.MaxValue : schedule.PeriodicSchedule.EndDate;
                                s.TimeZone = timeZone;
                                s.NonReentrant()
                                    .ToRunEvery(1).Months().On((int)schedule.PeriodicSchedule.RunOnDayOfMonth)
                                    .EveryHour(
                                    (int)schedule.PeriodicSchedule.EveryTimePeriod,
                                    schedule.PeriodicSchedule.OccurFrom.Hour, schedule.PeriodicSchedule.OccurFrom.Minute, schedule.PeriodicSchedule.OccurFrom.Second,
                                    schedule.PeriodicSchedule.OccurTo.Hour, schedule.PeriodicSchedule.OccurTo.Minute, schedule.PeriodicSchedule.OccurTo.Second);
                            });

                            logger.LogWarning($"Schedule {schedule.ID} Next run at:{JobManager.GetSchedule($"{CompanyID}_{schedule.ID}_").NextRun}");
                        }
                        else
                        {
                            // The same window is used as in the hourly branch, but EveryTimePeriod
                            // is passed to EveryMinutes, so a value of 15 means a step of 15
                            // minutes.
                            JobManager.AddJob(job, (s) =>
                            {
                                s.WithName($"{CompanyID}_{schedule.ID}_");
                                s.StartDate = schedule.PeriodicSchedule.StartDate;
                                s.EndDate = schedule.PeriodicSchedule.NoEndDate ? DateTime.MaxValue : schedule.PeriodicSchedule.EndDate;
                                s.TimeZone = timeZone;
                                s.NonReentrant()
                                    .ToRunEvery(1).Months().On((int)schedule.PeriodicSchedule.RunOnDayOfMonth)
                                    .EveryMinutes(
                                    (int)schedule.PeriodicSchedule.EveryTimePeriod,
                                    schedule.PeriodicSchedule.OccurFrom.Hour, schedule.PeriodicSchedule.OccurFrom.Minute, schedule.PeriodicSchedule.OccurFrom.Second,
                                    schedule.PeriodicSchedule.OccurTo.Hour, schedule.PeriodicSchedule.OccurTo.Minute, schedule.PeriodicSchedule.OccurTo.Second);
                            });

                            logger.LogWarning($"Schedule {schedule.ID} Next run at:{JobManager.GetSchedule($"{CompanyID}_{schedule.ID}_").NextRun}");
                        }

                    }
                    else
                    {
                        if (schedule.PeriodicSchedule.Occur == OccurType.OnceAt)
                        {
                            // Months(Month) sets the gap between months, and OnWeek picks the
                            // DayNumber-th DayOfWeek. For example, Month 3, DayNumber 2 and
                            // Tuesday give the second Tuesday of every third month.
                            JobManager.AddJob(job, (s) =>
                            {
                                s.WithName($"{CompanyID}_{schedule.ID}_");
                                s.StartDate = schedule.PeriodicSchedule.StartDate;
                                s.EndDate = schedule.PeriodicSchedule.NoEndDate ? DateTime.MaxValue : schedule.PeriodicSchedule.EndDate;
                                s.TimeZone = timeZone;
                                s.NonReentrant()
                                    .ToRunEvery(1).Months((int)schedule.PeriodicSchedule.Month).OnWeek((int)schedule.PeriodicSchedule.DayNumber, schedule.PeriodicSchedule.DayOfWeek)
                                    .At(schedule.PeriodicSchedule.AtTime.Hour, schedule.PeriodicSchedule.AtTime.Minute, schedule.PeriodicSchedule.AtTime.Second);
                            });

                            logger.LogWarning($"Schedule {schedule.ID} Next run at:{JobManager.GetSchedule($"{CompanyID}_{schedule.ID}_").NextRun}");
                        }
                        else if (schedule.PeriodicSchedule.Occur == OccurType.EveryHours)
                        {
                            // This is the weekday-of-month recurrence with the hourly window, and
                            // it takes the same parameters as the day-of-month hourly branch.
                            JobManager.AddJob(job, (s) =>
                            {
                                s.WithName($"{CompanyID}_{schedule.ID}_");
                                s.StartDate = schedule.PeriodicSchedule.StartDate;
                                s.EndDate = schedule.PeriodicSchedule.NoEndDate ? DateTime.MaxValue : schedule.PeriodicSchedule.EndDate;
                                s.TimeZone = timeZone;
                                s.NonReentrant()
                                    .ToRunEvery(1).Months((int)schedule.PeriodicSchedule.Month).OnWeek((int)schedule.PeriodicSchedule.DayNumber, schedule.PeriodicSchedule.DayOfWeek)
                                    .EveryHour(
                                    (int)schedule.PeriodicSchedule.EveryTimePeriod,
                                    schedule.PeriodicSchedule.OccurFrom.Hour, schedule.PeriodicSchedule.OccurFrom.Minute, schedule.PeriodicSchedule.OccurFrom.Second,
                                    schedule.PeriodicSchedule.OccurTo.Hour, schedule.PeriodicSchedule.OccurTo.Minute, schedule.PeriodicSchedule.OccurTo.Second);
                            });

                            logger.LogWarning($"Schedule {schedule.ID} Next run at:{JobManager.GetSchedule($"{CompanyID}_{schedule.ID}_").NextRun}");
                        }
                        else
                        {
                            // This is the weekday-of-month recurrence with the minute window. It
                            // is reached for any Occur other than OnceAt and EveryHours.
                            JobManager.AddJob(job, (s) =>
                            {
                                s.WithName($"{CompanyID}_{schedule.ID}_");
                                s.StartDate = schedule.PeriodicSchedule.StartDate;
                                s.EndDate = schedule.PeriodicSchedule.NoEndDate ? DateTime.MaxValue : schedule.PeriodicSchedule.EndDate;
                                s.TimeZone = timeZone;
                                s.NonReentrant()
                                    .ToRunEvery(1).Months((int)schedule.PeriodicSchedule.Month).OnWeek((int)schedule.PeriodicSchedule.DayNumber, schedule.PeriodicSchedule.DayOfWeek)
                                    .EveryMinutes(
                                    (int)schedule.PeriodicSchedule.EveryTimePeriod,
                                    schedule.PeriodicSchedule.OccurFrom.Hour, schedule.PeriodicSchedule.OccurFrom.Minute, schedule.PeriodicSchedule.OccurFrom.Second,
                                    schedule.PeriodicSchedule.OccurTo.Hour, schedule.PeriodicSchedule.OccurTo.Minute, schedule.PeriodicSchedule.OccurTo.Second);
                            });

                            logger.LogWarning($"Schedule {schedule.ID} Next run at:{JobManager.GetSchedule($"{CompanyID}_{schedule.ID}_").NextRun}");
                        }
                    }
                }
                else
                {
                    // A weekly task becomes one job per selected day. If no days are selected, the
                    // task is left with no jobs.
                    if (schedule.PeriodicSchedule.Sunday)
                    {
                        // For company 5 and schedule 9, selecting Monday and Friday gives two jobs
                        // named "5_9_Monday" and "5_9_Friday". The enum name of the day forms the
                        // suffix.
                        AddWeekDayTask(job, CompanyID, DayOfWeek.Sunday, schedule, timeZone);
                    }
                    if (schedule.PeriodicSchedule.Monday)
                    {
                        AddWeekDayTask(job, CompanyID, DayOfWeek.Monday, schedule, timeZone);
                    }
                    if (schedule.PeriodicSchedule.Tuesday)
                    {
                        AddWeekDayTask(job, CompanyID, DayOfWeek.Tuesday, schedule, timeZone);
                    }
                    if (schedule.PeriodicSchedule.Wednesday)
                    {
                        AddWeekDayTask(job, CompanyID, DayOfWeek.Wednesday, schedule, timeZone);
                    }
                    if (schedule.PeriodicSchedule.Thursday)
                    {
                        AddWeekDayTask(job, CompanyID, DayOfWeek.Thursday, schedule, timeZone);
                    }
                    if (schedule.PeriodicSchedule.Friday)
                    {
                        AddWeekDayTask(job, CompanyID, DayOfWeek.Friday, schedule, timeZone);
                    }
                    if (schedule.PeriodicSchedule.Saturday)
                    {
                        AddWeekDayTask(job, CompanyID, DayOfWeek.Saturday, schedule, timeZone);
                    }
                }
            }
        }

        /// <summary>
        /// The weekday suffix keeps each day's job name unique; without it the jobs for one task
        /// would share a name.
        /// </summary>
        private void AddWeekDayTask(IJob job, int CompanyID, System.DayOfWeek day, ScheduledTask schedule, TimeZoneInfo timeZone)
        {
            // This uses the same three occurrence modes as the monthly branches. The end-date
            // check and the time-zone lookup were already done by AddJob, so this method only
            // registers the job.
            if (schedule.PeriodicSchedule.Occur == OccurType.OnceAt)
            {
                JobManager.AddJob(job, (s) =>
                {
                    // The name must keep the "{CompanyID}_{ScheduleID}_" prefix, or RemoveJob and
                    // CompanyDeleted will no longer find this weekday job.
                    s.WithName($"{CompanyID}_{schedule.ID}_{day}");
                    s.TimeZone = timeZone;
                    s.StartDate = schedule.PeriodicSchedule.StartDate;
                    s.EndDate = schedule.PeriodicSchedule.NoEndDate ? DateTime.MaxValue : schedule.PeriodicSchedule.EndDate;
                    s.NonReentrant()
                        .ToRunEvery(1).Weeks().On(day)
                        .At(schedule.PeriodicSchedule.AtTime.Hour, schedule.PeriodicSchedule.AtTime.Minute, schedule.PeriodicSchedule.AtTime.Second);
                });

                // The read-back uses the day-suffixed name, because weekly tasks never register
                // the bare prefix as a name.
                logger.LogWarning($"Schedule {schedule.ID} Next run at:{JobManager.GetSchedule($"{CompanyID}_{schedule.ID}_{day}").NextRun}");
            }
            else if (schedule.PeriodicSchedule.Occur == OccurType.EveryHours)
            {
                // This is the weekly form of the hourly window: on this day only, it repeats
                // EveryTimePeriod hours between the time-of-day parts of OccurFrom and OccurTo.
                JobManager.AddJob(job, (s) =>
                {
                    s.WithName($"{CompanyID}_{schedule.ID}_{day}");
                    s.StartDate = schedule.PeriodicSchedule.StartDate;
                    s.EndDate = schedule.PeriodicSchedule.NoEndDate ? DateTime.MaxValue : schedule.PeriodicSchedule.EndDate;
                    s.TimeZone = timeZone;
                    s.NonReentrant()
                        .ToRunEvery(1).Weeks().On(day)
                        .EveryHour(
                        (int)schedule.PeriodicSchedule.EveryTimePeriod,
                        schedule.PeriodicSchedule.OccurFrom.Hour, schedule.PeriodicSchedule.OccurFrom.Minute, schedule.PeriodicSchedule.OccurFrom.Second,
                        schedule.PeriodicSchedule.OccurTo.Hour, schedule.PeriodicSchedule.OccurTo.Minute, schedule.PeriodicSchedule.OccurTo.Second);
                });

                logger.LogWarning($"Schedule {schedule.ID} Next run at:{JobManager.GetSchedule($"{CompanyID}_{schedule.ID}_{day}").NextRun}");
            }
            else
            {
                // This is the weekly form of the minute window, reached for any Occur other than
                // OnceAt and EveryHours.
                JobManager.AddJob(job, (s) =>
                {
                    s.WithName($"{CompanyID}_{schedule.ID}_{day}");
                    s.StartDate = schedule.PeriodicSchedule.StartDate;
                    s.EndDate = schedule.PeriodicSchedule.NoEndDate ? DateTime.MaxValue : schedule.PeriodicSchedule.EndDate;
                    s.TimeZone = timeZone;
                    s.NonReentrant()
                        .ToRunEvery(1).Weeks().On(day)
                        .EveryMinutes(
                        (int)schedule.PeriodicSchedule.EveryTimePeriod,
                        schedule.PeriodicSchedule.OccurFrom.Hour, schedule.PeriodicSchedule.OccurFrom.Minute, schedule.PeriodicSchedule.OccurFrom.Second,
                        schedule.PeriodicSchedule.OccurTo.Hour, schedule.PeriodicSchedule.OccurTo.Minute, schedule.PeriodicSchedule.OccurTo.Second);
                });

                logger.LogWarning($"Schedule {schedule.ID} Next run at:{JobManager.GetSchedule($"{CompanyID}_{schedule.ID}_{day}").NextRun}");
            }
        }

        /// <summary>
        /// Removes every job whose name starts with the company prefix, across all of that
        /// company's schedules and weekdays.
        /// </summary>
        public void CompanyDeleted(int CompanyID)
        {
            // The trailing "_" keeps company 1 from matching company 12's jobs.
            foreach (var item in JobManager.AllSchedules.Where(x => x.Name.StartsWith($"{CompanyID}_")).ToArray())
            {
                // The matches were copied with ToArray before the loop, so removing jobs does not
                // change the sequence being walked.
                JobManager.RemoveJob(item.Name);
            }
        }

        /// <summary>
        /// JobManager is static; the flag keeps this instance from initializing it twice.
        /// </summary>
        public void Initialize()
        {
            if (!JobManagerInitialized)
            {
                // The registry holds no schedules of its own. Every job is added later through
                // AddJob.
                JobManager.Initialize(new Registry());
                JobManagerInitialized = true;
            }
        }

        /// <summary>
        /// AddJob calls this on every registration, and for a new task it finds nothing to remove.
        /// For company 5, schedule 1 gives the prefix "5_1_", which matches "5_1_" and "5_1_Monday"
        /// but not "5_12_".
        /// </summary>
        public void RemoveJob(int CompanyID, int ScheduleID)
        {
            // The trailing "_" in the prefix keeps schedule 1 from also removing schedule 12, and
            // it still matches every weekday job of the task.
            foreach (var item in JobManager.AllSchedules.Where(x => x.Name.StartsWith($"{CompanyID}_{ScheduleID}_")).ToArray())
            {
                // The snapshot taken with ToArray keeps the removals from changing the sequence
                // being enumerated.
                JobManager.RemoveJob(item.Name);
            }
        }

        public void Stop()
        {
            // Stopping the timer first keeps a run from starting while the jobs are being cleared.
            JobManager.Stop();
            // After this, no jobs are registered. Tasks have to be added again through AddJob, and
            // Initialize on this same instance will not call JobManager.Initialize again.
            JobManager.RemoveAllJobs();
        }


        /// <summary>
        /// Builds a new job instance for each registration. It returns null for task types this
        /// scheduler does not handle.
        /// </summary>
        private IJob GetJob(ScheduledTask task)
        {
            // Each case sets this to its own subclass, and the fields shared by every type are
            // filled in after the switch.
            BaseSchedule schedule;
            switch (task.TaskType)
            {
                case ScheduleTaskType.DatabaseBackup:
                    // The database name is passed to the constructor here, and is also assigned to
                    // DatabaseName after the switch.
                    var dbBackup = new DatabaseBackupSchedule(logger, factory, task.Database);
                    // Images are included unless the parameter says otherwise.
                    if (task.Parameters.ContainsKey("IncludeImages"))
                        dbBackup.IncludeCardholderImages = Converter.ToBoolean(task.Parameters["IncludeImages"]);
                    else
                        dbBackup.IncludeCardholderImages = true;
                    // Without this key, FileNamePrefix keeps whatever value the
                    // DatabaseBackupSchedule class gives it.
                    if (task.Parameters.ContainsKey("FileNamePrefix"))
                        dbBackup.FileNamePrefix = task.Parameters["FileNamePrefix"];

                    schedule = dbBackup;
                    break;
                case ScheduleTaskType.OperatorCommand:
                    schedule = GetOperatorCommandSchedule(task);
                    break;
                case ScheduleTaskType.Report:
                // Both task types lead to the same report schedule.
                case ScheduleTaskType.Reports:
                    schedule = GetReportSchedule(task);
                    break;
                case ScheduleTaskType.HistoricalLogArchiving:
                    var archive = new HistoricalLogArchiveSchedule(logger, factory);
                    // Months and Days are each set only when their key is present, and 3 is passed
                    // as the second argument to the converter. Without the key, the property keeps
                    // its class value.
                    if (task.Parameters.ContainsKey("Months"))
                        archive.Months = Converter.ToInt32(task.Parameters["Months"], 3);
                    if (task.Parameters.ContainsKey("Days"))
                        archive.Days = Converter.ToInt32(task.Parameters["Days"], 3);
                    schedule = archive;
                    break;

                case ScheduleTaskType.NewDateStarted:
                    schedule = new NewDateStartedSchedule(logger, factory);
                    break;
                case ScheduleTaskType.SearchChanges:
                    schedule = new SearchChangesSchedule(logger, factory);
                    break;

                case ScheduleTaskType.FENRIVEXCardholderSynchronization:
                    schedule = new FENRIVEXCardholderSynchronizationSchedule(logger, factory);
                    break;

                case ScheduleTaskType.LicenseViolationSearch:
                    schedule = new LicenseViolationSchedule(logger, factory, violationTaskSender);
                    break;

                case ScheduleTaskType.CheckLicenseOnline:
                    schedule = new CheckLicenseOnlineSchedule(logger, factory);
                    break;

                default:
                    return null;
            }

            // These fields are set the same way for every task type. CompanyID comes from the
            // value that AddJob stamped on the task.
            schedule.DatabaseName = task.Database;
            schedule.CompanyID = task.CompanyID;
            schedule.ScheduleID = task.ID;
            // Only once-at tasks can ask to remove themselves after a successful run.
            schedule.RemoveAfterExecute = task.ScheduleType == ScheduleType.OnceAt ? task.OnceAtSchedule.DeleteOnSuccess : false;

            return schedule;
        }

        private BaseSchedule GetReportSchedule(ScheduledTask task)
        {
            // The report schedule receives the whole task, rather than only the parsed parameters
            // that other schedule types get.
            return new ReportExecutionSchedule(logger, factory, task);
        }

        /// <summary>
        /// Device entries on the task take precedence. Without them, one command is built per
        /// ObjectID parameter value, defaulting to the single object 0; for example, ObjectID "5,7"
        /// gives two commands.
        /// </summary>
        private BaseSchedule GetOperatorCommandSchedule(ScheduledTask task)
        {

            // Commands begins empty here and gets one entry for each device or object ID below.
            var schedule = new OperatorCommandSchedule(logger, factory, task.Database);
            // The single object 0 stands as the target only when no ObjectID parameter is given.
            var objectIDs = new List<int>
            {
                0
            };

            if (task.Parameters.ContainsKey("ObjectID"))
            {
                // The default 0 is cleared so that the parsed list replaces it instead of being
                // added to it. If the parameter parses to no numbers, the object-ID branch builds
                // no commands.
                objectIDs.Clear();
                objectIDs.AddRange(Converter.StringToArrayOfInt(task.Parameters["ObjectID"]));
            }

            // In the device branch, a missing CommandID leaves every command set to None.
            var cmd = Common.HardwareCommands.None;
            if (task.Parameters.ContainsKey("CommandID"))
            {
                cmd = Converter.ToEnum<Common.HardwareCommands>(task.Parameters["CommandID"]);
            }

            // When devices are present, the ObjectID and ObjectType parameters are ignored. Each
            // device gives one command with its own object ID, object type and hardware type.
            if (task.ScheduleDevices != null && task.ScheduleDevices.Count > 0)
            {
                foreach (var item in task.ScheduleDevices)
                {

                    var commandMessage = new Common.CommandMessage();
                    commandMessage.CommandID = cmd;
                    commandMessage.HardwareType = item.HardwareType;
                    commandMessage.ObjectID = item.ObjectID;
                    commandMessage.ObjectType = item.ObjectType;
                    commandMessage.CompanyID = task.CompanyID;

                    schedule.Commands.Add(commandMessage);

                }
            }
            else
            {
                // There is one command per object ID, and each one gets the same command, object
                // type and company.
                foreach (var x in objectIDs)
                {
                    var commandMessage = new Common.CommandMessage();
                    // Without a CommandID parameter, the command keeps the CommandMessage default
                    // instead of None.
                    if (task.Parameters.ContainsKey("CommandID"))
                    {
                        commandMessage.CommandID = cmd;
                    }

                    commandMessage.ObjectID = x;

                    // The hardware type is derived from the object type. Without an ObjectType
                    // parameter, both keep their CommandMessage defaults.
                    if (task.Parameters.ContainsKey("ObjectType"))
                    {
                        commandMessage.ObjectType = Converter.ToEnum<Common.ObjectType>(task.Parameters["ObjectType"]);
                        commandMessage.HardwareType = Converter.ObjectType2HardwareType(commandMessage.ObjectType);
                    }
                    commandMessage.CompanyID = task.CompanyID;

                    schedule.Commands.Add(commandMessage);
                }

            }

            return schedule;
        }
    }
}
