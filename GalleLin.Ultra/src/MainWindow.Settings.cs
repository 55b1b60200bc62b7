/*
 * Routes the main window's settings, schedule and report commands to routines that open layout
 * documents. Each executed-command handler compares e.Command by reference with commands stored in
 * the application resources, then hands off to an opener for one window type. Most openers follow
 * the same order: check the operator's right for a UI page through IsNoRightsForAccess, then call
 * ShowLayoutDocument with only the window type and stop if it returns non-null. Otherwise they
 * build content with GetContent and pass it to a second ShowLayoutDocument call. The ObjectToOpen
 * taken from e.Parameter is passed to both ShowLayoutDocument calls, and is null when the
 * parameter is of another type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using DevExpress.Xpf.Core;

using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI;
using GalleLin.Ultra.UI.Reports;

namespace GalleLin.Ultra;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : ThemedWindow, IMainWindow
{
    #region Methods

    #region Command functions

    /// <summary>
    /// Picks which member of the reports cache serves a report command by testing the command
    /// against five resource keys in turn. Anything that matches none of them falls through to
    /// TimeAndAttendanceReports, including a null command or a missing resource. For example, the
    /// command stored under "OpenStatusReports" yields cache.StatusReports.
    /// </summary>
    private Func<ITreeForm, Task> GetFunction(ReportsCache cache, ICommand command)
    {
        // The == here compares ICommand references, so a command matches only if it is the same
        // instance stored under that resource key. An equal-looking command from elsewhere does
        // not match. A key absent from the resources gives null after the as-cast.
        if (command == Application.Current.Resources["OpenCardholderReports"] as ICommand)
            return cache.CardholderReports;
        else if (command == Application.Current.Resources["OpenConfigurationReports"] as ICommand)
            return cache.ConfigurationReports;
        else if (command == Application.Current.Resources["OpenEventReports"] as ICommand)
            return cache.EventReports;
        else if (command == Application.Current.Resources["OpenStatusReports"] as ICommand)
            return cache.StatusReports;
        else if (command == Application.Current.Resources["OpenVisitorsReports"] as ICommand)
            return cache.VisitorsReports;
        else
            return cache.TimeAndAttendanceReports;
    }

    /// <summary>
    /// Opens the schedule report history document without consulting operator rights and without an
    /// ObjectToOpen. Like the other handlers it is async void to fit the routed-command handler
    /// signature, so an exception after an await surfaces on the dispatcher rather than to a
    /// caller.
    /// </summary>
    private async void OpenScheduleReportsHistory(object sender, ExecutedRoutedEventArgs e)
    {
        // A non-null result from this first call ends the handler before any content is built.
        // This keeps GetContent from running when that call already yields a document.
        if (await this.ShowLayoutDocument(OpenedWindowTypes.ScheduleReportHistory) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.ScheduleReportHistory, e.Command);
        // A null from GetContent means there is nothing to show, so the handler returns without a
        // second ShowLayoutDocument call.
        if (content == null) return;
        // The direct cast expects GetContent to return a TreeFormElement for this window type; any
        // other type throws InvalidCastException.
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.ScheduleReportHistory);
    }

    /// <summary>
    /// Same three-step flow as the history handler, for the ScheduleReports window type, again with
    /// no rights check.
    /// </summary>
    private async void ScheduleReportsCommand(object sender, ExecutedRoutedEventArgs e)
    {
        if (await this.ShowLayoutDocument(OpenedWindowTypes.ScheduleReports) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.ScheduleReports, e.Command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.ScheduleReports);
    }

    private void MusterTracSettingsCommand(object sender, ExecutedRoutedEventArgs e)
    {
    }

    #endregion

    /// <summary>
    /// Returns true when the operator must not open the given page. Each step of the
    /// null-conditional chain turns missing global data, missing rights or no entry for the page
    /// into a null right, and a null right counts as no access.
    /// </summary>
    private bool IsNoRightsForAccess(UIInterface uiInterface)
    {
        // Only the first rights entry whose Page equals uiInterface is considered; later
        // duplicates for the same page are ignored.
        var right = this.globalData?.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == uiInterface);
        // An entry with Right == Rights.None denies access, and any other value allows it. For
        // example, an entry for JalvetoHolidays set to Rights.None makes OpenHolidays return at
        // once.
        return right == null || right.Right == Rights.None;
    }

    /// <summary>
    /// Returns Task rather than void so the dispatching handler can await it and the steps run in
    /// order. The rights check comes first, so a denied operator gets neither the first
    /// ShowLayoutDocument call nor new content.
    /// </summary>
    private async Task OpenEventsForCardsExpiration(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoEventsForPersonnelExpiration)) return; // 53

        // openTo goes to the first call as well, so both calls receive the same ObjectToOpen, or
        // null when e.Parameter was not one.
        if (await this.ShowLayoutDocument(OpenedWindowTypes.EventsForCardsExpiration, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.EventsForCardsExpiration, command);
        if (content == null) return;
        // Passes the same window type and openTo as the first call, so both calls describe the
        // same document.
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.EventsForCardsExpiration, openTo);
    }

    private async Task OpenOperatorDefinedFields(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoCardholderDefinedFields)) return; // 7

        if (await this.ShowLayoutDocument(OpenedWindowTypes.OperatorDefinedFields, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.OperatorDefinedFields, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.OperatorDefinedFields, openTo);
    }

    private async Task OpenDropDownEntries(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoDropDown)) return; // 21

        if (await this.ShowLayoutDocument(OpenedWindowTypes.DropDownEntries, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.DropDownEntries, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DropDownEntries, openTo);
    }

    private async Task OpenCardholderCustomFields(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoCardholderCustom)) return; // 8

        if (await this.ShowLayoutDocument(OpenedWindowTypes.CardholderCustomFields, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.CardholderCustomFields, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.CardholderCustomFields, openTo);
    }

    /// <summary>
    /// Dispatches the four cardholder setting commands. The branches are tested in order, the first
    /// reference match wins, and a command matching none of them does nothing.
    /// </summary>
    private async void CardholderSettingsCommand(object sender, ExecutedRoutedEventArgs e)
    {
        // e.Parameter is converted with as, so a parameter that is not an ObjectToOpen reaches the
        // opener as null instead of throwing.
        if (e.Command == Application.Current.Resources["EventsForCardsExpiration"] as ICommand)
            await OpenEventsForCardsExpiration(e.Command, e.Parameter as ObjectToOpen);
        else if (e.Command == Application.Current.Resources["OperatorDefinedFields"] as ICommand)
            await OpenOperatorDefinedFields(e.Command, e.Parameter as ObjectToOpen);
        else if (e.Command == Application.Current.Resources["DropDownEntries"] as ICommand)
            await OpenDropDownEntries(e.Command, e.Parameter as ObjectToOpen);
        else if (e.Command == Application.Current.Resources["CardholderCustomFields"] as ICommand)
            await OpenCardholderCustomFields(e.Command, e.Parameter as ObjectToOpen);
    }

    /// <summary>
    /// Follows the same rights, first call, GetContent and second call order as the cardholder
    /// openers, for the e-mail settings page.
    /// </summary>
    private async Task OpenEMailSettings(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoSettingsEmail)) return; // 32

        if (await this.ShowLayoutDocument(OpenedWindowTypes.EMailSettings, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.EMailSettings, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.EMailSettings, openTo);
    }

    private async Task OpenHisLogSettings(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoHistoricalLogSettings)) return; // 37

        if (await this.ShowLayoutDocument(OpenedWindowTypes.HisLogSettings, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.HisLogSettings, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.HisLogSettings, openTo);
    }

    /// <summary>
    /// Same flow; only the UI page checked and the window type differ from the neighbouring
    /// openers.
    /// </summary>
    private async Task OpenCompanyInfoSettings(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoSettingsCompanyInf)) return; // 38

        if (await this.ShowLayoutDocument(OpenedWindowTypes.CompanyInfo, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.CompanyInfo, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.CompanyInfo, openTo);
    }

    private async Task OpenCustomerSettings(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoSettingsCustomer)) return; // 39

        if (await this.ShowLayoutDocument(OpenedWindowTypes.CustomerSettings, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.CustomerSettings, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.CustomerSettings, openTo);
    }

    private async Task OpenFoldersConfiguration(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoSettingsFoldersConfig)) return; // 40

        if (await this.ShowLayoutDocument(OpenedWindowTypes.FoldersConfiguration, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.FoldersConfiguration, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.FoldersConfiguration, openTo);
    }

    /// <summary>
    /// Same flow for licensing and support; a denied right returns before either ShowLayoutDocument
    /// call.
    /// </summary>
    private async Task OpenLicensingSupport(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoLicensingAndSupport)) return; // 50

        if (await this.ShowLayoutDocument(OpenedWindowTypes.LicensingSupport, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.LicensingSupport, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.LicensingSupport, openTo);
    }

    private async Task OpenEventGridColors(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoPropertiesColorsOfEvents)) return; // 55

        if (await this.ShowLayoutDocument(OpenedWindowTypes.EventGridColors, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.EventGridColors, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.EventGridColors, openTo);
    }

    private async Task OpenCardsViewConfiguration(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoSettingsCardView)) return; // 70

        if (await this.ShowLayoutDocument(OpenedWindowTypes.CardsViewConfig, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.CardsViewConfig, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.CardsViewConfig, openTo);
    }

    /// <summary>
    /// Same flow; this opener checks a UI page whose name lacks the Jalveto prefix used by the
    /// others.
    /// </summary>
    private async Task OpenEndUserPortalRegistration(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.SettingsEndUserPortalRegistration)) return; // 104

        if (await this.ShowLayoutDocument(OpenedWindowTypes.EndUserPortalRegistration, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.EndUserPortalRegistration, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.EndUserPortalRegistration, openTo);
    }

    /// <summary>
    /// Dispatches the nine customer-settings commands by reference comparison in a fixed order. A
    /// command matching no branch falls off the end and nothing opens.
    /// </summary>
    private async void CustomerSettingsCommand(object sender, ExecutedRoutedEventArgs e)
    {
        if (e.Command == Application.Current.Resources["OpenEMailSettings"] as ICommand)
            await OpenEMailSettings(e.Command, e.Parameter as ObjectToOpen);
        else if (e.Command == Application.Current.Resources["OpenHisLogSettings"] as ICommand)
            await OpenHisLogSettings(e.Command, e.Parameter as ObjectToOpen);
        else if (e.Command == Application.Current.Resources["OpenCompanyInfoSettings"] as ICommand)
            await OpenCompanyInfoSettings(e.Command, e.Parameter as ObjectToOpen);
        else if (e.Command == Application.Current.Resources["OpenCustomerSettings"] as ICommand)
            await OpenCustomerSettings(e.Command, e.Parameter as ObjectToOpen);
        else if (e.Command == Application.Current.Resources["OpenFoldersConfiguration"] as ICommand)
            await OpenFoldersConfiguration(e.Command, e.Parameter as ObjectToOpen);
        else if (e.Command == Application.Current.Resources["LicensingSupport"] as ICommand)
            await OpenLicensingSupport(e.Command, e.Parameter as ObjectToOpen);
        else if (e.Command == Application.Current.Resources["EventGridColors"] as ICommand)
            await OpenEventGridColors(e.Command, e.Parameter as ObjectToOpen);
        else if (e.Command == Application.Current.Resources["CardsViewConfiguration"] as ICommand)
            await OpenCardsViewConfiguration(e.Command, e.Parameter as ObjectToOpen);
        else if (e.Command == Application.Current.Resources["OpenEndUserPortalRegistration"] as ICommand)
            await OpenEndUserPortalRegistration(e.Command, e.Parameter as ObjectToOpen);
    }

    /// <summary>
    /// Same opener flow for the operator command schedule page.
    /// </summary>
    private async Task OpenOperatorCommandSchedule(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoSchedulesOperatorCommand)) return; // 44

        if (await this.ShowLayoutDocument(OpenedWindowTypes.OperatorCommandSchedule, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.OperatorCommandSchedule, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.OperatorCommandSchedule, openTo);
    }

    /// <summary>
    /// Same flow for grouped operator schedules, which checks its own UI page separately from
    /// OpenOperatorCommandSchedule.
    /// </summary>
    private async Task OpenOperatorGroupedSchedules(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoSchedulesGroupOperatorCommand)) return; // 56

        if (await this.ShowLayoutDocument(OpenedWindowTypes.OperatorGroupedSchedule, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.OperatorGroupedSchedule, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.OperatorGroupedSchedule, openTo);
    }

    /// <summary>
    /// Dispatches the two operator schedule commands; any other command does nothing.
    /// </summary>
    private async void OperatorCommandScheduleCommand(object sender, ExecutedRoutedEventArgs e)
    {
        if (e.Command == Application.Current.Resources["OperatorCommandSchedule"] as ICommand)
            await OpenOperatorCommandSchedule(e.Command, e.Parameter as ObjectToOpen);
        else if (e.Command == Application.Current.Resources["OperatorGroupedSchedule"] as ICommand)
            await OpenOperatorGroupedSchedules(e.Command, e.Parameter as ObjectToOpen);
    }

    /// <summary>
    /// Same opener flow for time periods.
    /// </summary>
    private async Task OpenTimePeriods(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoTimePeriods)) return; // 3

        if (await this.ShowLayoutDocument(OpenedWindowTypes.TimePeriods, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.TimePeriods, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.TimePeriods, openTo);
    }

    private async Task OpenHolidays(ICommand command, ObjectToOpen openTo)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoHolidays)) return; // 4

        if (await this.ShowLayoutDocument(OpenedWindowTypes.Holidays, openTo) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.Holidays, command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.Holidays, openTo);
    }

    /// <summary>
    /// Dispatches the time period and holiday commands; any other command does nothing.
    /// </summary>
    private async void OpenTimePeriodSettingsWindow(object sender, ExecutedRoutedEventArgs e)
    {
        if (e.Command == Application.Current.Resources["OpenTimePeriodsSettings"] as ICommand)
            await OpenTimePeriods(e.Command, e.Parameter as ObjectToOpen);
        else if (e.Command == Application.Current.Resources["OpenHolidaysSettings"] as ICommand)
            await OpenHolidays(e.Command, e.Parameter as ObjectToOpen);
    }

    /// <summary>
    /// Does the rights check and the opening steps inline instead of through a separate opener.
    /// e.Parameter is converted with as at each use, giving the same ObjectToOpen or null both
    /// times.
    /// </summary>
    private async void OpenAccessLevelsSettingsWindow(object sender, ExecutedRoutedEventArgs e)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoAccessLevels)) return; // 5

        if (await this.ShowLayoutDocument(OpenedWindowTypes.AccessLevel, e.Parameter as ObjectToOpen) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.AccessLevel, e.Command);
        if (content == null) return;
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.AccessLevel, e.Parameter as ObjectToOpen);
    }

    /// <summary>
    /// Same inline flow for groups. The rights check still precedes both ShowLayoutDocument calls.
    /// </summary>
    private async void OpenGroupsSettingsWindow(object sender, ExecutedRoutedEventArgs e)
    {
        if (IsNoRightsForAccess(UIInterface.JalvetoGroups)) return; // 6

        if (await this.ShowLayoutDocument(OpenedWindowTypes.Groups, e.Parameter as ObjectToOpen) != null)
            return;
        var content = this.GetContent(OpenedWindowTypes.Groups, e.Command);
        if (content == null) return;
        // GetContent for the Groups window type must return a List<TreeFormElement>, and it goes
        // to a ShowLayoutDocument overload that takes a trailing integer argument, here 0. A
        // return of another type throws InvalidCastException at this cast.
        await this.ShowLayoutDocument((List<TreeFormElement>)content, OpenedWindowTypes.Groups, e.Parameter as ObjectToOpen, 0);
    }
    #endregion
}
