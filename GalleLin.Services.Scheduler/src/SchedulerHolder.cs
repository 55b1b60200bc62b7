/*
 * Keeps each company's scheduled jobs in step with its database and serves an HTML status page of
 * the registered jobs. Start reads every company from the master database and sets the
 * multi-company flag. It then builds each company's job list through the private CompanyAdded:
 * stored schedules first, then the optional FENRIVEX sync (ID -4), then built-in tasks with IDs -1
 * to -3, registering only enabled tasks with schedulerHelper. ScheduleChanged, ScheduleDeleted,
 * CompanyDeleted and EmergencyModeChanged later add or remove single jobs by company and schedule
 * ID. Most public methods log an ExecutionException marked visible to the user at information
 * level and any other failure at error level, then rethrow.
 */
using FluentScheduler;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumMaster;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumMaster;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Services.Scheduler.Interfaces;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using PublicConst = GalleLin.Common.PublicConst;
using CustomerOption = GalleLin.Common.CustomerOption;

namespace GalleLin.Services.Scheduler
{
    public class SchedulerHolder : ISchedule, IService, IStartStop
    {
        private readonly ILoggerAdapter<SchedulerHolder> logger;
        private readonly ISchedulerTaskHelper schedulerTaskHelper;
        /// <summary>
        /// Each public call that needs data creates its own DI scope from this factory, so database
        /// objects are never kept between calls.
        /// </summary>
        private readonly IServiceScopeFactory factory;
        private readonly ISchedulerHelper schedulerHelper;
        private readonly ILicense license;
        /// <summary>
        /// Written only by Start: it is true when the master database lists more than one company.
        /// AddPredefinedTasks reads it to leave out the licence check task. A company added later
        /// through the public CompanyAdded sees the value set at the last Start.
        /// </summary>
        private bool MultiCustomerMode = false;
        private readonly IWebConsole webConsole;
        private readonly IConfiguration configuration;
        /// <summary>
        /// Interval in minutes of the built-in search-changes task (ID -2), fixed when the object
        /// is constructed.
        /// </summary>
        private readonly short RunTaskSearchChangesEveryMinutes;

        public SchedulerHolder(ILoggerAdapter<SchedulerHolder> logger, ISchedulerTaskHelper schedulerTaskHelper,
            IServiceScopeFactory factory, ISchedulerHelper schedulerHelper,
            ILicense license, IWebConsole webConsole, IConfiguration configuration)
        {
            this.logger = logger;
            this.schedulerTaskHelper = schedulerTaskHelper;
            this.factory = factory;
            this.schedulerHelper = schedulerHelper;
            this.license = license;
            this.webConsole = webConsole;
            this.configuration = configuration;

            // Read once from configuration, with 3 passed to Converter as the fallback value. A
            // changed setting only takes effect after a new instance is constructed.
            RunTaskSearchChangesEveryMinutes = Converter.ToInt16(configuration["Ultra:Scheduler:RunTaskSearchChangesEveryMinutes"], 3);
        }

