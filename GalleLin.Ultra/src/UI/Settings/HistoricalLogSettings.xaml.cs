/*
 * The control edits historical log archiving settings and lets the operator download archived log
 * files, optionally deleting each one from the server afterwards. The constructor hides the delete
 * action unless the operator's right for this page is Readwrite or Full, then trims the schedule
 * editor. On load it finds the parent ITreeForm, which supplies the long-task indicator, the tree
 * cache that performs downloads and deletes, and the owner for messages; unload clears that
 * reference. Validate pushes each bound editor back to its source so binding validation runs, and
 * GetDataContext returns the bound settings or an empty instance.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.HistoricalLog;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Settings;
/// <summary>
/// Interaction logic for HistoricalLogSettings.xaml
/// </summary>
public partial class HistoricalLogSettings : UserControl, IUIType, IGetDataContext, IValidateForm
{
    /// <summary>
    /// Is page used in "Multi Customer Mode".
    /// </summary>
    public bool MultiCustomerMode { get; set; }

    /// <summary>
    /// Show historical log file.
    /// </summary>
    public CollectionViewSource FilesList { get; private set; } = new();

    /// <summary>
    /// Show delete historical log file button visibility.
    /// </summary>
    public Visibility DeleteFileVisibility { get; private set; }


    /// <summary>
    /// Type of Ultra UI control.
    /// </summary>
    public UIInterface UIType => UIInterface.HistoricalLogSettings;

    /// <summary>
    /// Settings bound to the form; GetDataContext returns a new empty instance while this is null.
    /// </summary>
    public HistoricalLogArchivingSettings? HistoricalLogArchivingSettings { get; set; }

    public HistoricalLogSettings(GlobalData globalData) :
        base()
    {
        // The right is found by matching its page to UIType; a missing entry counts as having no
        // write right.
        var currentUserRight = globalData.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == UIType);
        if (currentUserRight is null ||
            (currentUserRight.Right != GalleLin.Common.Rights.Readwrite && currentUserRight.Right != GalleLin.Common.Rights.Full))
            DeleteFileVisibility = Visibility.Hidden;

        InitializeComponent();

        // Runs after InitializeComponent, which creates ScheduleCtrl; schedule type and start date
        // are hidden and the occurrence type is locked, so only the other schedule fields can be
        // changed.
        ScheduleCtrl.ScheduleTypeRow.Visibility = Visibility.Collapsed;
        ScheduleCtrl.StartDateRow.Visibility = Visibility.Collapsed;
        ScheduleCtrl.OccursType.IsEnabled = false;
    }

    /// <summary>
    /// Collect all information from the form, prepare and return.
    /// </summary>
    public BaseHardwareClass GetDataContext() => HistoricalLogArchivingSettings ?? new HistoricalLogArchivingSettings();

    /// <summary>
    /// Validate the form.
    /// </summary>
    public bool Validate()
    {
        // Each check runs even after an earlier one fails, so every invalid editor shows its error
        // in the same pass.
        var isValid = true;

        var archiveFolder = ArchiveFolder.GetBindingExpression(TextEdit.TextProperty);
        // UpdateSource writes the editor value to the bound property, which runs its validation
        // rules; HasError then reflects the result.
        archiveFolder.UpdateSource();
        if (archiveFolder.HasError)
            isValid = false;

        var month = MonthValue.GetBindingExpression(BaseEdit.EditValueProperty);
        month.UpdateSource();
        if (month.HasError)
            isValid = false;

        var day = DayValue.GetBindingExpression(BaseEdit.EditValueProperty);
        day.UpdateSource();
        if (day.HasError)
            isValid = false;

        // The non-short-circuiting &= still calls ScheduleCtrl.Validate when the fields above
        // already failed.
        isValid &= ScheduleCtrl.Validate();

        return isValid;
    }

    /// <summary>
    /// Parent form, held between Loaded and Unloaded; while it is null the download handler does
    /// nothing.
    /// </summary>
    private ITreeForm? form;

    private void HistoricalLogSettings_Loaded(object sender, RoutedEventArgs e)
    {
        // Without an ITreeForm ancestor the toolbar is left as it is.
        form = this.FindParent<ITreeForm>();
        if (form == null)
            return;
       
        form.ShowHideButtons(this);
        // Set after ShowHideButtons so these hidden states override whatever it chose.
        form.DeleteButtonControl.Visibility = Visibility.Collapsed;
        form.NewButtonControl.Visibility = Visibility.Collapsed;
        form.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
    }

    private void HistoricalLogSettings_Unloaded(object sender, RoutedEventArgs e)
    {
        // After unload, clicks return early instead of using a form that is no longer the host.
        form = null;
    }

    /// <summary>
    /// Keys that pair each LongTask.Start with its Finish call.
    /// </summary>
    private enum LongTaskType
    {
        DownloadFile,
        DeleteFile
    }

    private async void DownloadFile_Click(object sender, RoutedEventArgs e)
    {
        // Local copy, so Unloaded clearing the field during the awaits below cannot affect this
        // handler.
        var form = this.form;
        if (form is null)
            return;

        var sourceButton = e.Source as Button;
        // The clicked button's DataContext is the file row it belongs to.
        var cls = (sourceButton as FrameworkElement)?.DataContext as HistoricalLogFile;
        if (cls is null)
            return;

        // Server calls go through the cache of the root tree's selected item; any other cache type
        // makes the click a no-op.
        if (form.RootTreeSelectedItem.Cache is not HistoricalLogSettingsCache cache)
            return;

        var fileDialog = new SaveFileDialog();
        fileDialog.DefaultExt = "*.zip";
        fileDialog.Title = "Download historical log";
        fileDialog.Filter = "Zip archives (*.zip)|*.zip|All files (*.*)|*.*";
        // Suggests only the file name part of the server path.
        fileDialog.FileName = Path.GetFileName(cls.FileName);
        if (fileDialog.ShowDialog() != true)
        {
            return;
        }

        // If the download throws, the error is shown through HttpExceptionParcer and the handler
        // returns without offering deletion.
        form.LongTask.Start(LongTaskType.DownloadFile);
        try
        {
            await cache.DownloadFile(cls.FileName, fileDialog.FileName);
        }
        catch (Exception exp)
        {
            form.LongTask.Finish(LongTaskType.DownloadFile);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exp);
            return;
        }
        finally
        {
            form.LongTask.Finish(LongTaskType.DownloadFile);
        }

        // Asked only after a successful download; Yes is the default answer.
        var mbResult = ThemedMessageBox.Show("Download historical log file...",
                                "Historical log file successfully downloaded\r\nRemove file from server?",
                                MessageBoxButton.YesNo,
                                MessageBoxResult.Yes,
                                new ThemedMessageBoxParameters(MessageBoxImage.Question)
                                {
                                    Owner = Window.GetWindow(form.ContentHolder),
                                    ShowActivated = true,
                                    AllowTextSelection = true,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                                });
        if (mbResult != MessageBoxResult.Yes)
        {
            return;
        }

        form.LongTask.Start(LongTaskType.DeleteFile);
        try
        {
            var result = await cache.DeleteFile(cls);
            form.LongTask.Finish(LongTaskType.DeleteFile);
            // Only an explicit true counts as deleted; false or null shows the failure message.
            if (result is true)
            {
                (FilesList.Source as ObservableCollection<HistoricalLogFile>)?.Remove(cls);
                ThemedMessageBox.Show("Download historical log file...",
                                      "Historical log file successfully deleted.",
                                      MessageBoxButton.OK,
                                      MessageBoxResult.OK,
                                      new ThemedMessageBoxParameters(MessageBoxImage.Information)
                                      {
                                          Owner = Window.GetWindow(form.ContentHolder),
                                          ShowActivated = true,
                                          AllowTextSelection = true,
                                          WindowStartupLocation = WindowStartupLocation.CenterOwner
                                      });
            }
            else
            {
                ThemedMessageBox.Show("Download historical log file...",
                                      "Failed to delete historical log file.",
                                      MessageBoxButton.OK,
                                      MessageBoxResult.OK,
                                      new ThemedMessageBoxParameters(MessageBoxImage.Error)
                                      {
                                          Owner = Window.GetWindow(form.ContentHolder),
                                          ShowActivated = true,
                                          AllowTextSelection = true,
                                          WindowStartupLocation = WindowStartupLocation.CenterOwner
                                      });
            }
        }
        catch (Exception exp)
        {
            // Exceptions from the delete request are reported the same way as download failures,
            // leaving the list unchanged.
            form.LongTask.Finish(LongTaskType.DeleteFile);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exp);
        }
    }
}
