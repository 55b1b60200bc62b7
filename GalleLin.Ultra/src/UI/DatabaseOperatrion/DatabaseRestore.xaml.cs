/*
 * A WPF control that manages database backup files on the server, hosted inside a parent ITreeForm
 * that it finds and reconfigures when loaded. On load it hides the form's delete, new and cancel
 * buttons and the list controls, relabels the save button "Restore", and hides that button for
 * operators without write rights. The upload handler sends a local zip to the server, then reloads
 * the backup list cache and selects the new file. The download handler saves the selected backup
 * locally and can then delete it from the server. The form reference and the saved button caption
 * are captured in Loaded, so the click handlers and Unloaded depend on Loaded having run first.
 */
using DevExpress.Xpf.Core;

using Microsoft.Win32;

using System;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Interfaces.ServerClient.DatabaseOperatrion;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.DatabaseOperatrion;
using System.Windows.Data;
using System.IO.Compression;

namespace GalleLin.Ultra.UI.DatabaseOperatrion
{
    public partial class DatabaseRestore : UserControl, IUIType, IValidateForm, IGetDataContext
    {
        /// <summary>
        /// Hosting form found in Loaded and null until then; the click handlers dereference it with
        /// ! and so assume Loaded found a parent.
        /// </summary>
        ITreeForm? form;
        /// <summary>
        /// Original save button caption, kept so Unloaded can put it back after Loaded replaces it
        /// with "Restore".
        /// </summary>
        private string? saveButtonText;
        readonly IFileUploader fileUploader;
        readonly IRestoreDatabase restoreDatabase;
        readonly GlobalData globalData;

        public CollectionViewSource BackupListSource { get; private set; }

        public UIInterface UIType => UIInterface.DatabaseRestore;

        public DatabaseRestore(IFileUploader fileUploader, IRestoreDatabase restoreDatabase, GlobalData globalData)
        {
            this.fileUploader = fileUploader;
            this.restoreDatabase = restoreDatabase;
            this.globalData = globalData;
            // Created before InitializeComponent runs, so the property is already non-null while
            // the XAML loads.
            this.BackupListSource = new CollectionViewSource();
            InitializeComponent();

        }

        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Walks up the visual tree; if no ITreeForm ancestor exists, the host form is left
            // unchanged.
            form = this.FindParent<ITreeForm>();
            if (form is null) return;

            form.ShowHideButtons(this);
            form.DeleteButtonControl.Visibility = Visibility.Hidden;
            form.NewButtonControl.Visibility = Visibility.Hidden;
            form.CancelButtonControl.Visibility = Visibility.Hidden;
            form.ChangeListControlVisibility(Visibility.Hidden, Visibility.Hidden);
            // The caption must be saved before it is overwritten on the next line.
            saveButtonText = form.SaveButtonControl.Content.ToString();
            form.SaveButtonControl.Content = "Restore";



            // Turns off the form's has-changes check before save for this page.
            form.CheckHasChangesBeforSave = false;

