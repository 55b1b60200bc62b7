/*
 * Edits one report schedule: which report it runs, its name, its timing and its filter values.
 * When the bound ReportSchedule changes, a default report is chosen if none is set, and the filter
 * panel is loaded with the saved parameters. UpdgradeDataContext writes the filter values back
 * into the schedule's Parameters as strings. The isInInit flag ties the two handlers together: it
 * decides whether that filter load clears HasChanges, so opening a schedule does not count as an
 * edit. Validate checks the name binding, the report binding, the schedule control and the filter
 * panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.Settings.Schedules;

namespace GalleLin.Ultra.UI.Reports;

public partial class ScheduleReports : UserControl, IUIType, IValidateForm
{
    public GalleLin.Ultra.Helpers.LongTaskHelper LongTask { get; private set; }
    public UIInterface UIType => UIInterface.Reports;

    private readonly GalleLin.Ultra.Models.GlobalData _GlobalData;
    public CollectionViewSource ReportsListSource { get; private set; }

    public ScheduleReports(GalleLin.Ultra.Models.GlobalData globalData)
    {
        _GlobalData = globalData;
        ReportsListSource = new CollectionViewSource();
        LongTask = new GalleLin.Ultra.Helpers.LongTaskHelper();

        InitializeComponent();

        // The filter panel is set to relative date ranges.
        _ReportFilters.RelativeDateRanges = true;
    }

    private bool Isloaded = false;
    /// <summary>
    /// Makes all four of the host form's standard buttons visible. If there is no ITreeForm parent,
    /// Isloaded stays false, so DataContext changes keep loading the filters directly.
    /// </summary>
    private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        var parentWindow = Extentions.ContentExtention.FindParent<ITreeForm>(this);
        if (parentWindow is null)
            return;
        parentWindow.CancelButtonControl.Visibility = System.Windows.Visibility.Visible;
        parentWindow.SaveButtonControl.Visibility = System.Windows.Visibility.Visible;
        parentWindow.DeleteButtonControl.Visibility = System.Windows.Visibility.Visible;
        parentWindow.NewButtonControl.Visibility = System.Windows.Visibility.Visible;

        Isloaded = true;
    }

    public bool Validate()
    {
        var result = true;
        // UpdateSource pushes the editor text through its binding, so validation errors show
        // before HasError is read.
        var nameBindingExpression = NameTextBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
        nameBindingExpression.UpdateSource();
        if (nameBindingExpression.HasError)
            result = false;

        var reportBindingExpression = SelectedReportComboBox.GetBindingExpression(System.Windows.Controls.Primitives.Selector.SelectedValueProperty);
        reportBindingExpression.UpdateSource();
        if (reportBindingExpression.HasError)
            result = false;

        // The &= form runs each later check even after an earlier one has failed.
        result &= ScheduleCtl.Validate();
        result &= !_ReportFilters.ValidateReportFilters();

        return result;
    }

    private void WindowControl_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is not ReportSchedule rs)
        {
            return;
        }
        // A ReportID of 0 takes the view's current item, or its first item if none is current, and
        // falls back to 0 when the list is empty. HasChanges is then reset so this default is not
        // flagged as a change.
        if (rs.ReportID == 0)
        {
            if (ReportsListSource.View.CurrentItem is null)
                ReportsListSource.View.MoveCurrentToFirst();

            rs.ReportID = (ReportsListSource.View.CurrentItem as GalleLin.ClientCommon.WebServiceModels.Reports.ReportType)?.ID ?? 0;
            rs.HasChanges = false;
        }

        // Any ID other than int.MaxValue sets isInInit, so the next filter load resets HasChanges;
        // for int.MaxValue the flag is cleared and HasChanges is left as it is.
        if (rs.ID != int.MaxValue)
        {
            isInInit = true;
        }
        else
        {
            isInInit = false;
        }

        // Until Loaded has run, the filters are loaded by calling the selection handler directly
        // with null event arguments.
        if (!Isloaded)
            SelectedReportComboBox_SelectionChanged(SelectedReportComboBox, null);
    }

    private void _ReportFilters_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (DataContext is not ReportSchedule rs)
        {
            return;
        }
        // Every change in the filter panel marks the schedule as changed.
        rs.HasChanges = true;
    }

    public void UpdgradeDataContext()
    {
        if (DataContext is not ReportSchedule scheduledTask)
        {
            return;
        }
        // All known filter names are removed first, so filters the current report no longer sets
        // do not stay in Parameters. Null values are skipped below, so their keys stay absent.
        foreach (var item in GalleLin.ReportCommon.ReportFilterNames.NamesCollection)
            scheduledTask.Parameters.Remove(item);

        var rez = _ReportFilters.CollectFilterParams();
        foreach (var item in rez)
        {
            if (item.Value is null)
                continue;
            // DateTime uses the "u" universal sortable format and TimeSpan the "c" constant
            // format, for example 01:30:00. An int array {3, 7, 9} becomes "3,7,9".
            if (item.Value is DateTime)
                scheduledTask.Parameters[item.Key] = ((DateTime)item.Value).ToString("u");

            else if (item.Value is TimeSpan)
                scheduledTask.Parameters[item.Key] = ((TimeSpan)item.Value).ToString("c");

            else if (item.Value is int[])
                scheduledTask.Parameters[item.Key] = string.Join(",", (int[])item.Value);

            else if (item.Value is GalleLin.ReportCommon.Models.CredentialCode[])
                scheduledTask.Parameters[item.Key] = string.Join(",", ((GalleLin.ReportCommon.Models.CredentialCode[])item.Value).Select(i => i.ToStringWithCardFormatID()));

            else if (item.Value is List<Tuple<int, GalleLin.Common.ObjectType>>)
                scheduledTask.Parameters[item.Key] = Newtonsoft.Json.JsonConvert.SerializeObject(item.Value);

            else if (item.Value is GalleLin.ReportCommon.Models.CardholderFieldSettings)
            {
                var obj = (GalleLin.ReportCommon.Models.CardholderFieldSettings)item.Value;
                var serializerOptions = new Newtonsoft.Json.JsonSerializerSettings();
                // Five named properties are left out of the JSON. SplitParts then stores the text
                // under item.Key, with 450 as its last argument.
                serializerOptions.ContractResolver = new GalleLin.Common.IgnorePropertiesResolver(["ObjectType", "NameWithParent", "HardwareType", "Description", "TenantID"]);

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(obj, serializerOptions);
                GalleLin.ReportCommon.ReportFilterHelper.Instance.SplitParts(scheduledTask.Parameters, item.Key, json, 450);
            }

            else
                scheduledTask.Parameters[item.Key] = item.Value.ToString();
        }
    }

    private bool isInInit = true;
    private async void SelectedReportComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (SelectedReportComboBox.SelectedItem is not GalleLin.ClientCommon.WebServiceModels.Reports.ReportType rt)
        {
            // With no report selected, the filter panel is cleared and the schedule is left
            // unchanged.
            _ReportFilters.ClearRequestHolder();
            return;
        }

        if (DataContext is not ReportSchedule scheduledTaskEx)
            return;

        scheduledTaskEx.ReportName = rt.Name;
        // The filters are built from the saved Parameters. If this load came from a DataContext
        // change that set isInInit, HasChanges is cleared afterwards. Clearing the flag means
        // later selections by the user stay marked as changes.
        await _ReportFilters.ActivateFilters(rt, scheduledTaskEx.Parameters);
        if (isInInit)
            scheduledTaskEx.HasChanges = false;

        isInInit = false;
    }
}
