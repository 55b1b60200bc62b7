/*
 * Gives a tree form its list of operator-command schedules and handles saving and deleting them.
 * Loading fills the form's sorted source from the business layer, filters the view to
 * operator-command tasks, sorts it by name and refreshes it. The form is marked incomplete while
 * this runs. Deleting asks for confirmation, calls the server client, and removes the task from
 * the shared cache. That work is wrapped in a long-task mark that is finished on both success and
 * failure.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Core;
using GalleLin.Common;
using GalleLin.Ultra.Business.Interfaces.Settings;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.UI.Settings
{
    public class ScheduledOperatorCommandCache : CacheBase
    {
        /// <summary>
        /// The business interface loads and saves schedules, while the server-client interface
        /// below is used only for deletion.
        /// </summary>
        private readonly GalleLin.Ultra.Business.Interfaces.Settings.ISchedules schedulesBusiness;
        private readonly GalleLin.Ultra.Interfaces.ServerClient.Settings.ISchedules schedules;
        /// <summary>
        /// These values are the keys passed to the form's LongTask start and finish calls.
        /// </summary>
        private enum LongTaskType
        {
            SaveData=0,
            DeleteSchedule
        }

        public ScheduledOperatorCommandCache(GlobalData globalData, GalleLin.Ultra.Business.Interfaces.Settings.ISchedules schedulesBusiness, GalleLin.Ultra.Interfaces.ServerClient.Settings.ISchedules schedules) : base(globalData)
        {
            this.schedulesBusiness = schedulesBusiness;
            this.schedules = schedules;
        }

        public async Task GetItemsSource(ITreeForm form)
        {
            // Forms whose content is not an operator-command view are left unchanged.
            if (!(form.ContentHolder.Content is ScheduledOperatorCommand))
                return;

            // The flag stays false from here until sorting is done. If the load throws, it is
            // never set back to true.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = await schedulesBusiness.LoadSchedules(form, ScheduleTaskType.OperatorCommand, null);
            var readerView = (System.Windows.Data.ListCollectionView)form.ItemsSortedSource.View;
            // Null items and objects that are not ScheduledTask are hidden, as well as tasks of
            // any other type.
            readerView.Filter = (o) => { if (o != null) { var item = o as ScheduledTask; if (item != null) return item.TaskType == ScheduleTaskType.OperatorCommand; } return false; };
            readerView.CustomSort = new ByNameSorter();
            form.RefreshItemSorting();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        public Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            return schedulesBusiness.Save(form, (ScheduledTask)data);
        }

        public async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            if (ThemedMessageBox.Show("Schedule deleting...", "Do you really want to delete current schedule?",
                MessageBoxButton.YesNo, MessageBoxResult.Yes,
                new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }) != MessageBoxResult.Yes)
                return false;

            // Finish is called on both the success and the failure path, so the mark is always
            // cleared.
            form.LongTask.Start(LongTaskType.DeleteSchedule);
            try
            {
                await schedules.Delete(data.ID);
                // The task leaves the shared cache only after the server delete has returned
                // without error.
                globalData.Cache.Get<ScheduledTask>().Remove((ScheduledTask)data);
                form.LongTask.Finish(LongTaskType.DeleteSchedule);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteSchedule);
                // Errors are reported to the user through the form's content holder, and false is
                // returned instead of the error being rethrown.
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder,ex);
                return false;
            }
            return true;
        }
    }
}
