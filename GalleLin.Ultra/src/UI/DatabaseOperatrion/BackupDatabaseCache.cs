/*
 * Loads scheduled tasks of the BackupDatabase type into a tree form's sorted source, then filters
 * and sorts its view. Save passes an edited item to the schedules business layer. Delete asks the
 * user to confirm, deletes the item on the server, then drops it from the shared ScheduledTask
 * cache held in globalData.
 */
using System.Windows;
using System.Windows.Data;

using DevExpress.Xpf.Core;

using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;

using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.DatabaseOperatrion;

public class BackupDatabaseCache(GlobalData globalData, Ultra.Business.Interfaces.Settings.ISchedules schedulesBusiness, Ultra.Interfaces.ServerClient.Settings.ISchedules schedules) : CacheBase(globalData)
{
    private readonly Ultra.Business.Interfaces.Settings.ISchedules schedulesBusiness = schedulesBusiness;

    private readonly Ultra.Interfaces.ServerClient.Settings.ISchedules schedules = schedules;

    public async Task GetItemsSource(ITreeForm form)
    {
        // Only forms currently showing a DatabaseBackup are filled; any other form is left
        // untouched.
        if (form.ContentHolder.Content is not DatabaseBackup)
            return;

        // The flag is cleared while source, filter and sort are replaced and set again only after
        // re-sorting; if LoadSchedules throws, it stays false.
        form.ItemsSortedSourceSorceCompletelySet = false;

        form.ItemsSortedSource.Source = await schedulesBusiness.LoadSchedules(form,
            ScheduleTaskType.BackupDatabase, null);

        // The cast throws if the view is not a ListCollectionView.
        var view = (ListCollectionView)form.ItemsSortedSource.View;
        // Drops nulls, non-ScheduledTask items and tasks of any other type.
        view.Filter = o => o != null && o is ScheduledTask scheduledTask &&
                            scheduledTask.TaskType == ScheduleTaskType.BackupDatabase;
        view.CustomSort = new ByNameSorter();

        form.RefreshItemSorting();
        form.ItemsSortedSourceSorceCompletelySet = true;
    }

    public Task<bool> Save(ITreeForm form, GalleLin.ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
    {
        return schedulesBusiness.Save(form, (ScheduledTask)data);
    }

    public async Task<bool> Delete(ITreeForm form, GalleLin.ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
    {
        // Unless the user picks Yes, which is the default button, nothing is deleted and false is
        // returned.
        if (ThemedMessageBox.Show("Schedule deleting...", "Do you really want to delete current schedule?", MessageBoxButton.YesNo,
            MessageBoxResult.Yes,
            new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
            {
                Owner = Window.GetWindow(form.ContentHolder),
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }) != MessageBoxResult.Yes)
            return false;

        form.LongTask.Start(LongTaskType.DeleteSchedule);
        try
        {
            await schedules.Delete(data.ID);
            // The cache entry is removed only after the server delete succeeds, so a failed
            // request keeps it.
            globalData.Cache.Get<ScheduledTask>().Remove((ScheduledTask)data);
            form.LongTask.Finish(LongTaskType.DeleteSchedule);
        }
        catch (Exception ex)
        {
            form.LongTask.Finish(LongTaskType.DeleteSchedule);
            // Errors are shown against the content holder and returned as false rather than
            // rethrown.
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
            return false;
        }

        return true;
    }

    public enum LongTaskType
    {
        BackupDatabase,
        DeleteSchedule
    }
}
