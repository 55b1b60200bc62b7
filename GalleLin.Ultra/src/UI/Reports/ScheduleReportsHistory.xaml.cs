/*
 * Lists scheduled report results for a chosen date range and lets the user view or delete one. On
 * load it hides the host form's standard buttons and list. It inserts its own View and Delete
 * buttons into the form's bottom panel, and removes them again on unload. Refreshing checks the
 * date range, asks the server for whole days, and binds the result to ReportsListSource. Viewing
 * downloads the result file, writes it into a temp subfolder and opens it through the shell. Each
 * server call is wrapped in LongTask Start/Finish with Load or Delete. Errors are shown through
 * HttpExceptionParcer on the host's ContentHolder, or not shown at all when there is no host.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.Reports;

public partial class ScheduleReportsHistory : UserControl, IUIType
{
    /// <summary>
    /// Set in Loaded and cleared in Unloaded. Every error path checks it for null before reporting.
    /// </summary>
    protected ITreeForm? _RootWindow;
    /// <summary>
    /// Both buttons are null until Loaded creates them, and null again after Unloaded removes them.
    /// </summary>
    private Button? _ShowReportButton;
    private Button? _DeleteReportButton;
    /// <summary>
    /// Name of the subfolder inside the temp directory that downloaded results are written to.
    /// </summary>
    private readonly string _TempDirName = "savedreports";
    private readonly GalleLin.Ultra.Models.GlobalData _GlobalData;
    /// <summary>
    /// Both defaults are the day the control was constructed, so the first query covers that single
    /// day.
    /// </summary>
    private readonly DateTime _DefaultDateFrom = DateTime.Today;
    private readonly DateTime _DefaultDateTo = DateTime.Today;
    private readonly IFilesHelper _FilesHelper;
    private readonly IServiceProvider _ServiceProvider;
    private readonly Ultra.Interfaces.ServerClient.Reports.IReportsScheduled _ReportsScheduled;

    public GalleLin.Ultra.Helpers.LongTaskHelper LongTask { get; private set; }
    public UIInterface UIType => UIInterface.Reports;
    public CollectionViewSource ReportsListSource { get; private set; }

    public ScheduleReportsHistory(GalleLin.Ultra.Models.GlobalData globalData, IFilesHelper filesHelper, IServiceProvider serviceProvider)
    {
        _GlobalData = globalData;
        _FilesHelper = filesHelper;
        _ServiceProvider = serviceProvider;
        // GetService returns null when the service is not registered, in which case every server
        // call below fails.
        _ReportsScheduled = _ServiceProvider.GetService<Ultra.Interfaces.ServerClient.Reports.IReportsScheduled>();
        ReportsListSource = new CollectionViewSource();
        LongTask = new GalleLin.Ultra.Helpers.LongTaskHelper();

        InitializeComponent();
        // These are set before Loaded runs its first refresh, so that refresh has a valid range.
        _DateFrom.EditValue = _DefaultDateFrom;
        _DateTo.EditValue = _DefaultDateTo;
    }

    private async void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        // In the designer nothing is looked up and the server is not queried.
        if (DesignerProperties.GetIsInDesignMode(this))
        {
            return;
        }

        _RootWindow = GalleLin.Ultra.Extentions.ContentExtention.FindParent<ITreeForm>(this);
        if (_RootWindow is not null)
        {
            _RootWindow.ShowHideButtons(this);
            _RootWindow.CancelButtonControl.Visibility = System.Windows.Visibility.Collapsed;
            _RootWindow.SaveButtonControl.Visibility = System.Windows.Visibility.Collapsed;
            _RootWindow.DeleteButtonControl.Visibility = System.Windows.Visibility.Collapsed;
            _RootWindow.NewButtonControl.Visibility = System.Windows.Visibility.Collapsed;
            _RootWindow.ChangeListControlVisibility(System.Windows.Visibility.Collapsed, System.Windows.Visibility.Collapsed);

            // The buttons are created only if they do not already exist. Inserting at 0 and then 1
            // puts View before Delete at the start of the panel.
            if (_ShowReportButton is null)
            {
                _ShowReportButton = _CreateButton("View report", _ShowReportButton_Click);
                _RootWindow.BottomButtonsStackPanel.Children.Insert(0, _ShowReportButton);
                _DeleteReportButton = _CreateButton("Delete", _DeleteReportButton_Click);
                _RootWindow.BottomButtonsStackPanel.Children.Insert(1, _DeleteReportButton);
            }
        }

        // The list is reloaded every time the control is loaded.
        await _RefreshReportResults();
    }

    private Button _CreateButton(string name, System.Windows.RoutedEventHandler click)
    {
        var rez = new Button();
        rez.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
        rez.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
        rez.MinWidth = 80.0D;
        rez.Margin = new System.Windows.Thickness(0.0D, 0.0D, 5.0D, 0.0D);
        rez.Content = name;
        rez.Click += click;
        // New buttons start disabled; ResultGrid_SelectionChanged enables them once a row is
        // selected.
        rez.IsEnabled = false;
        return rez;
    }

    private void UserControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
    {
        if (DesignerProperties.GetIsInDesignMode(this))
        {
            return;
        }
        if (_RootWindow is not null)
        {
            if (_ShowReportButton is not null)
            {
                // The handler is detached and the button removed, so the next Loaded builds fresh
                // buttons.
                _ShowReportButton.Click -= _ShowReportButton_Click;
                _RootWindow.BottomButtonsStackPanel.Children.Remove(_ShowReportButton);
                _ShowReportButton = null;
            }
            if (_DeleteReportButton is not null)
            {
                _DeleteReportButton.Click -= _DeleteReportButton_Click;
                _RootWindow.BottomButtonsStackPanel.Children.Remove(_DeleteReportButton);
                _DeleteReportButton = null;
            }
        }
        _RootWindow = null;
    }

    private bool _ValidateFilterValues()
    {
        // Cleared editors are reset to the defaults so the casts below do not fail on null.
        if (_DateFrom.EditValue is null)
            _DateFrom.EditValue = _DefaultDateFrom;
        if (_DateTo.EditValue is null)
            _DateTo.EditValue = _DefaultDateTo;

        // Equal dates are valid. An inverted range shows the warning text and stops the refresh.
        var rez = (DateTime)_DateFrom.EditValue <= (DateTime)_DateTo.EditValue;
        _RangeIsInvalidTextBlock.Visibility = rez ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
        return rez;
    }

    private enum LongTaskType
    {
        Load,
        Delete
    }

    private async System.Threading.Tasks.Task _RefreshReportResults()
    {
        if (!_ValidateFilterValues())
            return;

        LongTask.Start(LongTaskType.Load);
        try
        {
            // If both pickers show the same day, From is that day's midnight and To is 23:59:59 of
            // the same day, so the whole day is included.
            var query = new GalleLin.ClientCommon.WebServiceModels.Reports.ReportScheduledGet()
            {
                From = ((DateTime)_DateFrom.EditValue).Date,
                To = ((DateTime)_DateTo.EditValue).Date.AddDays(1).AddSeconds(-1)
            };
            var rez = await _ReportsScheduled.ReportScheduled_GetList(query);
            // The grid source is replaced only on success. On failure the previous list stays.
            ReportsListSource.Source = rez;
            LongTask.Finish(LongTaskType.Load);
        }
        catch (Exception ex)
        {
            // Finish is also called on the error path so the Load task does not stay active.
            LongTask.Finish(LongTaskType.Load);
            if (_RootWindow is not null)
                GalleLin.Ultra.Extentions.HttpExceptionParcer.RequestErrorParce(_RootWindow.ContentHolder, ex, null);
            return;
        }
    }

    private async void _RefreshButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        await _RefreshReportResults();
    }

    private async void _ShowReportButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        await _ShowSelectedReport();
    }

    private async Task _ShowSelectedReport()
    {
        var result = ResultGrid.SelectedItem as GalleLin.ReportCommon.ReportExecuteResult;
        if (result is null)
            return;

        // The file name comes from the row, so the same result keeps the same name across views.
        var uniqueName = _GetUniqueFileName(result);
        await _ShowReport(result.ID, uniqueName);
    }

    private string _GetUniqueFileName(GalleLin.ReportCommon.ReportExecuteResult? item)
    {
        if (item is null)
            return Path.GetRandomFileName();
        // Report name and ReportResult are joined with "_", trimmed and lower-cased, then passed
        // through GetSafeFileName. A null row gets a random name.
        var name = (item.ReportName + "_" + item.ReportResult).Trim().ToLower();
        return _FilesHelper.GetSafeFileName(name, "");
    }

    private async void _DeleteReportButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        var item = ResultGrid.SelectedItem as GalleLin.ReportCommon.ReportExecuteResult;
        if (item is null)
            return;

        // Yes is the default button, and nothing is deleted unless the user answers Yes.
        var resultMsg = ThemedMessageBox.Show("Scheduled report deleting...", "Do you really want to delete current scheduled report?",
            System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxResult.Yes, new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Question)
            {
                AllowTextSelection = true,
                Owner = System.Windows.Window.GetWindow(this),
                ShowActivated = true,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            });

        if (resultMsg != System.Windows.MessageBoxResult.Yes)
            return;

        LongTask.Start(LongTaskType.Delete);
        try
        {
            await _ReportsScheduled.ReportScheduled_Delete(item.ID);
            LongTask.Finish(LongTaskType.Delete);
        }
        catch (Exception ex)
        {
            LongTask.Finish(LongTaskType.Delete);
            if (_RootWindow is not null)
                GalleLin.Ultra.Extentions.HttpExceptionParcer.RequestErrorParce(_RootWindow.ContentHolder, ex, null);
        }
        // The list is refreshed whether or not the delete succeeded.
        await _RefreshReportResults();
    }

    private async Task _ShowReport(int reportResultID, string fileName)
    {
        // The download uses the ID of the row that is selected in the grid when this runs.
        var item = ResultGrid.SelectedItem as GalleLin.ReportCommon.ReportExecuteResult;
        if (item is null)
            return;

        Stream stream = null;

        try
        {
            stream = await _ReportsScheduled.ReportScheduled_GetFile(item.ID);
        }
        catch (Exception ex)
        {
            if (_RootWindow is not null)
                GalleLin.Ultra.Extentions.HttpExceptionParcer.RequestErrorParce(_RootWindow.ContentHolder, ex, null);
            return;
        }

        // A null stream, Stream.Null or a zero-length stream is treated as a file no longer on the
        // server.
        if (stream is null || stream == Stream.Null || stream.Length == 0)
        {
            ThemedMessageBox.Show("Loading report result", "Unable to load report result. File does not exist on the server anymore.", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxResult.OK, new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Error)
            {
                AllowTextSelection = true,
                Owner = System.Windows.Window.GetWindow(this),
                ShowActivated = true,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            });
            return;
        }

        try
        {
            // UseShellExecute makes the system open the saved file with the application associated
            // with its type.
            var result = _SaveFile(stream, fileName);
            var _ = new System.Diagnostics.Process()
            {
                StartInfo = new System.Diagnostics.ProcessStartInfo(result) { UseShellExecute = true }
            }.Start();
        }
        catch (Exception ex)
        {
            if (_RootWindow is not null)
                GalleLin.Ultra.Extentions.HttpExceptionParcer.RequestErrorParce(_RootWindow.ContentHolder, ex, "Unable to open scheduled report");
        }
    }

    private string _SaveFile(Stream stream, string fileName)
    {

        // The folder path is rebuilt on each save and the subfolder is created if it is missing.
        var target = Path.Combine(_FilesHelper.CreateTempDirectory(), _TempDirName);
        if (!Directory.Exists(target))
        {
            Directory.CreateDirectory(target);
        }
        // ClearDirectory is called with false on the subfolder before each download is written.
        _FilesHelper.ClearDirectory(target, false);
        var rez = Path.Combine(target, fileName);

        // If a file with this name is still there after the clear, its path is returned and the
        // stream is not read.
        if (File.Exists(rez))
        {
            return rez;
        }

        try
        {
            using (var writer = new FileStream(rez, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // Copies in 4096-byte blocks until Read returns 0, then closes both streams.
                int blockSize = 4096;
                Byte[] buffer = new Byte[blockSize];
                int readCount;
                while ((readCount = stream.Read(buffer, 0, blockSize)) > 0)
                {
                    writer.Write(buffer, 0, readCount);
                }
                writer.Close();
                stream.Close();
                stream.Dispose();
                stream = Stream.Null;
            }
        }
        catch (Exception ex)
        {
            // A write error is reported here, but the path is still returned and the caller still
            // tries to open it.
            if (_RootWindow is not null)
                GalleLin.Ultra.Extentions.HttpExceptionParcer.RequestErrorParce(_RootWindow.ContentHolder, ex, null);
        }

        return rez;
    }

    private void _DateFrom_SelectedDateChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
    {
        // Only re-checks the range and toggles the warning. The list is reloaded only by the
        // refresh button.
        _ValidateFilterValues();
    }

    private void ResultGrid_SelectionChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
    {
        var reportResult = ResultGrid.SelectedItem as GalleLin.ReportCommon.ReportExecuteResult;
        // View needs a row with a non-empty ReportResult; Delete needs only a selected row.
        if (_ShowReportButton is not null)
            _ShowReportButton.IsEnabled = reportResult is not null && !string.IsNullOrEmpty(reportResult.ReportResult);

        if (_DeleteReportButton is not null)
            _DeleteReportButton.IsEnabled = reportResult is not null;
    }

    private async void resultDataGrid_MouseDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
    {
        // Double-click uses CurrentItem and the same non-empty ReportResult rule as the View
        // button.
        var result = ResultGrid.CurrentItem as GalleLin.ReportCommon.ReportExecuteResult;
        if (result is null || string.IsNullOrEmpty(result.ReportResult))
            return;

        var uniqueName = _GetUniqueFileName(result);
        await _ShowReport(result.ID, uniqueName);
    }
}