            // A missing rights object, a missing list or no entry for this page all resolve to
            // Rights.Absent, which hides the button; only Write or ReadWrite keep it, so an
            // operator with Read sees no Restore button.
            var right = (globalData.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == UIInterface.DatabaseRestore)?.Right ?? Rights.Absent);
            if (right is not Rights.Write and not Rights.ReadWrite)
                form.SaveButtonControl.Visibility = Visibility.Hidden;
        }

        void WindowControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Restores the caption on the shared host form so other pages do not inherit the
            // "Restore" label.
            if (form is not null)
                form.SaveButtonControl.Content = saveButtonText;
        }

        async void UploadButton_Click(object sender, RoutedEventArgs e)
        {
            // Configure open file dialog box
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                DefaultExt = "*.zip",
                Title = "Download database backup",
                Filter = "Zip archives (*.zip)|*.zip|All files (*.*)|*.*"
            };

            // Show open file dialog box
            var result = dlg.ShowDialog();
            // Process open file dialog box results
            if (result == true)
            {
                // Each started long task is matched by a Finish of the same type on the success
                // path and on the error path.
                form!.LongTask.Start(LongTaskType.UploadDatabaseBackup);
                try
                {
                    await fileUploader.UploadFile(dlg.FileName, DownloadFileType.MgiDataBase);
                }
                catch (Exception exception)
                {
                    form.LongTask.Finish(LongTaskType.UploadDatabaseBackup);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exception);
                    // On failure the cache is not reloaded and the current selection stays as it
                    // was.
                    return;
                }
                // Clearing BackupFilesCache before PreLoadCache forces a fresh fetch from the
                // server so the uploaded file appears in the list.
                var cache = form.RootTreeSelectedItem!.Cache as RestoreDatabaseCache;
                cache!.BackupFilesCache = null;
                await cache.PreLoadCache(form);
                // Items are string tuples matched on Item2 by file name, ignoring case; for
                // example, picking C:\dumps\Backup.ZIP selects an entry whose Item2 is
                // "backup.zip".
                var fileAdded = cache.BackupFilesCache?.FirstOrDefault(x => x.Item2.Equals(Path.GetFileName(dlg.FileName), StringComparison.InvariantCultureIgnoreCase));
                if (fileAdded is not null)
                    DatabaseBackupFile.SelectedItem = fileAdded;
                form.LongTask.Finish(LongTaskType.UploadDatabaseBackup);
            }
        }

        private async void DownloadButton_Click(object sender, RoutedEventArgs e)
        {
            // Returns without a dialog when the DataContext is not RestoreDatabaseSettings.
            if (DataContext is not RestoreDatabaseSettings settings) return;
            // Configure save file dialog box
            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                DefaultExt = "*.zip",
                Title = "Select backup to upload",
                Filter = "Zip archives (*.zip)|*.zip|All files (*.*)|*.*",
                FileName = Path.GetFileName(settings.BackupName),
            };

            // Show save file dialog box
            var result = dlg.ShowDialog();
            // Process save file dialog box results
            if (result == true)
            {
                form!.LongTask.Start(LongTaskType.DownloadDatabaseBackup);
                try
                {
                    // The server is given only the file-name part of BackupName, while
                    // dlg.FileName is the local target path.
                    await fileUploader.DownloadFile(Path.GetFileName(settings.BackupName), DownloadFileType.MgiDataBase,
                        dlg.FileName, true);
                }
                catch (Exception exception)
                {
                    form.LongTask.Finish(LongTaskType.DownloadDatabaseBackup);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exception);
                    return;
                }
                finally
                {
                    form.LongTask.Finish(LongTaskType.DownloadDatabaseBackup);
                }
                // Deletion after a download is offered only to operators with Write or ReadWrite
                // rights; others stop here once the file is saved.
                var right = (globalData.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == UIInterface.DatabaseRestore)?.Right ?? Rights.Absent);
                if (right is not Rights.Write and not Rights.ReadWrite)
                    return;
                // Yes is the default button; any other answer keeps the file on the server.
                if (ThemedMessageBox.Show("Download database backup...", "Database backup successfully downloaded\r\nRemove backup file from server?",
                        MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question)
                        {
                            Owner = Window.GetWindow(this),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        }) != MessageBoxResult.Yes)
                    return;
                form.LongTask.Start(LongTaskType.DeleteDatabaseBackup);
                try
                {
                    // Only when the server reports success is the selected tuple removed from the
                    // cached list and BackupName cleared; a false result shows an error box and
                    // leaves both unchanged.
                    if (await restoreDatabase.DeleteBackupFile(Path.GetFileName(settings.BackupName)))
                    {
                        (form.RootTreeSelectedItem!.Cache as RestoreDatabaseCache)?.BackupFilesCache.Remove((Tuple<string, string>)DatabaseBackupFile.SelectedItem);
                        settings.BackupName = string.Empty;
                        ThemedMessageBox.Show("Delete database backup...", "Backup file successfully deleted.", MessageBoxButton.OK,
                        MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Information)
                        {
                            Owner = Window.GetWindow(form.ContentHolder),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });
                    }
                    else
                    {
                        ThemedMessageBox.Show("Delete database backup...", "Failed to delete backup file.", MessageBoxButton.OK,
                        MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
                        {
                            Owner = Window.GetWindow(form.ContentHolder),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });
                    }
                }
                catch (Exception exception)
                {
                    form.LongTask.Finish(LongTaskType.DeleteDatabaseBackup);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exception);
                    return;
                }
                finally
                {
                    form.LongTask.Finish(LongTaskType.DeleteDatabaseBackup);
                }
            }
        }

        /// <summary>
        /// Pushing the combo box's SelectedValue binding back to its source runs the binding's
        /// validation, so a missing or invalid selection blocks the form's save. The binding
        /// expression is assumed to exist.
        /// </summary>
        public bool Validate()
        {
            var result = true;

            var bindingExperssion = DatabaseBackupFile.GetBindingExpression(ComboBox.SelectedValueProperty);
            bindingExperssion!.UpdateSource();
            if (bindingExperssion.HasError)
                result = false;
            return result;
        }

        public BaseHardwareClass GetDataContext()
        {
            // Supplies a new, empty settings object as the data context for this page.
            return new RestoreDatabaseSettings();
        }

        /// <summary>
        /// Identifies each kind of long-running operation passed to the form's LongTask Start and
        /// Finish calls.
        /// </summary>
        private enum LongTaskType
        {
            UploadDatabaseBackup,
            DownloadDatabaseBackup,
            DeleteDatabaseBackup
        }

    }
}
