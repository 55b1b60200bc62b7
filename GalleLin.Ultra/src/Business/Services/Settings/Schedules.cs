/*
 * Loads, caches and saves scheduled tasks of several kinds. LoadSchedules keeps two cached
 * collections: one shared collection of all loaded tasks, and one list recording which task types
 * have already been fetched. It calls GetList only for a type not yet recorded and appends the
 * results to the shared collection. GetList fetches raw tasks from the server client and copies
 * each into a typed schedule object resolved from the service provider. Save checks the cached
 * collection for a duplicate name, sends the task to the server, then updates the cache or the
 * form's sorting depending on the outcome.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.Settings;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Settings.Schedules;

namespace GalleLin.Ultra.Business.Services.Settings
{
    using Helpers = GalleLin.Common.Helpers;
    public class Schedules : ISchedules
    {
        /// <summary>
        /// Marks one task type as already loaded, so the list of loaded types can be kept in
        /// globalData.Cache, which is read by element type through Get&lt;T&gt;.
        /// </summary>
        private class ScheduleTaskTypeHelper
        {
            public ScheduleTaskTypeHelper(ScheduleTaskType scheduleType)
            {
                ScheduleType = scheduleType;
            }

            public ScheduleTaskType ScheduleType
            {
                get;
            }
        }

        enum LongTaskType
        {
            LoadSchedules,
            SaveSchedules
        }

        private readonly ILoggerAdapter<Schedules> logger;
        private readonly GalleLin.Ultra.Interfaces.ServerClient.Settings.ISchedules schedules;
        private readonly GlobalData globalData;
        private readonly IServiceProvider serviceProvider;




        public Schedules(ILoggerAdapter<Schedules> logger, GalleLin.Ultra.Interfaces.ServerClient.Settings.ISchedules schedules, GlobalData globalData, IServiceProvider serviceProvider)
        {
            this.logger = logger;
            this.schedules = schedules;
            this.globalData = globalData;
            this.serviceProvider = serviceProvider;
        }


        /// <summary>
        /// Fetches tasks of one type from the server and rebuilds each as the typed schedule
        /// resolved from the service provider. On failure it returns null after reporting
        /// the error.
        /// </summary>
        private async Task<IEnumerable<ScheduledTask>> GetList(ITreeForm form, ScheduleTaskType ScheduleType, ILongTask LongTask = null)
        {
            List<ScheduledTask> returnValue = new List<ScheduledTask>();

            // A non-null form replaces any LongTask argument as the progress indicator and is also
            // where errors are reported.
            if (form != null)
            {
                LongTask = form;
            }

            LongTask?.LongTask?.Start(LongTaskType.LoadSchedules);

            try
            {
                IEnumerable<ScheduledTask> schedules = await this.schedules.GetList(ScheduleType).ConfigureAwait(false);

                foreach (var schedule in schedules)
                {
                    schedule.IsFullObject = true;
                    schedule.EndEdit();

                    ScheduledTask newSchedule;

                    switch (ScheduleType)
                    {
                        case ScheduleTaskType.Command:
                            // The typed instance comes from the service provider, and the class
                            // chosen depends only on the requested ScheduleType, not on data in
                            // the fetched item.
                            newSchedule = serviceProvider.GetService<OperatorCommandSchedule>();
                            break;

                        case ScheduleTaskType.DatabaseBackup:
                            newSchedule = serviceProvider.GetService<DatabaseBackupSchedule>();
                            break;

                        case ScheduleTaskType.Report:
                            newSchedule = serviceProvider.GetService<ReportSchedule>();
                            break;

                        default:
                            // Inside the try, so an unsupported type is logged and reported like a
                            // server error and ends with null.
                            throw new Exception("Unknown schedule class for schedule:" + ScheduleType.ToString());
                    }

                    // Update copies the fetched task's data into the typed instance, and EndEdit
                    // commits it as that instance's edit state.
                    newSchedule.Update(schedule);
                    newSchedule.EndEdit();

                    returnValue.Add(newSchedule);
                }

                LongTask?.LongTask?.Finish(LongTaskType.LoadSchedules);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this, "GetList"));
                LongTask?.LongTask?.Finish(LongTaskType.LoadSchedules);
                // Without a form the error is reported through the main window, read on the UI
                // thread since this catch may run on a pool thread.
                if (form != null)
                {
                    form.ContentHolder.RequestErrorParce(ex);
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.InvokeAsync(() => System.Windows.Application.Current.MainWindow.RequestErrorParce(ex));
                }
                returnValue = null;
            }

            return returnValue;
        }


        public async Task<ObservableCollection<ScheduledTask>> LoadSchedules(ITreeForm form, ScheduleTaskType ScheduleType, ILongTask LongTask = null)
        {
            var loadedSchedules = globalData.Cache.Get<ScheduleTaskTypeHelper>();
            ObservableCollection<ScheduledTask> schedules = globalData.Cache.Get<ScheduledTask>();

            // The cached collection holds tasks of every loaded type, not only ScheduleType; e.g.
            // after loading Command and then Report, a later call for Command returns both sets.
            if (schedules != null && loadedSchedules != null && loadedSchedules.Any(x => x.ScheduleType == ScheduleType))
            {
                return schedules;
            }

            // A failed fetch returns null, and the type is then not recorded below as
            // loaded, so later calls retry it.
            IEnumerable<ScheduledTask> fillSchedules = await GetList(form, ScheduleType, LongTask);

            // On the first call neither cache exists yet, so both collections are created here and
            // stored below.
            if (schedules == null)
            {
                schedules = new ObservableCollection<ScheduledTask>();
            }
            
            if (loadedSchedules == null)
            {
                loadedSchedules = new ObservableCollection<ScheduleTaskTypeHelper>();
            }

            foreach (var fillSchedule in fillSchedules ?? Enumerable.Empty<ScheduledTask>())
            { 
                schedules.Add(fillSchedule);
            }

            if (fillSchedules != null)
            {
                loadedSchedules.Add(new ScheduleTaskTypeHelper(ScheduleType));
            }

            // Both collections are written back even when the fetch failed, so an empty shared
            // collection can be cached while the type stays unrecorded.
            globalData.Cache.AddToCache<ScheduledTask>(form, schedules);
            globalData.Cache.AddToCache<ScheduleTaskTypeHelper>(form, loadedSchedules);

            return schedules ?? new ObservableCollection<ScheduledTask>();
        }

        public async Task<bool> Save(ITreeForm form, ScheduledTask schedule)
        {
            var cache = globalData.Cache.Get<ScheduledTask>();

            // An ID of int.MaxValue marks a task not yet stored on the server; the ID returned by
            // the server's Save replaces it.
            bool createNew = schedule.ID == int.MaxValue;
            string errText = string.Empty;

            // The duplicate check ignores case, is limited to the same TaskType, and skips the
            // task itself by ID; e.g. saving "Backup" as a Report clashes with a cached Report
            // named "backup" that has another ID, but not with a Command of that name.
            if (cache.Any(x => x.Name.ToLower() == schedule.Name.ToLower() && x.ID != schedule.ID && x.TaskType == schedule.TaskType))
            {
                errText = string.Format("Scheduled Task with name '{0}' already exists", schedule.Name);
            }

            if (!string.IsNullOrEmpty(errText))
            {
                ThemedMessageBox.Show("Scheduled Task validation", errText, System.Windows.MessageBoxButton.OK, MessageBoxResult.OK,
                                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                                    {
                                        Owner = System.Windows.Application.Current.MainWindow,
                                        ShowActivated = true,
                                        AllowTextSelection = true,
                                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                                    });

                return false;
            }

            form.LongTask.Start(LongTaskType.SaveSchedules);

            bool scheduleDeleted = false;

            try
            {
                schedule.ID = await schedules.Save(schedule);
            }
            catch (Exception ex)
            {
                // This one server message, compared ignoring case, is treated as the task being
                // gone rather than as a failure: the task is dropped from the cache and Save still
                // returns true.
                if (string.Compare(ex.Message, "Schedule already deleted from database.", true) == 0)
                {
                    scheduleDeleted = true;
                }
                else
                {
                    form.LongTask.Finish(LongTaskType.SaveSchedules);
                    System.Windows.Application.Current.MainWindow.RequestErrorParce(ex);
                    return false;
                }
            }

            if (scheduleDeleted)
            {
                cache.Remove(schedule);
            }
            else
            {
                // A new task is added to the cached collection only after the server has assigned
                // its ID; an existing task is already there, so only the form's ordering is
                // refreshed.
                if (createNew)
                {
                    cache.Add(schedule);
                }
                else
                {
                    form.RefreshItemSorting();
                }
            }

            // EndEdit followed by BeginEdit commits the saved values and opens a new edit session
            // on the same object.
            schedule.EndEdit();
            schedule.BeginEdit();

            form.LongTask.Finish(LongTaskType.SaveSchedules);

            return true;
        }
    }
}