        /// <summary>
        /// Resolves the company's database name through the master database, then loads its jobs
        /// through the private overload. The scope lives until that overload returns, so the
        /// IMillenniumNet taken from it stays valid for the whole load.
        /// </summary>
        public async Task CompanyAdded(int CompanyID)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(CompanyAdded))}({CompanyID}); called");
            try
            {
                using var scope = factory.CreateScope();
                var o = scope.ServiceProvider.GetService<IMillenniumMaster>();
                await o.OpenAsync().ConfigureAwait(false);

                // An empty company list and a row with a null or empty database name both lead to
                // the same user-visible "not found" error.
                var DatabaseName = (await o.Companies_GetListAsync(CompanyID).ConfigureAwait(false)).FirstOrDefault()?.DatabaseName;
                if (string.IsNullOrEmpty(DatabaseName))
                    throw new ExecutionException($"Company with ID={CompanyID} not found", true);

                var o1 = scope.ServiceProvider.GetService<IMillenniumNet>();
                await CompanyAdded(o1, CompanyID, DatabaseName).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // A user-visible ExecutionException is an expected condition such as a missing
                // company, so it is logged at information level; every other failure is logged as
                // an error.
                if (e is ExecutionException)
                {
                    if ((e as ExecutionException).IsVisibleToUser)
                        logger.LogInformation(e, $"{Helpers.GetMethodFullName(this, nameof(CompanyAdded))}({CompanyID});");
                    else
                        logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(CompanyAdded))}({CompanyID});");
                }
                else
                    logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(CompanyAdded))}({CompanyID});");
                // The bare throw keeps the original stack trace, and the caller still sees the
                // failure after it has been logged.
                throw;
            }
        }

        /// <summary>
        /// Builds the nightly FENRIVEX cardholder sync task (ID -4). It returns null when the licence
        /// lacks the FENRIVEX feature or either customer option is off. It also returns null when
        /// reading the options fails; that error is logged but not rethrown, so the company's other
        /// jobs still load.
        /// </summary>
        private async Task <ScheduledTask> GetFenrivexCardholderSynchronizationSchedule(IMillenniumNet millenniumNet, int CompanyID, string DatabaseName, string timeZone)
        {
            // The licence is checked per company before any database read, so an unlicensed
            // company never touches the option tables.
            var l = new LicenseInfo(license.GetLicense(CompanyID));
            if (!l.IsFeatureEnabled(OptionalFeatures.FENRIVEX))
                return null;

            var v = false;
            try
            {
                // The sync option is only read when ExtraFeaturesEnabled is true. A missing option
                // row gives "false", which leaves the sync off.
                v = Converter.ToBoolean((await millenniumNet.CustomerOptions_GetListAsync(CustomerOption.ExtraFeaturesEnabled)).FirstOrDefault()?.Value ?? "false");
                if (v)
                    v = Converter.ToBoolean((await millenniumNet.CustomerOptions_GetListAsync(CustomerOption.FENRIVEXCardholdersSynchronizationEnabled)).FirstOrDefault()?.Value ?? "false");
            }
            catch (ExecutionException e)
            {
                logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(GetFenrivexCardholderSynchronizationSchedule))}({CompanyID});");
                return null;
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(GetFenrivexCardholderSynchronizationSchedule))}({CompanyID});");
                return null;
            }

            if (!v)
                return null;

            // ID -4 is the fixed ID that ScheduleChanged uses to rebuild this job. AtTime is 03:00
            // today plus a random 1 to 118 minutes. For example, Next returning 45 gives 03:45,
            // and the full range is 03:01 to 04:58.
            var fenrivexSynch = new ScheduledTask()
            {
                ID = -4,
                TaskType = ScheduleTaskType.FENRIVEXCardholderSynchronization,
                Enabled = true,
                TenantID = 0,
                Database = DatabaseName,
                ScheduleType = ScheduleType.Periodic,
                PeriodicSchedule =
                {
                    StartDate = DateTime.Now,
                    EndDate = PublicConst.MaxDateTime,
                    NoEndDate = true,
                    IsRunOnDayOfMonth = false,
                    Sunday = true,
                    Monday = true,
                    Tuesday = true,
                    Wednesday = true,
                    Thursday = true,
                    Friday = true,
                    Saturday = true,
                    Occur = OccurType.OnceAt,
                    AtTime = DateTime.Today.AddHours(3).AddMinutes(new Random().Next(1, 119)),
                }
            };
            fenrivexSynch.CompanyID = CompanyID;
            fenrivexSynch.TimeZone = timeZone;

            return fenrivexSynch;
        }

        /// <summary>
        /// Loads all jobs of one company into the scheduler. The order is stored schedules, then
        /// the optional FENRIVEX sync, then the built-in tasks. Only enabled tasks are registered.
        /// </summary>
        private async Task CompanyAdded(IMillenniumNet millenniumNet, int CompanyID, string DatabaseName)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(CompanyAdded))}({CompanyID}, {DatabaseName}); called");
            try
            {
                // The database is switched before opening because Start passes one shared
                // IMillenniumNet for all companies, so each call has to point it at its own
                // company first.
                millenniumNet.ChangeDatabase(DatabaseName);
                await millenniumNet.OpenAsync().ConfigureAwait(false);

                // The company's TimeZone option is used when present; an empty or missing value
                // falls back to the server's local time zone ID.
                var custType = await millenniumNet.CustomerOptions_GetListAsync(CustomerOption.TimeZone).ConfigureAwait(false);
                var timeZone = custType.FirstOrDefault()?.Value;
                if (string.IsNullOrEmpty(timeZone))
                    timeZone = TimeZoneInfo.Local.Id;

                var tasks = await schedulerTaskHelper.ReadSchedules(millenniumNet).ConfigureAwait(false);
                // Schedules read from the company database carry no company, so each one is
                // stamped with CompanyID before registration.
                tasks.ForEach(x => x.CompanyID = CompanyID);

                var fenrivexSeh = await GetFenrivexCardholderSynchronizationSchedule(millenniumNet, CompanyID, DatabaseName, timeZone);
                if (fenrivexSeh != null)
                    tasks.Add(fenrivexSeh);

                AddPredefinedTasks(tasks, CompanyID, DatabaseName, timeZone);
                // Stored schedules with Enabled false are read but not registered. The FENRIVEX
                // and built-in tasks are created with Enabled true, so they are always registered
                // when present in the list.
                tasks.ForEach(x => { if (x.Enabled) schedulerHelper.AddJob(CompanyID, x); });
            }
            catch (Exception e)
            {
                if (e is ExecutionException)
                {
                    if ((e as ExecutionException).IsVisibleToUser)
                        logger.LogInformation(e, $"{Helpers.GetMethodFullName(this, nameof(CompanyAdded))}({CompanyID});");
                    else
                        logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(CompanyAdded))}({CompanyID});");
                }
                else
                    logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(CompanyAdded))}({CompanyID});");
                // Start awaits this method in its company loop, so a failure here also stops the
                // companies after this one from loading.
                throw;
            }
        }

        /// <summary>
        /// Built-in task -1: runs once a day at 00:00:01, on every weekday, starting two days
        /// before today and with no end date.
        /// </summary>
        private ScheduledTask GetNewDateStartedSchedule(int CompanyID, string DatabaseName, string timeZone)
        {
            var newDateSch = new ScheduledTask()
            {
                ID = -1,
                TaskType = ScheduleTaskType.NewDateStarted,
                Enabled = true,
                TenantID = 0,
                Database = DatabaseName,
                ScheduleType = ScheduleType.Periodic,
                PeriodicSchedule =
                {
                    StartDate = DateTime.Today.AddDays(-2),
                    EndDate = PublicConst.MaxDateTime,
                    NoEndDate = true,
                    IsRunOnDayOfMonth = false,
                    Sunday = true,
                    Monday = true,
                    Tuesday = true,
                    Wednesday = true,
                    Thursday = true,
                    Friday = true,
                    Saturday = true,
                    Occur = OccurType.OnceAt,
                    AtTime = DateTime.Today.AddSeconds(1),
                },
                CompanyID = CompanyID,
                TimeZone = timeZone,
            };
            return newDateSch;
        }

        /// <summary>
        /// Built-in task -2: runs every RunTaskSearchChangesEveryMinutes minutes from 00:00:00 to
        /// 23:59:59 each day. With the fallback of 3 that gives 1440 / 3 = 480 runs a day.
        /// </summary>
        private ScheduledTask GetCardholdersSearchChangesSchedule(int CompanyID, string DatabaseName, string timeZone)
        {
            var sch = new ScheduledTask()
            {
                ID = -2,
                TaskType = ScheduleTaskType.SearchChanges,
                Enabled = true,
                TenantID = 0,
                Database = DatabaseName,
                ScheduleType = ScheduleType.Periodic,
                PeriodicSchedule =
                {
                    StartDate = DateTime.Today.AddDays(-2),
                    EndDate = PublicConst.MaxDateTime,
                    NoEndDate = true,
                    IsRunOnDayOfMonth = false,
                    Sunday = true,
                    Monday = true,
                    Tuesday = true,
                    Wednesday = true,
                    Thursday = true,
                    Friday = true,
                    Saturday = true,
                    Occur = OccurType.EveryMinutes,                    
                    EveryTimePeriod = RunTaskSearchChangesEveryMinutes,
                    OccurFrom = DateTime.Today,
                    OccurTo = DateTime.Today.AddDays(1).AddSeconds(-1),                    
                },
                CompanyID = CompanyID,
                TimeZone = timeZone,
            };            
            return sch;
        }

        /// <summary>
        /// Built-in task -3: runs every 5 minutes over the whole day, which gives 1440 / 5 = 288
        /// runs a day.
        /// </summary>
        private ScheduledTask GetCheckLicenseSchedule(int CompanyID, string DatabaseName, string timeZone)
        {
            var sch = new ScheduledTask()
            {
                ID = -3,
                TaskType = ScheduleTaskType.LicenseViolationSearch,
                Enabled = true,
                TenantID = 0,
                Database = DatabaseName,
                ScheduleType = ScheduleType.Periodic,
                PeriodicSchedule =
                {
                    StartDate = DateTime.Today.AddDays(-2),
                    EndDate = PublicConst.MaxDateTime,
                    NoEndDate = true,
                    IsRunOnDayOfMonth = false,
                    Sunday = true,
                    Monday = true,
                    Tuesday = true,
                    Wednesday = true,
                    Thursday = true,
                    Friday = true,
                    Saturday = true,
                    Occur = OccurType.EveryMinutes,
                    EveryTimePeriod = 5,
                    OccurFrom = DateTime.Today,
                    OccurTo = DateTime.Today.AddDays(1).AddSeconds(-1),
                },
                CompanyID = CompanyID,
                TimeZone = timeZone,
            };
            return sch;
        }

        /// <summary>
        /// Appends the built-in tasks after the stored and FENRIVEX ones. With a single company it
        /// adds -1, -2 and -3. With two or more companies each company gets only -1 and -2.
        /// </summary>
        private void AddPredefinedTasks(List<ScheduledTask> tasks, int CompanyID, string DatabaseName, string timeZone)
        {
            tasks.Add(GetNewDateStartedSchedule(CompanyID, DatabaseName, timeZone));
            tasks.Add(GetCardholdersSearchChangesSchedule(CompanyID, DatabaseName, timeZone));
            if (!MultiCustomerMode)
                tasks.Add(GetCheckLicenseSchedule(CompanyID, DatabaseName, timeZone));
        }

        /// <summary>
        /// Removes all of the company's jobs. The method is not async, so an exception from
        /// schedulerHelper reaches the caller directly at the call instead of through the returned
        /// task.
        /// </summary>
        public Task CompanyDeleted(int CompanyID)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(CompanyDeleted))}({CompanyID}); called");
            try
            {
                schedulerHelper.CompanyDeleted(CompanyID);
            }
            catch (Exception e)
            {
                if (e is ExecutionException)
                {
                    if ((e as ExecutionException).IsVisibleToUser)
                        logger.LogInformation(e, $"{Helpers.GetMethodFullName(this, nameof(CompanyDeleted))}({CompanyID});");
                    else
                        logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(CompanyDeleted))}({CompanyID});");
                }
                else
                    logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(CompanyDeleted))}({CompanyID});");
                throw;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reloads the jobs of one schedule. A positive ID reloads that stored schedule. Zero
        /// rereads all stored schedules. -4 rebuilds the FENRIVEX sync. Other negative IDs change
        /// nothing.
        /// </summary>
        public async Task ScheduleChanged(int CompanyID, int ScheduleID)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(ScheduleChanged))}({CompanyID}, {ScheduleID}); called");
            try
            {
                using var scope = factory.CreateScope();
                var o = scope.ServiceProvider.GetService<IMillenniumMaster>();
                await o.OpenAsync().ConfigureAwait(false);
                // The company is looked up again in the master database on every change, so a
                // company created after Start can still be resolved here.
                var l = (await o.Companies_GetListAsync(CompanyID).ConfigureAwait(false));
                var DatabaseName = l.FirstOrDefault()?.DatabaseName;
                if (string.IsNullOrEmpty(DatabaseName))
                    throw new ExecutionException($"Company with ID={CompanyID} not found", true);

                var o1 = scope.ServiceProvider.GetService<IMillenniumNet>();
                o1.ChangeDatabase(DatabaseName);
                await o1.OpenAsync().ConfigureAwait(false);

                if (ScheduleID > 0)
                {
                    // An empty result throws before RemoveJob is reached, so a job already
                    // registered under this ID stays in place.
                    var task = (await schedulerTaskHelper.ReadSchedules(o1, 0, null, ScheduleID).ConfigureAwait(false)).FirstOrDefault();
                    if (task == null)
                        throw new ExecutionException($"Task with ID={ScheduleID} not found", true);
                    task.CompanyID = CompanyID;
                    // The old job is removed first so that a re-added task does not run twice. A
                    // task that is now disabled ends up removed only.
                    schedulerHelper.RemoveJob(CompanyID, ScheduleID);
                    if (task.Enabled)
                        schedulerHelper.AddJob(CompanyID, task);
                }
                else if (ScheduleID == 0)
                {
                    // Zero re-registers every stored schedule read now. Built-in jobs with
                    // negative IDs are not touched, and jobs whose schedule no longer appears in
                    // the list are not removed by this branch.
                    var taskList = await schedulerTaskHelper.ReadSchedules(o1).ConfigureAwait(false);
                    foreach (var task in taskList)
                    {
                        task.CompanyID = CompanyID;
                        schedulerHelper.RemoveJob(CompanyID, task.ID);
                        if (task.Enabled)
                            schedulerHelper.AddJob(CompanyID, task);
                    }
                }
                else if (ScheduleID == -4)
                {
                    // The sync job is removed first. If the options or licence now turn the sync
                    // off, GetFenrivexCardholderSynchronizationSchedule returns null and no job is
                    // added back.
                    schedulerHelper.RemoveJob(CompanyID, ScheduleID);
                    var custType = await o1.CustomerOptions_GetListAsync(CustomerOption.TimeZone).ConfigureAwait(false);
                    var timeZone = custType.FirstOrDefault()?.Value;
                    if (string.IsNullOrEmpty(timeZone))
                        timeZone = TimeZoneInfo.Local.Id;

                    // The FENRIVEX job is rebuilt from scratch, so its 03:xx or 04:xx start time
                    // is drawn again at random.
                    var sh = await GetFenrivexCardholderSynchronizationSchedule(o1, CompanyID, DatabaseName, timeZone);
                    if (sh != null)
                        schedulerHelper.AddJob(CompanyID, sh);
                }
            }
            catch (Exception e)
            {
                if (e is ExecutionException)
                {
                    if ((e as ExecutionException).IsVisibleToUser)
                        logger.LogInformation(e, $"{Helpers.GetMethodFullName(this, nameof(ScheduleChanged))}({CompanyID}, {ScheduleID});");
                    else
                        logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(ScheduleChanged))}({CompanyID}, {ScheduleID});");
                }
                else
                    logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(ScheduleChanged))}({CompanyID}, {ScheduleID});");
                throw;
            }            
        }

        /// <summary>
        /// Only unregisters the job; the stored schedule is not read or changed.
        /// EmergencyModeChanged also calls this for door schedules that are missing or unlocked.
        /// </summary>
        public Task ScheduleDeleted(int CompanyID, int ScheduleID)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(ScheduleDeleted))}({CompanyID}, {ScheduleID}); called");
            try
            {
                schedulerHelper.RemoveJob(CompanyID, ScheduleID);
            }
            catch (Exception e)
            {
                if (e is ExecutionException)
                {
                    if ((e as ExecutionException).IsVisibleToUser)
                        logger.LogInformation(e, $"{Helpers.GetMethodFullName(this, nameof(ScheduleDeleted))}({CompanyID}, {ScheduleID});");
                    else
                        logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(ScheduleDeleted))}({CompanyID}, {ScheduleID});");
                }
                else
                    logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(ScheduleDeleted))}({CompanyID}, {ScheduleID});");
                throw;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// schedulerHelper is initialised before any job is added. The web monitor starts only
        /// after every company has loaded, so a failed load leaves it stopped.
        /// </summary>
        public async Task Start()
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(Start))}(); called");
            try
            {
                schedulerHelper.Initialize();
                using var scope = factory.CreateScope();
                var o = scope.ServiceProvider.GetService<IMillenniumMaster>();
                await o.OpenAsync().ConfigureAwait(false);

                var o1 = scope.ServiceProvider.GetService<IMillenniumNet>();
                var companies = await o.Companies_GetListAsync().ConfigureAwait(false);

                // Count is taken before the loop so that every company in this run sees the same
                // flag when AddPredefinedTasks decides on the licence task.
                MultiCustomerMode = companies.Count() > 1;

                // Companies are loaded one after another because they share the single
                // IMillenniumNet instance o1, and each load switches it to its own database.
                foreach (var company in companies)
                    await CompanyAdded(o1, company.ID, company.DatabaseName);

                //start web console monitor
                var port = Converter.ToInt32(configuration["Ultra:Scheduler:WebMonitorPort"], 0);
                if (port > 0)
                    webConsole.Start(port, GetWebResponse);
            }
            catch (Exception e)
            {
                if (e is ExecutionException)
                {
                    if ((e as ExecutionException).IsVisibleToUser)
                        logger.LogInformation(e, Helpers.GetMethodFullName(this, nameof(Start)) + ");");
                    else
                        logger.LogError(e, Helpers.GetMethodFullName(this, nameof(Start)) + "();");
                }
                else
                    logger.LogError(e, Helpers.GetMethodFullName(this, nameof(Start)) + "();");
                throw;
            }
        }

        /// <summary>
        /// One row of the status page: a single job together with the next run time of the schedule
        /// that holds it.
        /// </summary>
        class JobInfo
        {
            public int CompanyID { get; set; }
            public int ScheduleID { get; set; }
            public ScheduleTaskType TaskType { get; set; }
            public DateTime NextRun { get; set; }
            public bool IsRunning { get; set; }
        }

        /// <summary>
        /// Builds the status page that is served by the web console. It lists every job of every
        /// FluentScheduler schedule, then appends the active operators table.
        /// </summary>
        private string GetWebResponse()
        {
            var jobsInfo = new List<JobInfo>();
            // A schedule that holds several jobs produces one row per job, and every such row
            // shows the same NextRun.
            foreach (var s in JobManager.AllSchedules)
            {                
                foreach (var j in s.Jobs)
                    jobsInfo.Add(new JobInfo()
                    {
                        CompanyID = j.CompanyID,
                        IsRunning = j.IsRunning,
                        NextRun = s.NextRun,
                        ScheduleID = j.ScheduleID,
                        TaskType = j.TaskType,
                    });
            }

            var builder = new StringBuilder();
            builder.Append("<HTML>");
            builder.AppendLine("<BODY>");
            builder.AppendLine("<table border='1'>");

            builder.Append($"<tr>");
            builder.Append($"<td>Company ID</td>");
            builder.Append($"<td>Schedule ID</td>");
            builder.Append($"<td>Schedule Type</td>");
            builder.Append($"<td>Start Time</td>");
            builder.Append($"<td>Is Running</td>");
            builder.Append($"</tr>");
            // Rows are sorted by company, then schedule ID, then next run. Built-in jobs therefore
            // come first within a company, because their IDs are negative.
            foreach (var j in jobsInfo.OrderBy(c => c.CompanyID).ThenBy(c => c.ScheduleID).ThenBy(c => c.NextRun))
            {
                // Rows of jobs that are running are shown with a yellow background.
                if (j.IsRunning)
                    builder.Append($"<tr style='background-color: yellow;'>");
                else
                    builder.Append($"<tr>");
                builder.Append($"<td>{j.CompanyID}</td>");
                builder.Append($"<td>{j.ScheduleID}</td>");
                builder.Append($"<td>{j.TaskType}</td>");
                // NextRun is converted to the server's local time for display.
                builder.Append($"<td>{j.NextRun.ToLocalTime()}</td>");
                builder.Append($"<td>{j.IsRunning}</td>");
                builder.Append($"</tr>");
            }
            builder.Append($"</table>");

            // ILocalUserSession is taken from a new scope that is disposed when the page has been
            // built.
            using var scope = factory.CreateScope();
            var requiredService = scope.ServiceProvider.GetRequiredService<ILocalUserSession>();
            builder.Append(requiredService.GetActiveOperatorsTable());

            builder.Append("</BODY>");
            builder.Append("</HTML>");

            return builder.ToString();
        }

        /// <summary>
        /// Stops the scheduler before the web monitor. No exceptions are caught or logged here.
        /// </summary>
        public Task Stop()
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(Stop))}(); called");
            schedulerHelper.Stop();
            webConsole.Stop();
            return Task.CompletedTask;
        }

        public void TimerAction()
        {
        }

        /// <summary>
        /// Applies an emergency door command to the door's emergency schedules. A group is expanded
        /// into its door members; other object types change nothing.
        /// </summary>
        public async Task EmergencyModeChanged(HardwareCommands Command, int CompanyID, int ObjectID, ObjectType ObjectType)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this, nameof(EmergencyModeChanged))}({Command}, {CompanyID}, {ObjectID}, {ObjectType}); called");
            try
            {
                using var scope = factory.CreateScope();
                var o = scope.ServiceProvider.GetService<IMillenniumMaster>();
                await o.OpenAsync().ConfigureAwait(false);

                var DatabaseName = (await o.Companies_GetListAsync(CompanyID).ConfigureAwait(false)).FirstOrDefault()?.DatabaseName;
                if (string.IsNullOrEmpty(DatabaseName))
                    throw new ExecutionException($"Company with ID={CompanyID} not found", true);

                var o1 = scope.ServiceProvider.GetService<IMillenniumNet>();
                o1.ChangeDatabase(DatabaseName);
                await o1.OpenAsync().ConfigureAwait(false);

                // Each door in the group is handled by a recursive call running concurrently.
                // Every call creates its own scope and connections, so the calls do not share o1.
                // Group members that are not doors are skipped.
                if(ObjectType == ObjectType.Group)
                {
                    var objects = await o1.GroupObjects_GetListAsync(ObjectID).ConfigureAwait(false);
                    List<Task> cmds = new List<Task>();
                    foreach (var obj in objects)
                        if (obj.ObjectTypeID == ObjectType.Door)
                            cmds.Add(EmergencyModeChanged(Command, CompanyID, obj.ObjectID, obj.ObjectTypeID));
                    // WhenAll waits for all door calls. If any of them fails, the first failure is
                    // rethrown here and logged again by this call's own catch.
                    if (cmds.Count > 0)
                        await Task.WhenAll(cmds);
                }
                else if (ObjectType == ObjectType.Door)
                {
                    // Reads the IDs of the emergency schedules attached to this door and refreshes
                    // each one in turn.
                    var sch = await o1.DCDDoorsEmergencySchedules_GetListAsync(ObjectID).ConfigureAwait(false);
                    foreach (var s in sch)
                    {
                        var task = (await o1.Schedules_GetListAsync(s).ConfigureAwait(false)).FirstOrDefault();
                        // A schedule ID that has no stored schedule only has its job removed.
                        if (task == null)
                            await ScheduleDeleted(CompanyID, s).ConfigureAwait(false);
                        else
                        {
                            // Enabled becomes true only for Door_Lock; every other command stores
                            // the schedule as disabled.
                            task.Enabled = Command == HardwareCommands.Door_Lock;
                            // The Enabled flag is saved before the job refresh, because
                            // ScheduleChanged reads the schedule again from the database. For
                            // example, with Door_Lock each schedule is stored as enabled and
                            // ScheduleChanged then registers it.
                            await o1.Schedules_UpdateAsync(task).ConfigureAwait(false);

                            // Door_Unlock removes the job directly. Any other command goes through
                            // ScheduleChanged, which re-registers the schedule only when it is
                            // enabled, so any command other than Door_Lock leaves it unregistered.
                            if (Command == HardwareCommands.Door_Unlock)
                                await ScheduleDeleted(CompanyID, s).ConfigureAwait(false);
                            else
                                await ScheduleChanged(CompanyID, s).ConfigureAwait(false);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Inside a group, each failing door call logs here and rethrows, and the outer
                // group call then logs the same failure again.
                if (e is ExecutionException)
                {
                    if ((e as ExecutionException).IsVisibleToUser)
                        logger.LogInformation(e, $"{Helpers.GetMethodFullName(this, nameof(EmergencyModeChanged))}({Command}, {CompanyID}, {ObjectID}, {ObjectType});");
                    else
                        logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(EmergencyModeChanged))}({Command}, {CompanyID}, {ObjectID}, {ObjectType});");
                }
                else
                    logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(EmergencyModeChanged))}({Command}, {CompanyID}, {ObjectID}, {ObjectType});");
                throw;
            }
        }
    }
}
