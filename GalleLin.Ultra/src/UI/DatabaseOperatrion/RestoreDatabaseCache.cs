/*
 * Loads the list of backup files from the restore service and starts database restores, marking
 * both operations on the form's LongTask. PreLoadCache fetches the list on the first visit, keeps
 * it for later visits and binds it sorted by file name. RestoreDatabase flags the main window as
 * restored, asks the service to start the restore and, on success, hands completion to the main
 * window's long task monitor, whose callback ends the task marker.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Common.DbOperation;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.DatabaseOperatrion;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.DatabaseOperatrion;

namespace GalleLin.Ultra.UI.DatabaseOperatrion;

public class RestoreDatabaseCache : CacheBase
{
    /// <summary>
    /// Keys passed to form.LongTask.Start and Finish. Each Start is paired with a Finish, which for
    /// a started restore comes from the monitor callback.
    /// </summary>
    private enum LongTaskType
    {
        BackupFileList,
        RestoreDatabase,
    }

    private readonly IServiceProvider serviceProvider;
    /// <summary>
    /// Backup tuple Item1 is backup file full path, Item2 is only file name with extension.
    /// </summary>
    public ObservableCollection<Tuple<string, string>> BackupFilesCache { get; set; }

    public RestoreDatabaseCache(GlobalData globalData, IServiceProvider serviceProvider) : base(globalData)
    {
        this.serviceProvider = serviceProvider;
    }

    public async Task PreLoadCache(ITreeForm form)
    {
        if (form.ContentHolder.Content is not DatabaseRestore control) return;

        // The service is called only while no list is cached; later visits reuse the same
        // collection.
        if (this.BackupFilesCache == null)
        {
            form.LongTask.Start(LongTaskType.BackupFileList);
            try
            {
                var service = serviceProvider.GetService<IRestoreDatabase>();
                this.BackupFilesCache = new ObservableCollection<Tuple<string, string>>();
                var result = await service.BackupsGetList();
                foreach (var item in result)
                {
                    // For a path such as C:\Backups\db_1.bak, Item2 is db_1.bak, the value the
                    // view sorts on.
                    this.BackupFilesCache.Add(new Tuple<string, string>(item, Path.GetFileName(item)));
                }
            }
            catch (Exception exception)
            {
                // Dropping a possibly half-filled collection on failure makes the next visit fetch
                // the list again.
                this.BackupFilesCache = null;
                form.LongTask.Finish(LongTaskType.BackupFileList);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exception);
                return;
            }
            form.LongTask.Finish(LongTaskType.BackupFileList);
        }
        control.BackupListSource.Source = this.BackupFilesCache;
        // The sort is descending on the file name only, not on the full path.
        control.BackupListSource.View.SortDescriptions.Add(new System.ComponentModel.SortDescription("Item2", System.ComponentModel.ListSortDirection.Descending));
    }

    public async Task<bool> RestoreDatabase(ITreeForm form, IBaseClass? data)
    {
        form.LongTask.Start(LongTaskType.RestoreDatabase);
        // The data must be a RestoreDatabaseSettings; this cast comes before the try block, so the
        // message boxes below do not report a mismatch.
        var settings = (RestoreDatabaseSettings)data;

        try
        {
            var restoreFile = new RestoreDataBase
            {
                BackupFile = settings.BackupName,
                RestoreHistoricalLog = settings.RestoreHistoricalLog
            };
            // The main window's DatabaseRestored flag is set before the service call and cleared
            // only when the call throws. A false result leaves it set.
            var service = serviceProvider.GetService<IRestoreDatabase>();

            ((IMainWindow)Application.Current.MainWindow).DatabaseRestored = true;
            // A false result means the service did not start a new restore, which the user sees as
            // an earlier restore still running.
            if (await service.Restore(restoreFile))
            {
                ((IMainWindow)Application.Current.MainWindow).LongTaskMonitorHelper.StartLongTaskMonitor(new Models.LongOperationMonitorItem
                {
                    CallBack = (LongOperationInfo info, object param) => { form.LongTask.Finish(LongTaskType.RestoreDatabase); },
                    Context = null,
                    DisableAllCall = true,
                    OperationType = LongOperationInfo.LongOperationType.Freeware,
                    SuccessMessage = "Database restore successfully completed."
                });
                // True means the restore was started, not that it has finished; the
                // RestoreDatabase marker stays active until the monitor calls back.
                return true;
            }
            else
            {
                form.LongTask.Finish(LongTaskType.RestoreDatabase);
                ThemedMessageBox.Show("Database restore", "Previous restore database operation not completed.", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Information)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
            }
        }
        catch (Exception e)
        {
            ((IMainWindow)Application.Current.MainWindow).DatabaseRestored = false;
            form.LongTask.Finish(LongTaskType.RestoreDatabase);
            ThemedMessageBox.Show("Database restore", "Start Restore Database failed." + Environment.NewLine + e.Message, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
            {
                Owner = Window.GetWindow(form.ContentHolder),
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            });
        }
        // Both the refused and the failed start end here with false.
        return false;
    }
}
