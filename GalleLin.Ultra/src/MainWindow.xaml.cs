/*
 * Turns a screen type into what the main window's docking host displays. GetContent switches on an
 * OpenedWindowTypes value and returns one TreeFormElement, a list of them shown as tabs, or a
 * control resolved from the application's service provider, and unhandled types give null. Each
 * TreeFormElement bundles a view type and a data-context type with delegates taken from that
 * screen's cache, such as preload, list, save, delete, copy, init and filter, so the host can run
 * the screen through them. Most branches need the ribbon button of the clicked command for icon,
 * caption, tooltip and help topic. License flags in globalData decide which tabs exist and whether
 * tenant filtering is offered.
 */
#region


using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Ribbon;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using CardholderField = GalleLin.ClientCommon.WebServiceModels.CardholderField;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.Cardholders;
using GalleLin.Ultra.UI.HardwareConfiguration;
using GalleLin.Ultra.UI.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.UI.SystemAdministration.AlarmEventDefinitions;
using GalleLin.Ultra.UI.SystemAdministration.Dashboard;
using GalleLin.Ultra.UI.ExternalSystems.CCTV;
using GalleLin.Ultra.ViewModels.AlarmEventDefinition;
using GalleLin.Ultra.UI.HardwareConfiguration.Mercury;
using GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy;

#endregion
namespace GalleLin.Ultra;

/// <summary>Interaction logic for MainWindow.xaml</summary>
public partial class MainWindow : ThemedWindow, IMainWindow
{
    #region
    /// <summary>
    /// Maps a screen type to what the docking host shows: a single TreeFormElement, a list of them
    /// (one tab each), or a control resolved from the container. It returns null when the screen's
    /// ribbon button is needed but not found, and for any type not listed. selectedIndex is 0
    /// except on the Reports screen, where it marks the tab matching the clicked command.
    /// </summary>
    private object GetContent
    (
        OpenedWindowTypes type,
        ICommand? command,
        out int selectedIndex,
        LayoutPanel? layoutContent = null
    )
    {
        // The out parameter must be assigned on every path before the method returns. A value of 0
        // selects the first tab, and only the Reports branch changes it after this point.
        selectedIndex = 0;
        // The button is looked up once, before the switch, even for screen types that never read
        // it. It may be null, and each case decides for itself whether a missing button ends the
        // call with null or does not matter.
        var button = FindRibbonButton(command);
        // Services are resolved from the application's root provider on each call. Whether an
        // instance is new or shared depends on how it was registered.
        var scopedProvider =
            ((App)Application.Current)
            .serviceProvider
            ;

        // Every case returns from inside its own body, so no screen falls through into the next.
        // The only shared body is the one behind the four stacked live-view labels.
        switch ( type )
        {
            #region

            #region Monitoring

            // HistoricalLog
            case OpenedWindowTypes.HistoricalLog:
                // The historical log screen needs the ribbon button for its icon, name and help.
                // Without the button it returns null.
                if ( button is not null )
                {
                    // Only display data plus the view and data-context types are set here. This
                    // element carries no cache, list, save or delete delegates, and
                    // BaseHardwareClass serves as its data-context type.
                    return
                        new TreeFormElement()
                        {
                            Image = button.Glyph
                        , Name = button.Content.ToString()
                        , HelpTopicId = button.GetHelpTopicId()
                        , ToolTip = button.ToolTip as string
                        , UserControl = typeof(HistoricalLogView)
                        , DataContextType = typeof(BaseHardwareClass)
                        };
                }

                return null;

            #endregion

            #region HardwareConfiguration

            // The tenants screen does not use the ribbon button at all. Its icon comes from a
            // resource image and its caption and tooltip are fixed strings, so it still opens when
            // the button lookup found nothing.
            case OpenedWindowTypes.Tenant:

                // GetRequiredService throws if the cache is not registered, unlike the GetService
                // calls used for reports, groups, favorites and FENRIVEX.
                var cache =
                    scopedProvider
                    .GetRequiredService<TenantsCache>()
                    ;

                // Both nested ternaries test the same condition, so HelpTopicId ends up as
                // HelpTopicIdHelper[command] when the command is a key and null otherwise.
                // IsFilterEnable is set to false, so no filter box is offered on the tenants
                // screen whatever the license holds.
                return
                    new TreeFormElement()
                    {
                        Image =
                            ResourceHelper.GetImageFromResource("small/Tenants.png")
                    , Name = "Tenants"
                    , ToolTip = "Tenants"
                    , UserControl = typeof(TenantsControl)
                    , DataContextType = typeof(Tenant)
                    , GetItemsSource = cache.GetItemsSource
                    , Save = cache.Save
                    , Delete = cache.Delete
                    , CheckEnableDelete = cache.CheckEnableDelete
                    , HelpTopicId =
                        HelpTopicIdHelper is not null
                        && HelpTopicIdHelper.ContainsKey(command)
                            ? HelpTopicIdHelper is not null
                              && HelpTopicIdHelper.ContainsKey(command)
                                ? HelpTopicIdHelper[command]
                                : null
                            : null
                    , IsFilterEnable = false
                    };


            // Opening any report opens its whole ribbon group. One tab is built for each button in
            // the group that contains the clicked command, and selectedIndex points at the tab
            // that belongs to the clicked button.
            case OpenedWindowTypes.Reports:
                List<TreeFormElement> list = [];

                // GetService returns null if ReportsCache is not registered. The loop body would
                // then throw on the first button, because cacheRprts is used without a null check.
                var cacheRprts =
                    scopedProvider
                    .GetService<UI.Reports.ReportsCache>()
                    ;

                // OfType removes every non-button item before the loop starts, so i counts only
                // buttons. At each comparison i therefore equals the position that the tab just
                // added holds in list.
                var i = 0;

                // Builds one tab per button in the ribbon group that holds the clicked command. If
                // the group or its items are missing, the list is empty.
                foreach ( var item in
                    GetRibbonGroup(command)?.Items?
                        .OfType<BarButtonItem>()
                    ?? [])
                {
                    // Every tab shares the ReportFilterHolder view, the ReportType data context
                    // and one cache instance. GetFunction picks the item source from each button's
                    // own command, and the help topic is also keyed by that command rather than by
                    // the clicked one, so each report tab can carry its own help.
                    list.Add
                    (
                        new TreeFormElement()
                        {
                            Image = item.LargeGlyph
                        , Name = item.Content.ToString()
                        , HelpTopicId =
                            HelpTopicIdHelper is not null
                            && HelpTopicIdHelper.ContainsKey(item.Command)
                                ? HelpTopicIdHelper[item.Command]
                                : null
                        , UserControl = typeof(UI.Reports.ReportFilterHolder)
                        , DataContextType = typeof(ClientCommon.WebServiceModels.Reports.ReportType)
                        , PreLoadCache = cacheRprts.PreLoadCache
                        , GetItemsSource = GetFunction(cacheRprts, item.Command)
                        , Cache = cacheRprts
                        }
                    );

                    // Item.Command is compared to the clicked command so the report that was
                    // clicked becomes the selected tab. If nothing matches, selectedIndex stays 0
                    // and the first report opens.
                    if ( command == item.Command )
                    {
                        // Example: buttons A, B and C, with C clicked, give i = 2 when C is
                        // reached, so the third tab opens. If two buttons carried the clicked
                        // command, the later index would be kept, because the loop does not stop
                        // at the first match.
                        selectedIndex = i;
                    }

                    i++;
                }

                // When no group or item list is found, this list is empty rather than null. The
                // caller then receives a screen with zero tabs instead of the null that a missing
                // button gives on other screens.
                return list;

            // GROUPS
            case OpenedWindowTypes.Groups:
                // A single GroupsCache serves every group tab built below. The tabs share its
                // list, save, delete, full-fetch and removal delegates and differ only in icon,
                // captions, preload delegate, InitNewObject and the group type captured by their
                // filter.
                var cacheGroups =
                    scopedProvider
                    .GetService<UI.SystemAdministration.GroupsCache>()
                    ;

                List<TreeFormElement> lst = [];

                // Declared once and reassigned to a fresh element in each block before it is
                // added. Setting filter properties on grp therefore only touches the tab being
                // built at that moment, never a tab already in lst.
                TreeFormElement grp;

                // Each device type gets a group tab only if the license enables that global type.
                // The order of these blocks is the tab order: controllers, doors, elevators,
                // readers, inputs, outputs, floors, then cardholders.
                if ( globalData
                     .License
                     .IsGlobalTypeEnabled(GlobalHardwareType.Controllers)
                )
                {
                    // Controllers_PreLoadCache is what ties this tab to controller data. No delete
                    // check is given. InitNewObject casts each new object to Group and stamps the
                    // Controllers type on it, so a group created on this tab belongs to it.
                    grp =
                        new TreeFormElement()
                        {
                            Image =
                                ResourceHelper
                                .GetImageFromResource
                                (
                                    "large/Controller.png"
                                )
                        , Name = "Controllers"
                        , ToolTip = "Controllers"
                        , WindowTitle = "Controller Groups"
                        , Cache = cacheGroups
                        , UserControl = typeof(UI.SystemAdministration.Groups)
                        , DataContextType = typeof(Group)
                        , GetItemsSource = cacheGroups.GetList
                        , Save = cacheGroups.Save
                        , Delete = cacheGroups.Delete
                        , CheckEnableDelete = null
                        , PreLoadCache =
                            cacheGroups.Controllers_PreLoadCache
                        , HelpTopicId =
                            HelpTopicIdHelper is not null
                            && HelpTopicIdHelper.ContainsKey(command)
                                ? HelpTopicIdHelper?[command]
                                : null
                        , ControlRemovedFromParent =
                            cacheGroups.ControlRemovedFromParent
                        , GetFullElement =
                            cacheGroups.GetAsync
                        , InitNewObject = o =>
                                          ( ( Group )o ).GroupType =
                                              GlobalHardwareType.Controllers
                        };
                    // The tenant filter box is shown only when multi-tenancy is licensed and
                    // enabled. FilterByMethod is still set below either way.
                    if ( globalData
                         .License
                         .OptionalFeatures
                         .Any
                         (
                          x =>
                              x.IsEnabled
                              && ( x.Feature == OptionalFeatures.MultiTenancy )
                         )
                    )
                    {
                        // If the host shows this label through WPF access text, the leading
                        // underscore makes F its access key rather than a visible character. The
                        // same label text is used on every tenant-filtered screen.
                        grp.IsFilterEnable = true;
                        grp.FilterLabel = "_Filter by tenant:";
                    }

                    // The filter lambda captures the group type, so each tab keeps only groups of
                    // its own kind. All tabs share one GroupsCache.
                    grp.FilterByMethod =
                        ( a, b ) => GroupsFilter
                            (
                             a as Group
                           , b as BaseHardwareClass
                             , GlobalHardwareType
                                   .Controllers
                            )
                        ;
                    // The add sits inside the license check, so an unlicensed device type leaves
                    // no tab at all and every later tab moves up one position.
                    lst.Add(grp);
                }

                // Door groups repeat the controllers construction. Only the icon, captions,
                // preload delegate and the Door type used by InitNewObject and by the filter
                // change.
                if ( globalData
                     .License
                     .IsGlobalTypeEnabled(GlobalHardwareType.Door)
                )
                {
                    // Each tab builds its own TreeFormElement even though most members point at
                    // the same cache methods. Changing a shared delegate therefore means editing
                    // every one of these blocks, including the cardholders tab.
                    grp =
                        new TreeFormElement()
                        {
                            Image =
                                ResourceHelper
                                .GetImageFromResource
                                (
                                    "large/Doors.png"
                                )
                        , Name = "Doors"
                        , ToolTip = "Doors"
                        , WindowTitle = "Door Groups"
                        , Cache = cacheGroups
                        , UserControl = typeof(UI.SystemAdministration.Groups)
                        , DataContextType = typeof(Group)
                        , GetItemsSource = cacheGroups.GetList
                        , Save = cacheGroups.Save
                        , Delete = cacheGroups.Delete
                        , CheckEnableDelete = null
                        , PreLoadCache = cacheGroups.Doors_PreLoadCache
                        , HelpTopicId =
                            HelpTopicIdHelper is not null
                            && HelpTopicIdHelper.ContainsKey(command)
                                ? HelpTopicIdHelper?[command]
                                : null
                        , ControlRemovedFromParent =
                            cacheGroups.ControlRemovedFromParent
                        , GetFullElement =
                            cacheGroups.GetAsync
                        , InitNewObject = o =>
                                          ( ( Group )o ).GroupType =
                                              GlobalHardwareType.Door
                        };
                    // The same multi-tenancy query runs again for each tab instead of once for the
                    // whole screen. Its result feeds only IsFilterEnable and FilterLabel of the
                    // tab being built.
                    if ( globalData
                         .License
                         .OptionalFeatures
                         .Any
                         (
                          x =>
                              x.IsEnabled
                              && ( x.Feature == OptionalFeatures.MultiTenancy )
                         )
                    )
                    {
                        grp.IsFilterEnable = true;
                        grp.FilterLabel = "_Filter by tenant:";
                    }

                    // The lambda captures the enum constant, not grp, so reusing grp for the next
                    // tab does not alter which group type this filter keeps.
                    grp.FilterByMethod =
                        ( a, b ) => GroupsFilter
                            (
                             a as Group
                           , b as BaseHardwareClass
                             , GlobalHardwareType
                                   .Door
                            )
                        ;

                    // Door groups are added after controller groups, which fixes their tab
                    // position when both device types are licensed.
                    lst.Add(grp);
                }

                // Elevator groups follow the same shape, with Elevators_PreLoadCache and the
                // Elevators type.
                if ( globalData
                     .License
                     .IsGlobalTypeEnabled(GlobalHardwareType.Elevators)
                )
                {
                    grp =
                        new TreeFormElement()
                        {
                            Image =
                                ResourceHelper
                                .GetImageFromResource
                                (
                                    "large/Elevator.png"
                                )
                        , Name = "Elevators"
                        , ToolTip = "Elevators"
                        , WindowTitle = "Elevator Groups"
                        , Cache = cacheGroups
                        , UserControl = typeof(UI.SystemAdministration.Groups)
                        , DataContextType = typeof(Group)
                        , GetItemsSource = cacheGroups.GetList
                        , Save = cacheGroups.Save
                        , Delete = cacheGroups.Delete
                        , CheckEnableDelete = null
                        , PreLoadCache =
                            cacheGroups.Elevators_PreLoadCache
                        , HelpTopicId =
                            HelpTopicIdHelper is not null
                            && HelpTopicIdHelper.ContainsKey(command)
                                ? HelpTopicIdHelper?[command]
                                : null
                        , ControlRemovedFromParent =
                            cacheGroups.ControlRemovedFromParent
                        , GetFullElement =
                            cacheGroups.GetAsync
                        , InitNewObject = o =>
                                          ( ( Group )o ).GroupType =
                                              GlobalHardwareType.Elevators
                        };
                    if ( globalData
                         .License
                         .OptionalFeatures
                         .Any
                         (
                          x =>
                              x.IsEnabled
                              && ( x.Feature == OptionalFeatures.MultiTenancy )
                         )
                    )
                    {
                        grp.IsFilterEnable = true;
                        grp.FilterLabel = "_Filter by tenant:";
                    }

                    // Both casts use as, so a candidate that is not a Group, or a filter entry
                    // that is not a BaseHardwareClass, reaches GroupsFilter as null rather than
                    // raising an error here.
                    grp.FilterByMethod =
                        ( a, b ) => GroupsFilter
                            (
                             a as Group
                           , b as BaseHardwareClass
                             , GlobalHardwareType
                                   .Elevators
                            )
                        ;
                    lst.Add(grp);
                }

                // Reader groups follow the same shape. The Reader type is used both as the default
                // for new groups and as the key of the filter.
                if ( globalData
                     .License
                     .IsGlobalTypeEnabled(GlobalHardwareType.Reader)
                )
                {
                    grp =
                        new TreeFormElement()
                        {
                            Image =
                                ResourceHelper
                                .GetImageFromResource
                                (
                                    "large/Reader.png"
                                )
                        , Name = "Readers"
                        , ToolTip = "Readers"
                        , WindowTitle = "Reader Groups"
                        , Cache = cacheGroups
                        , UserControl = typeof(UI.SystemAdministration.Groups)
                        , DataContextType = typeof(Group)
                        , GetItemsSource = cacheGroups.GetList
                        , Save = cacheGroups.Save
                        , Delete = cacheGroups.Delete
                        , CheckEnableDelete = null
                        , PreLoadCache =
                            cacheGroups.Readers_PreLoadCache
                        , HelpTopicId =
                            HelpTopicIdHelper is not null
                            && HelpTopicIdHelper.ContainsKey(command)
                                ? HelpTopicIdHelper?[command]
                                : null
                        , ControlRemovedFromParent =
                            cacheGroups.ControlRemovedFromParent
                        , GetFullElement =
                            cacheGroups.GetAsync
                        , InitNewObject = o =>
                                          ( ( Group )o ).GroupType =
                                              GlobalHardwareType.Reader
                        };
                    if ( globalData
                         .License
                         .OptionalFeatures
                         .Any
                         (
                          x =>
                              x.IsEnabled
                              && ( x.Feature == OptionalFeatures.MultiTenancy )
                         )
                    )
                    {
                        grp.IsFilterEnable = true;
                        grp.FilterLabel = "_Filter by tenant:";
                    }

                    grp.FilterByMethod =
                        ( a, b ) => GroupsFilter
                            (
                             a as Group
                           , b as BaseHardwareClass
                             , GlobalHardwareType
                                   .Reader
                            )
                        ;
                    lst.Add(grp);
                }

                // Input groups follow the same shape with Inputs_PreLoadCache and the Input type.
                if ( globalData
                     .License
                     .IsGlobalTypeEnabled(GlobalHardwareType.Input)
                )
                {
                    grp =
                        new TreeFormElement()
                        {
                            Image =
                                ResourceHelper
                                .GetImageFromResource
                                (
                                    "large/Input.png"
                                )
                        , Name = "Inputs"
                        , ToolTip = "Inputs"
                        , WindowTitle = "Input Groups"
                        , Cache = cacheGroups
                        , UserControl = typeof(UI.SystemAdministration.Groups)
                        , DataContextType = typeof(Group)
                        , GetItemsSource = cacheGroups.GetList
                        , Save = cacheGroups.Save
                        , Delete = cacheGroups.Delete
                        , CheckEnableDelete = null
                        , PreLoadCache =
                            cacheGroups.Inputs_PreLoadCache
                        , HelpTopicId =
                            HelpTopicIdHelper is not null
                            && HelpTopicIdHelper.ContainsKey(command)
                                ? HelpTopicIdHelper?[command]
                                : null
                        , ControlRemovedFromParent =
                            cacheGroups.ControlRemovedFromParent
                        , GetFullElement =
                            cacheGroups.GetAsync
                        , InitNewObject = o =>
                                          ( ( Group )o ).GroupType =
                                              GlobalHardwareType.Input
                        };
                    if ( globalData
                         .License
                         .OptionalFeatures
                         .Any
                         (
                          x =>
                              x.IsEnabled
                              && ( x.Feature == OptionalFeatures.MultiTenancy )
                         )
                    )
                    {
                        grp.IsFilterEnable = true;
                        grp.FilterLabel = "_Filter by tenant:";
                    }

                    grp.FilterByMethod =
                        ( a, b ) => GroupsFilter
                            (
                             a as Group
                           , b as BaseHardwareClass
                             , GlobalHardwareType
                                   .Input
                            )
                        ;
                    lst.Add(grp);
                }

                // Output groups follow the same shape with Outputs_PreLoadCache and the Output
                // type.
                if ( globalData
                     .License
                     .IsGlobalTypeEnabled(GlobalHardwareType.Output)
                )
                {
                    grp =
                        new TreeFormElement()
                        {
                            Image =
                                ResourceHelper
                                .GetImageFromResource
                                (
                                    "large/Output.png"
                                )
                        , Name = "Outputs"
                        , ToolTip = "Outputs"
                        , WindowTitle = "Output Groups"
                        , Cache = cacheGroups
                        , UserControl = typeof(UI.SystemAdministration.Groups)
                        , DataContextType = typeof(Group)
                        , GetItemsSource = cacheGroups.GetList
                        , Save = cacheGroups.Save
                        , Delete = cacheGroups.Delete
                        , CheckEnableDelete = null
                        , PreLoadCache =
                            cacheGroups.Outputs_PreLoadCache
                        , HelpTopicId =
                            HelpTopicIdHelper is not null
                            && HelpTopicIdHelper.ContainsKey(command)
                                ? HelpTopicIdHelper?[command]
                                : null
                        , ControlRemovedFromParent =
                            cacheGroups.ControlRemovedFromParent
                        , GetFullElement =
                            cacheGroups.GetAsync
                        , InitNewObject = o =>
                                          ( ( Group )o ).GroupType =
                                              GlobalHardwareType.Output
                        };
                    if ( globalData
                         .License
                         .OptionalFeatures
                         .Any
                         (
                          x =>
                              x.IsEnabled
                              && ( x.Feature == OptionalFeatures.MultiTenancy )
                         )
                    )
                    {
                        grp.IsFilterEnable = true;
                        grp.FilterLabel = "_Filter by tenant:";
                    }

                    grp.FilterByMethod =
                        ( a, b ) => GroupsFilter
                            (
                             a as Group
                           , b as BaseHardwareClass
                             , GlobalHardwareType
                                   .Output
                            )
                        ;
                    lst.Add(grp);
                }

                // Floor groups are the last device-type tab gated by the license; the cardholders
                // tab after them is not gated.
                if ( globalData
                     .License
                     .IsGlobalTypeEnabled(GlobalHardwareType.Floor)
                )
                {
                    grp =
                        new TreeFormElement()
                        {
                            Image =
                                ResourceHelper
                                .GetImageFromResource
                                (
                                    "large/Floor.png"
                                )
                        , Name = "Floors"
                        , ToolTip = "Floors"
                        , WindowTitle = "Floor Groups"
                        , Cache = cacheGroups
                        , UserControl = typeof(UI.SystemAdministration.Groups)
                        , DataContextType = typeof(Group)
                        , GetItemsSource = cacheGroups.GetList
                        , Save = cacheGroups.Save
                        , Delete = cacheGroups.Delete
                        , CheckEnableDelete = null
                        , PreLoadCache =
                            cacheGroups.Floors_PreLoadCache
                        , HelpTopicId =
                            HelpTopicIdHelper is not null
                            && HelpTopicIdHelper.ContainsKey(command)
                                ? HelpTopicIdHelper?[command]
                                : null
                        , ControlRemovedFromParent =
                            cacheGroups.ControlRemovedFromParent
                        , GetFullElement =
                            cacheGroups.GetAsync
                        , InitNewObject = o =>
                                          ( ( Group )o ).GroupType =
                                              GlobalHardwareType.Floor
                        };
                    if ( globalData
                         .License
                         .OptionalFeatures
                         .Any
                         (
                          x =>
                              x.IsEnabled
                              && ( x.Feature == OptionalFeatures.MultiTenancy )
                         )
                    )
                    {
                        grp.IsFilterEnable = true;
                        grp.FilterLabel = "_Filter by tenant:";
                    }

                    grp.FilterByMethod =
                        ( a, b ) => GroupsFilter
                            (
                             a as Group
                           , b as BaseHardwareClass
                             , GlobalHardwareType
                                   .Floor
                            )
                        ;
                    lst.Add(grp);
                }


                // Cardholders
                grp =
                    new TreeFormElement()
                    {
                        Image =
                            ResourceHelper
                            .GetImageFromResource
                            (
                                "large/Region.png"
                            )
                    , Name = "Cardholders"
                    , ToolTip = "Cardholders"
                    , WindowTitle = "Cardholder Groups"
                    , Cache = cacheGroups
                    , UserControl = typeof(UI.SystemAdministration.CardholderGroups)
                    , DataContextType = typeof(Group)
                    , GetItemsSource = cacheGroups.GetList
                    , Save = cacheGroups.Save
                    , Delete = cacheGroups.Delete
                    , CheckEnableDelete = null
                    , PreLoadCache =
                        cacheGroups.Cardholders_PreLoadCache
                    , HelpTopicId =
                        HelpTopicIdHelper is not null
                        && HelpTopicIdHelper.ContainsKey(command)
                            ? HelpTopicIdHelper?[command]
                            : null
                    , ControlRemovedFromParent =
                        cacheGroups.ControlRemovedFromParent
                    , GetFullElement =
                        cacheGroups.GetAsync
                    , InitNewObject = o =>
                                      ( ( Group )o ).GroupType =
                                          GlobalHardwareType.Cardholders
                    };

                // The cardholders tab gets the same tenant-box rule as the device tabs, but its
                // element uses the CardholderGroups view instead of Groups and
                // Cardholders_PreLoadCache for its data.
                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    grp.IsFilterEnable = true;
                    grp.FilterLabel = "_Filter by tenant:";
                }

                grp.FilterByMethod =
                    ( a, b ) => GroupsFilter
                        (
                         a as Group
                       , b as BaseHardwareClass
                         , GlobalHardwareType
                               .Cardholders
                        )
                    ;

                // Added with no license check on a global type, so the cardholders tab is always
                // present and always last, and the Groups screen never returns an empty list.
                lst.Add(grp);


                // The list holds between one and eight tabs: up to seven licensed device types
                // plus the cardholders tab, in the fixed order of the blocks above.
                return lst;


            // AccessLevels
            case OpenedWindowTypes.AccessLevel:
                // Screens that take their icon, title and help topic from the ribbon button return
                // null when the button is not found. The host must handle that.
                if ( button is null )
                {
                    return null;
                }

                // GetRequiredService is used here, so a missing registration ends the call with an
                // exception instead of an element whose delegates point at a null cache.
                var cacheAccessLevels =
                    scopedProvider
                    .GetRequiredService<UI.SystemAdministration.AccessLevelsCache>()
                    ;

                // The element is kept in tre so the multi-tenancy block below can add the filter
                // afterwards. All other members, including the copy action, are fixed at this
                // point.
                var tre =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.SystemAdministration.AccessLevels)
                    , DataContextType = typeof(AccessLevel)
                    , GetItemsSource = cacheAccessLevels.GetList
                    , PreLoadCache = cacheAccessLevels.PreLoadCache
                    , Save = cacheAccessLevels.Save
                    , Delete = cacheAccessLevels.Delete
                    , ControlRemovedFromParent =
                        cacheAccessLevels.ControlRemovedFromParent
                    , GetFullElement = cacheAccessLevels.GetAsync
                    , CopyAction =
                        ( treefrm, src, destination ) =>
                        {
                            // Copying an access level takes every field from the source and then
                            // clears what identifies it. Name and NameWithParent are blanked so
                            // the operator must give the copy a name. int.MaxValue marks the copy
                            // as an unsaved object rather than a record of the source.
                            destination.Update(src);
                            destination.Name = string.Empty;
                            destination.NameWithParent = string.Empty;
                            destination.ID = int.MaxValue;
                            // EndEdit then BeginEdit fixes the copied values as the baseline of a
                            // new edit session. HasChanges is set last so the copy counts as dirty
                            // and can be saved even if the operator edits nothing.
                            destination.EndEdit();
                            destination.BeginEdit();
                            destination.HasChanges = true;
                        }
                    , Cache = cacheAccessLevels
                    };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    tre.IsFilterEnable = true;
                    tre.FilterLabel = "_Filter by tenant:";
                    // Unlike time periods and holidays, which get their filter unconditionally,
                    // access levels get FilterByMethod only inside the multi-tenancy check.
                    // Without that license this element has no filter delegate.
                    tre.FilterByMethod =
                        ( o, a ) =>
                        {
                            // Example: an access level with TenantID 4 passes when the chosen
                            // filter entry has ID 4 or Int32.MinValue, and is hidden when the
                            // entry has ID 7.
                            if
                            (
                                o
                                    is
                                    GalleLin.ClientCommon.WebServiceModels
                                    .SystemAdministration
                                    .AccessLevel
                                    a1
                                && a
                                    is
                                    BaseHardwareClass
                                    a2
                            )
                            {
                                // Int32.MinValue as the tenant ID stands for the "all tenants"
                                // choice in the filter. Any access level matches it, whatever its
                                // own TenantID.
                                return
                                    a1.TenantID == a2.ID
                                    || a2.ID == Int32.MinValue;
                            }

                            // Any pair that is not an AccessLevel and a BaseHardwareClass,
                            // including null on either side, is hidden.
                            return false;
                        };
                }

                return tre;


            // Card formats, like tenants, use a fixed resource icon and fixed captions, so this
            // screen does not depend on the ribbon button being found.
            case OpenedWindowTypes.CardFormats:

                var cacheCardFormats =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.CardFormatsCache>()
                    ;

                // IsFilterEnable is set to false explicitly, so no filter box appears whatever the
                // license holds. CheckEnableDelete lets the cache decide per item whether delete
                // is allowed, and ControlRemovedFromParent hands the cache the removal event.
                return
                    new TreeFormElement()
                    {
                        Image =
                            ResourceHelper
                            .GetImageFromResource
                            (
                                "small/CardFormat.png"
                            )
                    , Name = "Card Formats"
                    , ToolTip = "Card Formats"
                    , UserControl = typeof(UI.HardwareConfiguration.CardFormats)
                    , DataContextType = typeof(CardFormat)
                    , GetItemsSource = cacheCardFormats.GetItemsSource
                    , Save = cacheCardFormats.Save
                    , Delete = cacheCardFormats.Delete
                    , CheckEnableDelete = cacheCardFormats.CheckEnableDelete
                    , HelpTopicId =
                        HelpTopicIdHelper is not null
                        && HelpTopicIdHelper.ContainsKey(command)
                            ? HelpTopicIdHelper?[command]
                            : null
                    , ControlRemovedFromParent =
                        cacheCardFormats.ControlRemovedFromParent
                    , Cache = cacheCardFormats
                    , IsFilterEnable = false
                    };


            // Maps
            case OpenedWindowTypes.DeviceMap:
                // From here on most screens share one opening: return null without the button,
                // then resolve the screen's cache and copy glyph, caption, help topic and tooltip
                // from the button into the element.
                if ( button is null )
                {
                    return null;
                }

                var cacheMap =
                    scopedProvider
                    .GetRequiredService<UI.Maps.MapsCache>()
                    ;

                // The map screen gets only a preload delegate and the cache. It has no list, save
                // or delete delegates, and its data context is the DeviceMapItemsHolder view model
                // rather than a web-service model.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.Maps.DeviceMap)
                    , DataContextType = typeof(ViewModels.Maps.DeviceMapItemsHolder)
                    , PreLoadCache = cacheMap.PreLoadCache
                    , Cache = cacheMap
                    };

            // Time Periods
            case OpenedWindowTypes.TimePeriods:
                if ( button is null )
                {
                    return null;
                }

                var cacheTimePeriods =
                    scopedProvider
                    .GetRequiredService<UI.SystemAdministration.TimePeriodsCache>()
                    ;

                // FilterByMethod is set here unconditionally, and only the filter box itself is
                // tied to multi-tenancy. Example: a time period with InTenantArray {1, 3} passes
                // for tenant 3 or Int32.MinValue and fails for tenant 2.
                var tm =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.SystemAdministration.TimePeriods)
                    , DataContextType = typeof(TimePeriod)
                    , GetItemsSource = cacheTimePeriods.GetItemsSource
                    , PreLoadCache = cacheTimePeriods.PreloadCache
                    , Save = cacheTimePeriods.Save
                    , Delete = cacheTimePeriods.Delete
                    , InitNewObject = cacheTimePeriods.InitNewObject
                    , GetFullElement = cacheTimePeriods.GetAsync
                    , Cache = cacheTimePeriods
                    , FilterByMethod =
                        ( o, a ) => o is TimePeriod l
                                    && a
                                        is
                                        BaseHardwareClass
                                        h
                                    && (
                                        l.InTenantArray.Contains
                                            (h.ID)
                                        || h.ID == int.MinValue
                                    )
                    };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    tm.IsFilterEnable = true;
                    tm.FilterLabel = "_Filter by tenant:";
                }

                return tm;

            // Cardholders Search
            case OpenedWindowTypes.CardholderSearch:
                if ( button is null )
                {
                    return null;
                }

                var cacheCardholderSearch =
                    scopedProvider
                    .GetRequiredService<CardholderTemplateCache>()
                    ;

                // Cardholder search runs on the template cache, and its data context is
                // CardholderTemplate. Only list and preload delegates are given, so there is no
                // save or delete on this screen.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(CardholdersSearch)
                    , DataContextType = typeof(ClientCommon.WebServiceModels.Cardholders.CardholderTemplate)
                    , GetItemsSource = cacheCardholderSearch.GetItems
                    , PreLoadCache = cacheCardholderSearch.PreloadCache
                    , Cache = cacheCardholderSearch
                    };

            // Cardholders
            case OpenedWindowTypes.Cardholders:
                if ( button is null )
                {
                    return null;
                }

                // Cardholders is returned as the resolved control itself rather than a
                // TreeFormElement, so none of the form delegates apply to this screen.
                var ch =
                    scopedProvider
                    .GetRequiredService<UI.Cardholders.Cardholders>()
                    ;

                // The Cardholders, Cars, Dashboard, Visitors and live-view screens return a
                // control rather than a form element. So the panel caption icon is set here, and
                // only when a host panel was passed in.
                if ( layoutContent is not null )
                {
                    // The icon comes from the ribbon button and the style from the application
                    // resource keyed CaptionImage. The as cast leaves the style null if that
                    // resource is missing or is not a Style.
                    layoutContent.CaptionImage = button.Glyph;
                    layoutContent.CaptionImageStyle =
                        Application.Current.Resources["CaptionImage"] as Style;
                }

                return ch;


            // Cars
            case OpenedWindowTypes.Cars:
                // Cars follows the cardholders pattern: the resolved control is returned, and the
                // caption icon is set only when a panel is passed in.
                if ( button is null )
                {
                    return null;
                }

                var cars =
                    scopedProvider
                    .GetRequiredService<UI.Cardholders.Cars>()
                    ;

                if ( layoutContent is not null )
                {
                    layoutContent.CaptionImage = button.Glyph;
                    layoutContent.CaptionImageStyle =
                        Application.Current.Resources["CaptionImage"] as Style;
                }

                return cars;


            // CustomerSettings
            case OpenedWindowTypes.CustomerSettings:
                if ( button is null )
                {
                    return null;
                }

                var custSet = scopedProvider
                              .GetRequiredService<UI.Settings
                              .CustomerSettingsCache>();

                // Customer settings get only preload and save delegates. With no list source or
                // delete, the element describes one record that is loaded and saved.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.Settings.CustomerSettings)
                    , DataContextType = typeof(CustomerSettings)
                    , PreLoadCache = custSet.PreLoadCache
                    , Save = custSet.Save
                    , Cache = custSet
                    };

            // Commands
            case OpenedWindowTypes.OperatorControl:
                if ( button is null )
                {
                    return null;
                }

                var op = scopedProvider
                         .GetRequiredService<UI.OperatorCommands
                         .OperatorCommandCache>();

                // Save is bound to the cache's SendCommand, so whatever the host runs when the
                // form is saved sends an operator command through that method.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.OperatorCommands.OperatorCommandControl)
                    , DataContextType = typeof(ViewModels.Common.OperatorCommand)
                    , GetItemsSource = op.GetItemsSource
                    , Save = op.SendCommand
                    , Cache = op
                    };

            // Scheduled Commands
            case OpenedWindowTypes.OperatorCommandSchedule:
                if ( button is null )
                {
                    return null;
                }

                var osch =
                    scopedProvider
                    .GetRequiredService<UI.Settings.ScheduledOperatorCommandCache>()
                    ;

                // This filter ignores its second argument and keeps only schedules whose TaskType
                // is OperatorCommand. Schedules of any other task type from the same item source
                // are never shown, whatever the filter box holds.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.Settings.ScheduledOperatorCommand)
                    , DataContextType =
                        typeof(ViewModels.Settings.Schedules.OperatorCommandSchedule)
                    , GetItemsSource = osch.GetItemsSource
                    , Save = osch.Save
                    , Delete = osch.Delete
                    , Cache = osch
                    , FilterByMethod =
                        ( a, b ) => a
                                        is
                                        ViewModels
                                        .Settings
                                        .Schedules
                                        .OperatorCommandSchedule
                                        oos
                                    && oos.TaskType
                                    == ScheduleTaskType.OperatorCommand
                    };

            // Hot Commands
            case OpenedWindowTypes.HotCommands:
                if ( button is null )
                {
                    return null;
                }

                var cacheHotCommands =
                    scopedProvider
                    .GetRequiredService<UI.OperatorCommands.HotCommandsCache>()
                    ;

                // Hot commands pass CheckEnableDelete from the cache, so the cache can refuse
                // delete for individual commands.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.OperatorCommands.HotCommands)
                    , DataContextType = typeof(HotCommand)
                    , GetItemsSource = cacheHotCommands.GetItemsSource
                    , Save = cacheHotCommands.Save
                    , Delete = cacheHotCommands.Delete
                    , CheckEnableDelete = cacheHotCommands.CheckEnableDelete
                    , Cache = cacheHotCommands
                    };


            case OpenedWindowTypes.AlarmEventDefinition:
                if ( button is null )
                {
                    return null;
                }
                // Alarm event definitions resolve no cache and set no delegates; only display
                // data, the view and the data-context type reach the host.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(AlarmEventDefinitionsWindow)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.SystemAdministration.
                        AlarmEventDefinition)
                    };


            // One tab per licensed device type, in the same order as the groups screen, but there
            // is no cardholders tab, so this list can be empty.
            case OpenedWindowTypes.FavoritDeviceSettings:

                // GetService returns null when FavoriteDevicesCache is not registered. Its members
                // are read right away below.
                var cacheFavoriteDevice =
                    scopedProvider
                    .GetService<UI.SystemAdministration.FavoriteDevicesCache>()
                    ;

                List<TreeFormElement> fdsLst = [];

                if ( globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Controllers) )
                {
                    // GetItemsSource is set to null, so data for this tab comes through
                    // Controllers_PreLoadCache. Save is the cache's shared Save method, used by
                    // every tab of this screen.
                    fdsLst.Add
                    (
                        new TreeFormElement()
                        {
                            Image =
                                ResourceHelper.GetImageFromResource("large/Controller.png")
                        , Name = "Controllers"
                        , ToolTip = "Controllers"
                        , WindowTitle = "Favorite Devices Settings: Controllers"
                        , Cache = cacheFavoriteDevice
                        , HelpTopicId = HelpTopicIdHelper[command]
                        , UserControl = typeof(UI.SystemAdministration.FavoriteDeviceSettings)
                        , DataContextType =
                            typeof(ClientCommon.WebServiceModels.SystemAdministration.FavoriteDeviceSettings)
                        , PreLoadCache = cacheFavoriteDevice.Controllers_PreLoadCache
                        , GetItemsSource = null
                        , Save = cacheFavoriteDevice.Save
                        }
                    );
                }

                // Door favorites follow the same shape with Doors_PreLoadCache.
                if ( globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Door) )
                {
                    fdsLst.Add
                    (
                        new TreeFormElement()
                        {
                            Image =
                                ResourceHelper.GetImageFromResource("large/Doors.png")
                        , Name = "Doors"
                        , ToolTip = "Doors"
                        , WindowTitle = "Favorite Devices Settings: Doors"
                        , Cache = cacheFavoriteDevice
                        , HelpTopicId = HelpTopicIdHelper[command]
                        , UserControl = typeof(UI.SystemAdministration.FavoriteDeviceSettings)
                        , DataContextType =
                            typeof(ClientCommon.WebServiceModels.SystemAdministration.FavoriteDeviceSettings)
                        , PreLoadCache = cacheFavoriteDevice.Doors_PreLoadCache
                        , GetItemsSource = null
                        , Save = cacheFavoriteDevice.Save
                        }
                    );
                }

                // Elevator favorites follow the same shape with Elevators_PreLoadCache.
                if ( globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Elevators) )
                {
                    fdsLst.Add
                    (
                        new TreeFormElement()
                        {
                            Image =
                                ResourceHelper.GetImageFromResource("large/Elevator.png")
                        , Name = "Elevators"
                        , ToolTip = "Elevators"
                        , WindowTitle = "Favorite Devices Settings: Elevators"
                        , Cache = cacheFavoriteDevice
                        , HelpTopicId = HelpTopicIdHelper[command]
                        , UserControl = typeof(UI.SystemAdministration.FavoriteDeviceSettings)
                        , DataContextType =
                            typeof(ClientCommon.WebServiceModels.SystemAdministration.FavoriteDeviceSettings)
                        , PreLoadCache = cacheFavoriteDevice.Elevators_PreLoadCache
                        , GetItemsSource = null
                        , Save = cacheFavoriteDevice.Save
                        }
                    );
                }

                // Reader favorites follow the same shape with Readers_PreLoadCache.
                if ( globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Reader) )
                {
                    fdsLst.Add
                    (
                        new TreeFormElement()
                        {
                            Image =
                                ResourceHelper.GetImageFromResource("large/Reader.png")
                        , Name = "Readers"
                        , ToolTip = "Readers"
                        , WindowTitle = "Favorite Devices Settings: Readers"
                        , Cache = cacheFavoriteDevice
                        , HelpTopicId = HelpTopicIdHelper[command]
                        , UserControl = typeof(UI.SystemAdministration.FavoriteDeviceSettings)
                        , DataContextType =
                            typeof(ClientCommon.WebServiceModels.SystemAdministration.FavoriteDeviceSettings)
                        , PreLoadCache = cacheFavoriteDevice.Readers_PreLoadCache
                        , GetItemsSource = null
                        , Save = cacheFavoriteDevice.Save
                        }
                    );
                }

                // Input favorites follow the same shape with Inputs_PreLoadCache.
                if ( globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Input) )
                {
                    fdsLst.Add
                    (
                        new TreeFormElement()
                        {
                            Image =
                                ResourceHelper.GetImageFromResource("large/Input.png")
                        , Name = "Inputs"
                        , ToolTip = "Inputs"
                        , WindowTitle = "Favorite Devices Settings: Inputs"
                        , Cache = cacheFavoriteDevice
                        , HelpTopicId = HelpTopicIdHelper[command]
                        , UserControl = typeof(UI.SystemAdministration.FavoriteDeviceSettings)
                        , DataContextType =
                            typeof(ClientCommon.WebServiceModels.SystemAdministration.FavoriteDeviceSettings)
                        , PreLoadCache = cacheFavoriteDevice.Inputs_PreLoadCache
                        , GetItemsSource = null
                        , Save = cacheFavoriteDevice.Save
                        }
                    );
                }

                // Output favorites follow the same shape with Outputs_PreLoadCache.
                if ( globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Output) )
                {
                    fdsLst.Add
                    (
                        new TreeFormElement()
                        {
                            Image =
                                ResourceHelper.GetImageFromResource("large/Output.png")
                        , Name = "Outputs"
                        , ToolTip = "Outputs"
                        , WindowTitle = "Favorite Devices Settings: Outputs"
                        , Cache = cacheFavoriteDevice
                        , HelpTopicId = HelpTopicIdHelper[command]
                        , UserControl = typeof(UI.SystemAdministration.FavoriteDeviceSettings)
                        , DataContextType =
                            typeof(ClientCommon.WebServiceModels.SystemAdministration.FavoriteDeviceSettings)
                        , PreLoadCache = cacheFavoriteDevice.Outputs_PreLoadCache
                        , GetItemsSource = null
                        , Save = cacheFavoriteDevice.Save
                        }
                    );
                }

                // Floor favorites follow the same shape with Floors_PreLoadCache.
                if ( globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Floor) )
                {
                    fdsLst.Add
                    (
                        new TreeFormElement()
                        {
                            Image =
                                ResourceHelper.GetImageFromResource("large/Floor.png")
                        , Name = "Floors"
                        , ToolTip = "Floors"
                        , WindowTitle = "Favorite Devices Settings: Floors"
                        , Cache = cacheFavoriteDevice
                        , HelpTopicId = HelpTopicIdHelper[command]
                        , UserControl = typeof(UI.SystemAdministration.FavoriteDeviceSettings)
                        , DataContextType =
                            typeof(ClientCommon.WebServiceModels.SystemAdministration.FavoriteDeviceSettings)
                        , PreLoadCache = cacheFavoriteDevice.Floors_PreLoadCache
                        , GetItemsSource = null
                        , Save = cacheFavoriteDevice.Save
                        }
                    );
                }

                // Returns between zero and seven tabs; with none of the device types licensed, the
                // list is empty but not null.
                return fdsLst;

            case OpenedWindowTypes.FavoritDevice:

                // This screen always has exactly one tab.
                var cacheFavorite =
                    scopedProvider
                    .GetService<UI.SystemAdministration.FavoriteDevicesCache>()
                    ;

                List<TreeFormElement> fdLst = [];

                // Only a preload delegate is given. There is no Save, list source or delete,
                // unlike the settings tabs that are built from the same cache type.
                fdLst.Add
                (
                    new TreeFormElement()
                    {
                        Image =
                            ResourceHelper.GetImageFromResource("large/Favorites.png")
                    , Name = "Favorite Devices"
                    , ToolTip = "Favorite Devices"
                    , WindowTitle = "Favorite Devices"
                    , Cache = cacheFavorite
                    , HelpTopicId = HelpTopicIdHelper[command]
                    , UserControl = typeof(UI.SystemAdministration.FavoriteDevices)
                    , DataContextType =
                        typeof(ClientCommon.WebServiceModels.SystemAdministration.FavoriteDevice)
                    , PreLoadCache = cacheFavorite.FavoriteDevices_PreloadCache
                    , GetItemsSource = null
                    }
                );

                return fdLst;


            // Schedules

            // Schedule Reports
            case OpenedWindowTypes.ScheduleReports:
                if ( button is null )
                {
                    return null;
                }

                var scr =
                    scopedProvider
                    .GetRequiredService<UI.Reports.ScheduledTasksCache>()
                    ;

                // The data context is the ReportSchedule view model, and delete goes through the
                // cache's Schedules_Delete while list and save use the report-schedule methods.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Reports.ScheduleReports)
                    , DataContextType = typeof(Ultra.ViewModels.Settings.Schedules.ReportSchedule)
                    , PreLoadCache = scr.Reports_PreLoadCache
                    , GetItemsSource = scr.ReportSchedules_GetList
                    , Save = scr.ReportSchedules_Save
                    , Delete = scr.Schedules_Delete
                    , Cache = scr
                    };


            // Alarm External Commands
            case OpenedWindowTypes.AlarmExternalCommand:
                if ( button is null )
                {
                    return null;
                }

                var cacheAlarmExtComm =
                    scopedProvider
                    .GetRequiredService<UI.SystemAdministration.AlarmExternalCommandsCache>()
                    ;

                // Alarm external commands get list, preload and save delegates but no delete.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.SystemAdministration.AlarmExternalCommands)
                    , DataContextType =
                    typeof(ViewModels.AlarmEventDefinition.AlarmExternalCommandSettings)
                    , GetItemsSource = cacheAlarmExtComm.GetList
                    , Save = cacheAlarmExtComm.Save
                    , Cache = cacheAlarmExtComm
                    , PreLoadCache = cacheAlarmExtComm.PreLoadCache
                    };


            // FENRIVEX Prox Doors
            case OpenedWindowTypes.FENRIVEXDoors:

                // The three FENRIVEX tabs share one cache and one data-context type. Only the tags tab
                // has no Save.
                var cacheFENRIVEX =
                    scopedProvider
                    .GetService<UI.Cardholders.FENRIVEXCache>()
                    ;

                List<TreeFormElement> fenrivexLst = [];

                // These tabs are added with no license check, unlike the group and favorite tabs.
                // All three use the same data-context type, even floors and tags, and differ by
                // view and by preload delegate.
                fenrivexLst.Add
                (
                    new TreeFormElement()
                    {
                        Image =
                            ResourceHelper.GetImageFromResource("large/FENRIVEX.png")
                    , Name = "FENRIVEX Doors"
                    , ToolTip = "FENRIVEX Doors"
                    , Cache = cacheFENRIVEX
                    , UserControl =
                    typeof(UI.Cardholders.FENRIVEXAvailableDoors)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Cardholders.FENRIVEXDoors)
                    , PreLoadCache = cacheFENRIVEX.FENRIVEXDoorsPreLoadCache
                    , Save = cacheFENRIVEX.Save
                    , HelpTopicId = HelpTopicIdHelper[command]
                    });

                fenrivexLst.Add
                (
                    new TreeFormElement()
                    {
                        Image =
                            ResourceHelper.GetImageFromResource("large/FENRIVEX.png")
                    , Name = "FENRIVEX Floors"
                    , ToolTip = "FENRIVEX Floors"
                    , Cache = cacheFENRIVEX
                    , UserControl =
                    typeof(UI.Cardholders.FENRIVEXAvailableFloors)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Cardholders.FENRIVEXDoors)
                    , PreLoadCache = cacheFENRIVEX.FENRIVEXFloorsPreLoadCache
                    , Save = cacheFENRIVEX.Save
                    , HelpTopicId = HelpTopicIdHelper[command]
                    });

                fenrivexLst.Add
                (
                    new TreeFormElement()
                    {
                        Image =
                            ResourceHelper.GetImageFromResource("large/FENRIVEX.png")
                    , Name = "FENRIVEX Tags"
                    , ToolTip = "FENRIVEX Tags"
                    , Cache = cacheFENRIVEX
                    , UserControl = typeof(UI.Cardholders.FENRIVEXTags)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Cardholders.FENRIVEXDoors)
                    , PreLoadCache = cacheFENRIVEX.FENRIVEXTagsPreLoadCache
                    , HelpTopicId = HelpTopicIdHelper[command]
                    }
                );

                // This list always holds exactly three tabs, in the order doors, floors, tags.
                return fenrivexLst;


            case OpenedWindowTypes.Dashboard:
                if ( button is null )
                {
                    return null;
                }

                // The dashboard is returned as a resolved control. Whether a new or a shared
                // instance comes back depends on how it was registered.
                var dashboard =
                    scopedProvider
                    .GetRequiredService<Dashboard>()
                    ;

                if ( layoutContent is not null )
                {
                    layoutContent.CaptionImage = button.Glyph;
                    layoutContent.CaptionImageStyle =
                        Application.Current.Resources["CaptionImage"] as Style;
                }

                return dashboard;


            case OpenedWindowTypes.Visitors:
                if ( button is null )
                {
                    return null;
                }

                // Visitors follow the cardholders pattern: a resolved control, with the caption
                // icon set on the panel only when one is passed.
                var visitors =
                    scopedProvider
                    .GetRequiredService<UI.Cardholders.Visitors>()
                    ;

                if ( layoutContent is not null )
                {
                    layoutContent.CaptionImage = button.Glyph;
                    layoutContent.CaptionImageStyle =
                        Application.Current.Resources["CaptionImage"] as Style;
                }

                return visitors;


            // The four live-view slots share this branch and differ only by type.
            case OpenedWindowTypes.CCTVLiveView1:
            // All four labels reach the same body, and type keeps whichever one was passed so the
            // resolved view can be told its slot below.
            case OpenedWindowTypes.CCTVLiveView2:
            case OpenedWindowTypes.CCTVLiveView3:
            case OpenedWindowTypes.CCTVLiveView4:
                if ( button is null )
                {
                    return null;
                }

                var cctvLiveView =
                    scopedProvider
                    .GetRequiredService<UI.ExternalSystems.CctvLiveView>()
                    ;

                // One CctvLiveView type serves four screens. WindowType tells the resolved
                // instance which slot it fills.
                cctvLiveView.WindowType = type;

                // Live views use the same caption rule as the other control-returning screens; the
                // icon still comes from the clicked button.
                if ( layoutContent is not null )
                {
                    layoutContent.CaptionImage = button.Glyph;
                    layoutContent.CaptionImageStyle =
                        Application.Current.Resources["CaptionImage"] as Style;
                }

                return cctvLiveView;

            // DCD --> Hardware

            #region DCD

            // DCD --> Hardware --> DCD Controller Owner
            case OpenedWindowTypes.DCDControllerOwner:
                if ( button is null )
                {
                    return null;
                }

                var cacheDcdControllerOwner =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.DCD
                        .ControllerOwnerSettingsCache
                    >()
                    ;

                // Controller owner settings bind GetItemsSource to the cache's Get method and use
                // BaseHardwareClass as data context; there is no preload or delete.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.DCD.ControllerOwnerSettings)
                    , DataContextType = typeof(BaseHardwareClass)
                    , GetItemsSource = cacheDcdControllerOwner.Get
                    , Save = cacheDcdControllerOwner.Save
                    , Cache = cacheDcdControllerOwner
                    };

            // dcd --> hardware --> dcd sites

            case OpenedWindowTypes.DCDSites:
                if ( button is null )
                {
                    return null;
                }

                var cacheSiteDCD =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.DCD.SitesCache>()
                    ;

                // The element is kept in treeFormElement so the tenant filter can be added after
                // the license check. New-object setup and the delete check come from the sites
                // cache.
                var treeFormElement =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.HardwareConfiguration.DCD.Sites)
                    , DataContextType = typeof(DCDSite)
                    , GetItemsSource = cacheSiteDCD.GetItems
                    , PreLoadCache = cacheSiteDCD.PreLoadCache
                    , Save = cacheSiteDCD.Save
                    , Delete = cacheSiteDCD.Delete
                    , InitNewObject = cacheSiteDCD.InitNewObject
                    , CheckEnableDelete = cacheSiteDCD.CheckEnableDelete
                    , Cache = cacheSiteDCD
                    };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    treeFormElement.IsFilterEnable = true;
                    treeFormElement.FilterLabel = "_Filter by tenant:";
                    // The tenant filter comes from the cache. It is set only when multi-tenancy is
                    // licensed, so without that license sites are not filtered.
                    treeFormElement.FilterByMethod = cacheSiteDCD.FilterSitesByTenant;
                }

                return treeFormElement;

            case OpenedWindowTypes.DCDDoors:
                if ( button is null )
                {
                    return null;
                }

                var cacheDoorDcd =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.DCD.DoorsCache>()
                    ;

                // The filter box is always enabled with a site label, independent of
                // multi-tenancy. IsLicenseOK lets the cache report licensing to the host, and
                // CopyAction uses the cache's CopyDoor.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.HardwareConfiguration.DCD.Doors)
                    , DataContextType = typeof(DCDDoor)
                    , GetItemsSource = cacheDoorDcd.GetItemsSource
                    , PreLoadCache = cacheDoorDcd.PreLoadCache
                    , Save = cacheDoorDcd.Save
                    , Delete = cacheDoorDcd.Delete
                    , IsFilterEnable = true
                    , FilterLabel = "_Filter by site:"
                    , IsLicenseOK = cacheDoorDcd.IsLicenseOK
                    , GetFullElement = cacheDoorDcd.GetAsync
                    , InitNewObject = cacheDoorDcd.InitNewObject
                    , CopyAction = cacheDoorDcd.CopyDoor
                    , Cache = cacheDoorDcd
                    };

            case OpenedWindowTypes.DCDElevators:
                if ( button is null )
                {
                    return null;
                }

                var cacheElevatorsDCD =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.DCD.ElevatorsCache>()
                    ;

                // Elevators get the same site-filter label as doors, with full-element fetch and
                // new-object setup from their cache, but no copy action and no license check
                // delegate.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.HardwareConfiguration.DCD.Elevators)
                    , DataContextType = typeof(DCDElevator)
                    , GetItemsSource = cacheElevatorsDCD.GetItemsSource
                    , PreLoadCache = cacheElevatorsDCD.PreLoadCache
                    , Save = cacheElevatorsDCD.Save
                    , Delete = cacheElevatorsDCD.Delete
                    , IsFilterEnable = true
                    , FilterLabel = "_Filter by site:"
                    , GetFullElement = cacheElevatorsDCD.GetAsync
                    , InitNewObject = cacheElevatorsDCD.InitNewObject
                    , Cache = cacheElevatorsDCD
                    };

            case OpenedWindowTypes.DCDElevatorCars:
                if ( button is null )
                {
                    return null;
                }

                var cacheElevatorCardDCD =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.DCD.ElevatorCarsCache>()
                    ;

                // Elevator cars follow the elevator shape: site-filter label, full fetch and
                // new-object setup from their own cache.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.DCD.ElevatorCars)
                    , DataContextType = typeof(DCDElevatorCar)
                    , GetItemsSource = cacheElevatorCardDCD.GetItemsSource
                    , PreLoadCache = cacheElevatorCardDCD.PreLoadCache
                    , Save = cacheElevatorCardDCD.Save
                    , Delete = cacheElevatorCardDCD.Delete
                    , IsFilterEnable = true
                    , FilterLabel = "_Filter by site:"
                    , GetFullElement = cacheElevatorCardDCD.GetAsync
                    , InitNewObject = cacheElevatorCardDCD.InitNewObject
                    , Cache = cacheElevatorCardDCD
                    };

            case OpenedWindowTypes.DCDFloors:
                if ( button is null )
                {
                    return null;
                }

                var cacheFloorDcd =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.DCD.FloorsCache>()
                    ;

                // FilterByMethod is a static method on the floors cache type rather than a member
                // of the resolved instance, so the filter does not depend on which cache instance
                // was returned.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.HardwareConfiguration.DCD.Floors)
                    , DataContextType = typeof(DCDFloor)
                    , GetItemsSource = cacheFloorDcd.GetItemsSource
                    , PreLoadCache = cacheFloorDcd.PreLoadCache
                    , Save = cacheFloorDcd.Save
                    , Delete = cacheFloorDcd.Delete
                    , IsFilterEnable = true
                    , FilterLabel = "_Filter by ECU:"
                    , GetFullElement = cacheFloorDcd.GetAsync
                    , InitNewObject = cacheFloorDcd.InitNewObject
                    , Cache = cacheFloorDcd
                    , FilterByMethod =
                    UI.HardwareConfiguration.DCD.FloorsCache.FilterFloorsByElevator
                    };

            case OpenedWindowTypes.DCDRcds:
                if ( button is null )
                {
                    return null;
                }

                var cacheRcds =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.DCD.RCDsCache>()
                    ;

                // The filter box is enabled with a site label, and new items are prepared by the
                // cache's InitNewObject; this element has no full-fetch delegate.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.HardwareConfiguration.DCD.RCDs)
                    , DataContextType = typeof(DCDRcd)
                    , GetItemsSource = cacheRcds.GetItemsSource
                    , PreLoadCache = cacheRcds.PreLoadCache
                    , Save = cacheRcds.Save
                    , Delete = cacheRcds.Delete
                    , IsFilterEnable = true
                    , FilterLabel = "_Filter by site:"
                    , InitNewObject = cacheRcds.InitNewObject
                    , Cache = cacheRcds
                    };

            case OpenedWindowTypes.DCDRcdRelays:
                if ( button is null )
                {
                    return null;
                }

                var cacheRelays =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.DCD.RcdRelaysCache>()
                    ;

                // Relays filter through the cache's FilterRelayByRcd, which matches the RCD label
                // given to the filter box.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.HardwareConfiguration.DCD.RcdRelays)
                    , DataContextType = typeof(DCDRcdRelay)
                    , GetItemsSource = cacheRelays.GetItemsSource
                    , PreLoadCache = cacheRelays.PreLoadCache
                    , Save = cacheRelays.Save
                    , Delete = cacheRelays.Delete
                    , IsFilterEnable = true
                    , FilterLabel = "_Filter by RCD:"
                    , InitNewObject = cacheRelays.InitNewObject
                    , GetFullElement = cacheRelays.GetAsync
                    , Cache = cacheRelays
                    , FilterByMethod = cacheRelays.FilterRelayByRcd
                    };

            case OpenedWindowTypes.DCDSCUConfigure:
                if ( button is null )
                {
                    return null;
                }

                var cacheSiteConfig =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.DCD.SiteConfigureCache>()
                    ;

                // The site configuration screen gets only list and preload delegates, with the
                // DCDSiteReadConfig view model as its data context.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.HardwareConfiguration.DCD.SCUConfigure)
                    , DataContextType =
                    typeof(Ultra.ViewModels.DCD.DCDSiteReadConfig)
                    , GetItemsSource = cacheSiteConfig.GetItemsSource
                    , PreLoadCache = cacheSiteConfig.PreLoadCache
                    , Cache = cacheSiteConfig
                    };

            #endregion

            case OpenedWindowTypes.Holidays:
                if ( button is null )
                {
                    return null;
                }

                var cacheHolidays =
                    scopedProvider
                    .GetRequiredService<UI.SystemAdministration.HolidaysCache>()
                    ;

                // Holidays use the time-periods rule on InTenantsAsArray. Example: a holiday in
                // tenants {2, 5} shows for tenant 5 or Int32.MinValue and is hidden for tenant 3.
                // The filter delegate is set even without multi-tenancy.
                var tree =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.SystemAdministration.Holidays)
                    , DataContextType = typeof(Holiday)
                    , GetItemsSource = cacheHolidays.GetItemsSource
                    , PreLoadCache = cacheHolidays.PreloadCache
                    , Save = cacheHolidays.Save
                    , Delete = cacheHolidays.Delete
                    , Cache = cacheHolidays
                    , FilterByMethod =
                        ( o, a ) => o is Holiday h
                                    && a
                                        is
                                        BaseHardwareClass
                                        bhc
                                    && (
                                        h.InTenantsAsArray.Contains(
                                         bhc.ID)
                                        || bhc.ID == Int32.MinValue
                                    )
                    };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    tree.IsFilterEnable = true;
                    tree.FilterLabel = "_Filter by tenant:";
                }

                return tree;

            case OpenedWindowTypes.Operators:
                if ( button is null )
                {
                    return null;
                }

                var cacheOperators =
                    scopedProvider
                    .GetRequiredService<UI.SystemAdministration.OperatorsCache>()
                    ;

                // The operators filter box is always on, labelled by level and backed by
                // FilterOperatorsByLevel; it is not tied to multi-tenancy.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.SystemAdministration.Operators)
                    , DataContextType = typeof(Operator)
                    , GetItemsSource = cacheOperators.GetItemsSource
                    , PreLoadCache = cacheOperators.PreloadCache
                    , Save = cacheOperators.Save
                    , Delete = cacheOperators.Delete
                    , IsFilterEnable = true
                    , FilterLabel = "_Filter by Level:"
                    , InitNewObject = cacheOperators.InitNewObject
                    , Cache = cacheOperators
                    , FilterByMethod = cacheOperators.FilterOperatorsByLevel
                    };

            case OpenedWindowTypes.ThreatLevelEventTriggers:
                if ( button is null )
                {
                    return null;
                }

                var cacheThreatLevelEventTrigger =
                    scopedProvider
                    .GetRequiredService<UI.SystemAdministration.
                        ThreatLevelEventTriggerSettingsCache>()
                    ;

                // Threat-level event triggers get only preload and save, and the data context is a
                // view model rather than a web-service model.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.SystemAdministration.ThreatLevelEventTriggerSettings)
                    , DataContextType =
                    typeof(ViewModels.SystemAdministration.ThreatLevelEventTriggerSettings)
                    , PreLoadCache = cacheThreatLevelEventTrigger.PreLoadCache
                    , Save = cacheThreatLevelEventTrigger.Save
                    , Cache = cacheThreatLevelEventTrigger
                    };

            case OpenedWindowTypes.ThreatLevelAlarmCards:
                if ( button is null )
                {
                    return null;
                }

                var cacheThreatLevelCards =
                    scopedProvider
                    .GetRequiredService<UI.SystemAdministration.
                        ThreatLevelAlarmCardsCache>()
                    ;

                // Threat-level alarm cards get list, preload and save delegates but no delete.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.SystemAdministration.ThreatLevelAlarmCards)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.SystemAdministration.
                        ThreatLevelAlarmCards)
                    , GetItemsSource = cacheThreatLevelCards.GetList
                    , PreLoadCache = cacheThreatLevelCards.PreLoadCache
                    , Save = cacheThreatLevelCards.Save
                    , Cache = cacheThreatLevelCards
                    };

            case OpenedWindowTypes.ThreatLevelsSettings:
                if ( button is null )
                {
                    return null;
                }

                var cacheThreatLevels =
                    scopedProvider
                    .GetRequiredService<UI.SystemAdministration.ThreatLevelSettingsCache>()
                    ;

                // Threat-level settings get list, preload and save delegates but no delete.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.SystemAdministration.ThreatLevels)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.SystemAdministration.
                        ThreatLevelSettings)
                    , GetItemsSource = cacheThreatLevels.GetItemsSource
                    , PreLoadCache = cacheThreatLevels.PreloadCache
                    , Save = cacheThreatLevels.Save
                    , Cache = cacheThreatLevels
                    };

            case OpenedWindowTypes.OperatorEventFilters:
                if ( button is null )
                {
                    return null;
                }

                var cacheOperatorEventFilter =
                    scopedProvider
                    .GetRequiredService<UI.SystemAdministration.
                        OperatorEventFiltersCache>()
                    ;

                // Event filters use CheckToDelete as the delete check and GetFull as the
                // full-element fetch; there is no preload.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.SystemAdministration.OperatorEventFilterControl)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.SystemAdministration.
                        OperatorEventFilter)
                    , GetItemsSource = cacheOperatorEventFilter.GetItemsSource
                    , Save =
                        cacheOperatorEventFilter.Save
                    , Delete = cacheOperatorEventFilter.Delete
                    , CheckEnableDelete = cacheOperatorEventFilter.CheckToDelete
                    , GetFullElement = cacheOperatorEventFilter.GetFull
                    , Cache = cacheOperatorEventFilter
                    };

            case OpenedWindowTypes.OperatorRights:
                if ( button is null )
                {
                    return null;
                }

                var cacheOperatorLevels =
                    scopedProvider
                    .GetRequiredService<UI.SystemAdministration.OperatorLevelsCache>()
                    ;

                // Operator levels supply InitNew for new items, CheckToDelete for the delete check
                // and GetFull for the full element.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.SystemAdministration.OperatorLevels)
                    , DataContextType = typeof(OperatorLevel)
                    , GetItemsSource = cacheOperatorLevels.GetItemsSource
                    , PreLoadCache = cacheOperatorLevels.PreloadCache
                    , Save = cacheOperatorLevels.Save
                    , Delete = cacheOperatorLevels.Delete
                    , InitNewObject = cacheOperatorLevels.InitNew
                    , CheckEnableDelete = cacheOperatorLevels.CheckToDelete
                    , GetFullElement = cacheOperatorLevels.GetFull
                    , Cache = cacheOperatorLevels
                    };

            case OpenedWindowTypes.RoutingTemplates:
                if ( button is null )
                {
                    return null;
                }

                var cacheRoutingTemplate =
                    scopedProvider
                    .GetRequiredService<UI.SystemAdministration.RoutingTemplatesCache>()
                    ;

                // The element is kept in routing so the tenant box and filter can be added only
                // when multi-tenancy is licensed.
                var routing =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.SystemAdministration.RoutingTemplates)
                    , DataContextType = typeof(ClientCommon.WebServiceModels.AlarmEventDefinition.RoutingTemplate)
                    , GetItemsSource = cacheRoutingTemplate.GetItemsSource
                    , PreLoadCache = cacheRoutingTemplate.PreloadCache
                    , Save = cacheRoutingTemplate.Save
                    , Delete = cacheRoutingTemplate.Delete
                    , CheckEnableDelete = cacheRoutingTemplate.CheckToDelete
                    , Cache = cacheRoutingTemplate
                    };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    routing.IsFilterEnable = true;
                    routing.FilterLabel = "_Filter by tenant:";
                    // The same multi-tenancy rule applies to routing templates, routers of alarms:
                    // filter only with the license.
                    routing.FilterByMethod =
                        cacheRoutingTemplate.FilterTemplatesByTenant;
                }

                return routing;

            case OpenedWindowTypes.AlarmActionMessages:
                if ( button is null )
                {
                    return null;
                }

                // Alarm messages and acknowledge comments resolve the same cache type and the same
                // view. They differ in the bool passed to MessagesFilter and in whether
                // InitNewObject is set.
                var cacheAlarmActMsgs =
                    scopedProvider
                    .GetService<UI.SystemAdministration.AlarmAckMessagesCache>()
                    ;

                // MessagesFilter's result is compared to true, so only a true result keeps an
                // item. A candidate that is not an AlarmAckMessage reaches MessagesFilter as null.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.SystemAdministration.EventMessages)
                    , DataContextType = typeof(ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage)
                    , GetItemsSource = cacheAlarmActMsgs.GetItemsSource
                    , Save = cacheAlarmActMsgs.Save
                    , Delete = cacheAlarmActMsgs.Delete
                    , CheckEnableDelete = cacheAlarmActMsgs.CheckToDelete
                    , Cache = cacheAlarmActMsgs
                    , FilterByMethod =
                        ( o, a ) =>
                            MessagesFilter(o as ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage, true) ==
                            true,
                    InitNewObject =
                        o =>
                        {
                            // New entries on this screen are marked as alarm messages so the
                            // filter above keeps showing them after creation.
                            if ( o is ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage message )
                            {
                                message.IsAlarm = true;
                            }
                        }
                    };

            // No InitNewObject is set here, so new comments keep whatever IsAlarm value the cache
            // gives them.
            case OpenedWindowTypes.AcknowledgeComments:
                if ( button is null )
                {
                    return null;
                }

                var cacheAcknComments =
                    scopedProvider
                    .GetService<UI.SystemAdministration.AlarmAckMessagesCache>()
                    ;

                // Acknowledge comments reuse the EventMessages control. MessagesFilter with false
                // keeps non-alarm messages.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.SystemAdministration.EventMessages)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.AlarmEventDefinition.
                        AlarmAckMessage)
                    , GetItemsSource = cacheAcknComments.GetItemsSource
                    , Save = cacheAcknComments.Save
                    , Delete = cacheAcknComments.Delete
                    , CheckEnableDelete = cacheAcknComments.CheckToDelete
                    , Cache = cacheAcknComments
                    , FilterByMethod =
                        ( o, a ) => MessagesFilter
                                (
                                     o as ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage
                                   , false
                                )
                    };

            case OpenedWindowTypes.AlarmSounds:
                if ( button is null )
                {
                    return null;
                }

                var cacheAlarmSounds =
                    scopedProvider
                    .GetRequiredService<UI.SystemAdministration.AlarmSoundsCache>()
                    ;

                // Alarm sounds get list, save and delete delegates, with no preload.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.SystemAdministration.AlarmSounds)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmSound)
                    , GetItemsSource = cacheAlarmSounds.GetList
                    , Save = cacheAlarmSounds.Save
                    , Delete = cacheAlarmSounds.Delete
                    , Cache = cacheAlarmSounds
                    };

            case OpenedWindowTypes.AcknowledgementTemplate:
                if ( button is null )
                {
                    return null;
                }

                var cacheAckTemplate =
                    scopedProvider
                    .GetRequiredService<UI.SystemAdministration.AcknowledgementTemplatesCache>()
                    ;

                // Acknowledgement templates get the full set of list, preload, save, delete,
                // delete check and new-object setup.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.SystemAdministration.AcknowledgementTemplates)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.AlarmEventDefinition.
                        AcknowledgementTemplate)
                    , GetItemsSource = cacheAckTemplate.GetItemsSource
                    , PreLoadCache = cacheAckTemplate.PreloadCache
                    , Save = cacheAckTemplate.Save
                    , Delete = cacheAckTemplate.Delete
                    , CheckEnableDelete = cacheAckTemplate.CheckToDelete
                    , InitNewObject = cacheAckTemplate.InitNewObject
                    , Cache = cacheAckTemplate
                    };

            case OpenedWindowTypes.EventsForCardsExpiration:
                if ( button is null )
                {
                    return null;
                }

                var cacheEventsExpTime =
                    scopedProvider
                    .GetRequiredService<UI.Settings.EventsForCardsExpirationCache>()
                    ;

                // Card expiration events have one settings object: only save and preload are
                // given.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Settings.EventsForCardsExpiration)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Settings.
                        EventsForCardsExpirationSettings)
                    , Save = cacheEventsExpTime.Save
                    , PreLoadCache = cacheEventsExpTime.PreLoadCache
                    , Cache = cacheEventsExpTime
                    };

            case OpenedWindowTypes.OperatorDefinedFields:
                if ( button is null )
                {
                    return null;
                }

                var cacheOperatorDefined =
                    scopedProvider
                    .GetRequiredService<UI.Settings.
                        OperatorDefinedFieldsCache>()
                    ;

                // CardholderField here is the alias declared among the using directives, which
                // pins it to the web-service model type.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Settings.OperatorDefinedFields)
                    , DataContextType = typeof(CardholderField)
                    , Save = cacheOperatorDefined.Save
                    , GetItemsSource = cacheOperatorDefined.GetItemsSource
                    , Cache = cacheOperatorDefined
                    };

            case OpenedWindowTypes.DropDownEntries:
                if ( button is null )
                {
                    return null;
                }

                var cacheCardholderDropDown =
                    scopedProvider
                    .GetRequiredService<UI.Settings.
                        CardholderDropDownEntriesCache>()
                    ;

                // Drop-down entries share CardholderField as data context with operator-defined
                // fields, and filter through the static ListFilter of the
                // CardholderDropDownEntries view type.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Settings.
                        CardholderDropDownEntries)
                    , DataContextType = typeof(CardholderField)
                    , PreLoadCache =
                        cacheCardholderDropDown.PreLoadCache
                    , Save =
                        cacheCardholderDropDown.Save
                    , GetItemsSource =
                        cacheCardholderDropDown.GetItemsSource
                    , Cache =
                        cacheCardholderDropDown
                    , FilterByMethod =
                        UI.Settings.CardholderDropDownEntries
                            .ListFilter
                    };

            case OpenedWindowTypes.CardholderCustomFields:
                if ( button is null )
                {
                    return null;
                }

                var cacheCardholderCustomFields =
                    scopedProvider
                    .GetRequiredService<UI.Settings.
                        CardholderCustomFieldsCache>()
                    ;

                // Cardholder custom fields get list, save, delete and a delete check, with no
                // preload.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Settings.
                        CardholderCustomFields)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Cardholders.
                        CardholderCustomField)
                    , Delete =
                        cacheCardholderCustomFields.Delete
                    , Save =
                        cacheCardholderCustomFields.Save
                    , GetItemsSource =
                        cacheCardholderCustomFields.GetItemsSource
                    , CheckEnableDelete =
                        cacheCardholderCustomFields.CheckEnableDelete
                    , Cache =
                        cacheCardholderCustomFields
                    };

            case OpenedWindowTypes.EMailSettings:
                if ( button is null )
                {
                    return null;
                }

                var cacheEMailSettings =
                    scopedProvider
                    .GetRequiredService<UI.Settings.EMailSettingsCache>()
                    ;

                // E-mail settings get only preload and save.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Settings.EMailSettings)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Settings.SmtpSettings)
                    , PreLoadCache =
                        cacheEMailSettings.PreLoadCache
                    , Save =
                        cacheEMailSettings.Save
                    , Cache =
                        cacheEMailSettings
                    };

            case OpenedWindowTypes.HisLogSettings:
                if ( button is null )
                {
                    return null;
                }

                var cacheHistoricalLogSettings =
                    scopedProvider
                    .GetRequiredService<UI.Settings.
                        HistoricalLogSettingsCache>()
                    ;

                // Historical log archiving settings get only preload and save.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Settings.HistoricalLogSettings)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Settings.
                        HistoricalLogArchivingSettings)
                    , PreLoadCache =
                        cacheHistoricalLogSettings.PreLoadCache
                    , Save =
                        cacheHistoricalLogSettings.Save
                    , Cache =
                        cacheHistoricalLogSettings
                    };

            case OpenedWindowTypes.CompanyInfo:
                if ( button is null )
                {
                    return null;
                }

                var cacheCompanyInfo =
                    scopedProvider
                    .GetRequiredService<UI.Settings.ProductRegistrationCache>()
                    ;

                // The company information screen resolves the product registration cache and view;
                // its data context is CompanyInformation.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.Settings.ProductRegistration)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Settings.CompanyInformation)
                    , PreLoadCache = cacheCompanyInfo.PreLoadCache
                    , Save = cacheCompanyInfo.Save
                    , Cache = cacheCompanyInfo
                    };

            case OpenedWindowTypes.FoldersConfiguration:
                if ( button is null )
                {
                    return null;
                }

                var cacheFoldersCfg =
                    scopedProvider
                    .GetRequiredService<UI.Settings.
                        FoldersConfigurationCache>()
                    ;

                // Folder configuration gets only preload and save.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Settings.FoldersConfiguration)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.FoldersConfiguration)
                    , PreLoadCache =
                        cacheFoldersCfg.PreLoadCache
                    , Save =
                        cacheFoldersCfg.Save
                    , Cache =
                        cacheFoldersCfg
                    };

            case OpenedWindowTypes.LicensingSupport:
                if ( button is null )
                {
                    return null;
                }

                var cacheLicensing =
                    scopedProvider
                    .GetRequiredService<UI.Settings.LicensingSupportCache>()
                    ;

                // Licensing support gets only a preload delegate, so there is no save on this
                // screen.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Settings.LicensingSupport)
                    , DataContextType = typeof(ViewModels.Settings.LicenseModel)
                    , PreLoadCache =
                        cacheLicensing.PreLoadCache
                    , Cache =
                        cacheLicensing
                    };

            case OpenedWindowTypes.EventGridColors:
                if ( button is null )
                {
                    return null;
                }

                var cacheEventColor =
                    scopedProvider
                    .GetRequiredService<UI.Settings.EventGridColorCache>()
                    ;

                // InitNewObject is a static member of the view model, while list, save, delete,
                // full fetch and copy all come from the cache.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Settings.EventGridColorControl)
                    , DataContextType =
                    typeof(ViewModels.Settings.EventColors.EventGridColorViewModel)
                    , Save = cacheEventColor.Save
                    , Cache =
                        cacheEventColor
                    , InitNewObject =
                        ViewModels.Settings.EventColors.EventGridColorViewModel
                            .InitNew
                    , Delete = cacheEventColor.Delete
                    , GetFullElement = cacheEventColor.GetAsync
                    , GetItemsSource = cacheEventColor.GetItemsSource
                    , CopyAction = cacheEventColor.CopyAction
                    };

            case OpenedWindowTypes.CardsViewConfig:
                if ( button is null )
                {
                    return null;
                }

                var cacheCardsView =
                    scopedProvider
                    .GetRequiredService<UI.Settings.CardsViewConfigCache>()
                    ;

                // The element is kept in tfe so the tenant box and filter can be added after the
                // license check.
                var tfe =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Settings.CardsViewConfig)
                    , DataContextType = typeof(ClientCommon.WebServiceModels.Settings.CardsViewConfig)
                    , GetItemsSource = cacheCardsView.GetItemsSource
                    , PreLoadCache = cacheCardsView.PreLoadCache
                    , Save = cacheCardsView.Save
                    , Delete = cacheCardsView.Delete
                    , Cache = cacheCardsView
                    };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    tfe.IsFilterEnable = true;
                    tfe.FilterLabel = "_Filter by tenant:";

                    // Int32.MinValue again means all tenants, and any other value must equal the
                    // config's TenantID. The argument is tested as IBaseClass, not
                    // BaseHardwareClass.
                    tfe.FilterByMethod =
                        ( o, a ) =>
                            o
                                is
                                ClientCommon.WebServiceModels.Settings.
                                    CardsViewConfig
                                    cw
                            && a
                                is
                                ClientCommon.WebServiceModels.Interfaces.IBaseClass
                                bc
                            && (
                                bc.ID == Int32.MinValue
                                || cw.TenantID == bc.ID
                            );
                }

                return tfe;


            case OpenedWindowTypes.EndUserPortalRegistration:

                if ( button is null )
                {
                    return null;
                }

                var cacheEup =
                    scopedProvider
                    .GetRequiredService<UI.Settings.EndUserPortalRegistrationCache>()
                    ;

                // PreLoadCache is bound to the cache's Get method; save is the only other
                // delegate.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Settings.EndUserPortalRegistration)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Settings.
                        EndUserPortalRegistration)
                    , PreLoadCache = cacheEup.Get
                    , Save = cacheEup.Save
                    , Cache = cacheEup
                    };

            case OpenedWindowTypes.OperatorGroupedSchedule:
                if ( button is null )
                {
                    return null;
                }

                var cacheOperatorSchedule =
                    scopedProvider
                    .GetRequiredService<UI.Settings.GroupSchedulesCache>()
                    ;

                // Grouped schedules get list, save, delete and preload from one cache.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.Settings.GroupSchedules)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Settings.GroupedSchedule)
                    , GetItemsSource =
                        cacheOperatorSchedule.GetItemsSource
                    , Save = cacheOperatorSchedule.Save
                    , Delete = cacheOperatorSchedule.Delete
                    , PreLoadCache =
                        cacheOperatorSchedule.PreLoadCache
                    , Cache = cacheOperatorSchedule
                    };

            case OpenedWindowTypes.RestartCommunicators:
                if ( button is null )
                {
                    return null;
                }

                var cacheCommunicator =
                    scopedProvider
                    .GetRequiredService<Models.DiagnosticsCache>()
                    ;

                // Restart communicators, restart services and component versions all resolve
                // DiagnosticsCache. Here Save is bound to RestartCommunicators, so saving the form
                // runs that method.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Diagnostics.RestartCommunicators)
                    , DataContextType =
                    typeof(Ultra.ViewModels.Diagnostics.RestartCommunicatorsData)
                    , Save = cacheCommunicator.RestartCommunicators
                    , Cache =
                        cacheCommunicator
                    };

            case OpenedWindowTypes.RestartServices:
                if ( button is null )
                {
                    return null;
                }

                var cacheRestartService =
                    scopedProvider
                    .GetRequiredService<Models.DiagnosticsCache>()
                    ;

                // Save is bound to RestartServices on this screen.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Diagnostics.RestartServices)
                    , DataContextType =
                    typeof(Ultra.ViewModels.Diagnostics.RestartServicesData)
                    , Save = cacheRestartService.RestartServices
                    , Cache = cacheRestartService
                    };

            case OpenedWindowTypes.ComponentVersions:
                if ( button is null )
                {
                    return null;
                }

                var cacheComponents =
                    scopedProvider
                    .GetRequiredService<Models.DiagnosticsCache>()
                    ;

                // Component versions only preload, through ComponentVersion_PreLoadCache, with
                // BaseHardwareClass as data context.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Diagnostics.ComponentVersions)
                    , DataContextType = typeof(BaseHardwareClass)
                    , PreLoadCache =
                        cacheComponents.ComponentVersion_PreLoadCache
                    , Cache = cacheComponents
                    };

            case OpenedWindowTypes.DatabaseBackup:
                if ( button is null )
                {
                    return null;
                }

                var cacheDatabase =
                    scopedProvider
                    .GetRequiredService<UI.DatabaseOperatrion.BackupDatabaseCache>()
                    ;

                // The filter ignores its second argument and keeps only DatabaseBackupSchedule
                // items, so other schedule types from the same source are hidden.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.DatabaseOperatrion.DatabaseBackup)
                    , DataContextType =
                    typeof(ViewModels.Settings.Schedules.DatabaseBackupSchedule)
                    , GetItemsSource =
                        cacheDatabase.GetItemsSource
                    , Save = cacheDatabase.Save
                    , Delete = cacheDatabase.Delete
                    , Cache = cacheDatabase
                    , FilterByMethod =
                        ( o, a ) =>
                            o
                                is
                                ViewModels.Settings.Schedules.DatabaseBackupSchedule
                    };

            case OpenedWindowTypes.DatabaseRestore:
                if ( button is null )
                {
                    return null;
                }

                var cacheDatabaseRestore =
                    scopedProvider
                    .GetRequiredService<UI.DatabaseOperatrion.RestoreDatabaseCache>()
                    ;

                // Save is bound to RestoreDatabase on this screen.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.DatabaseOperatrion.DatabaseRestore)
                    , DataContextType =
                    typeof(ViewModels.DatabaseOperatrion.RestoreDatabaseSettings)
                    , PreLoadCache =
                        cacheDatabaseRestore.PreLoadCache
                    , Save = cacheDatabaseRestore.RestoreDatabase
                    , Cache =
                        cacheDatabaseRestore
                    };

            case OpenedWindowTypes.CardholdersExport:
                if ( button is null )
                {
                    return null;
                }

                var cacheExportCardholder =
                    scopedProvider
                    .GetRequiredService<UI.DatabaseOperatrion.CardholdersExportCache>()
                    ;

                // Save is bound to Export on this screen.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.DatabaseOperatrion.CardholdersExport)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.DbOperatrion.
                        CardholdersExportSettings)
                    , PreLoadCache =
                        cacheExportCardholder.PreLoadCache
                    , Save = cacheExportCardholder.Export
                    , Cache = cacheExportCardholder
                    };

            case OpenedWindowTypes.CardholdersImport:
                if ( button is null )
                {
                    return null;
                }

                var cacheImportCardholder =
                    scopedProvider
                    .GetRequiredService<UI.DatabaseOperatrion.CardholdersImportCache>()
                    ;

                // Save is bound to Import, and there is no preload.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.DatabaseOperatrion.CardholdersImport)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.DbOperatrion.
                        CardholdersImportSettings)
                    , Save = cacheImportCardholder.Import
                    , Cache = cacheImportCardholder
                    };

            case OpenedWindowTypes.CardholdersDelete:
                if ( button is null )
                {
                    return null;
                }

                var cacheDeleteCardholder =
                    scopedProvider
                    .GetRequiredService<UI.DatabaseOperatrion.CardholdersImportCache>()
                    ;

                // The delete screen resolves the import cache type and binds its Delete method to
                // Save, so confirming the form runs that Delete.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.DatabaseOperatrion.CardholdersDelete)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.DbOperatrion.
                        CardholdersDeleteSettings)
                    , Save = cacheDeleteCardholder.Delete
                    , Cache = cacheDeleteCardholder
                    };

            case OpenedWindowTypes.AutoImporConfig:
                if ( button is null )
                {
                    return null;
                }

                var cacheAutoImport =
                    scopedProvider
                    .GetRequiredService<UI.DatabaseOperatrion.
                        CardholdersAutoImportConfig>()
                    ;

                // The auto-import screen resolves CardholdersAutoImportConfig, uses its Get as
                // preload and its Save as save.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.DatabaseOperatrion.AutoImportConfigure)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.DbOperatrion.
                        AutoImportConfig)
                    , PreLoadCache =
                        cacheAutoImport.Get
                    , Save = cacheAutoImport.Save
                    , Cache = cacheAutoImport
                    };

            case OpenedWindowTypes.FloorsMap:
                if ( button is null )
                {
                    return null;
                }

                var cacheFloorMap =
                    scopedProvider
                    .GetRequiredService<UI.Maps.FloorsMapCache>()
                    ;

                // The element is kept in tfemap so the tenant box and filter can be added only
                // with multi-tenancy.
                var tfemap =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.Maps.FloorsMap)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Maps.FloorMap)
                    , PreLoadCache =
                        cacheFloorMap.PreLoadCache
                    , GetItemsSource = cacheFloorMap.GetItemsSource
                    , Save = cacheFloorMap.Save
                    , Delete = cacheFloorMap.Delete
                    , Cache = cacheFloorMap
                    };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    tfemap.IsFilterEnable = true;
                    tfemap.FilterLabel = "_Filter by tenant:";
                    // Floor maps use the same tenant rule: all tenants, or an exact TenantID
                    // match.
                    tfemap.FilterByMethod =
                        ( o, a ) =>
                            o
                                is
                                ClientCommon.WebServiceModels.Maps.FloorMap
                                l
                            && a
                                is
                                ClientCommon.WebServiceModels.Interfaces.IBaseClass
                                bc
                            && (
                                bc.ID == Int32.MinValue
                                || l.TenantID == bc.ID
                            );
                }

                return tfemap;

            case OpenedWindowTypes.ActiveOperators:
                if ( button is null )
                {
                    return null;
                }

                var cacheActiveOperators =
                    scopedProvider
                    .GetRequiredService<UI.Maps.ActiveOperatorsCache>()
                    ;

                // Active operators bind the cache's GetList to PreLoadCache; there is no list
                // source or save.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Maps.ActiveOperators)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Maps.ActiveOperator)
                    , PreLoadCache =
                        cacheActiveOperators.GetList
                    , Cache = cacheActiveOperators
                    };

            case OpenedWindowTypes.HotCommandGroups:
                if ( button is null )
                {
                    return null;
                }

                var cacheHotCommandGroups =
                    scopedProvider
                    .GetRequiredService<UI.OperatorCommands.HotCommandGroupsCache>()
                    ;

                // Hot command groups get list, save, delete, preload and full-element fetch.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.OperatorCommands.HotCommandGroups)
                    , DataContextType = typeof(HotCommandGroup)
                    , GetItemsSource =
                        cacheHotCommandGroups.GetItemsSource
                    , Save =
                        cacheHotCommandGroups.Save
                    , Delete = cacheHotCommandGroups.Delete
                    , PreLoadCache =
                        cacheHotCommandGroups.PreLoadCache
                    , GetFullElement = cacheHotCommandGroups.GetAsync
                    , Cache = cacheHotCommandGroups
                    };

            case OpenedWindowTypes.CctvSettings:
                if ( button is null )
                {
                    return null;
                }

                var cacheCctvSettings =
                    scopedProvider
                    .GetRequiredService<
                        UI.ExternalSystems.CCTV.CctvSettingsCache>()
                    ;

                // CCTV settings bind PreLoadCache to the cache's Get method, with save as the only
                // other delegate.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.ExternalSystems.CCTV.CctvSettings)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.ExternalSystems.CctvSettings)
                    , Save = cacheCctvSettings.Save
                    , PreLoadCache =
                        cacheCctvSettings.Get
                    , Cache = cacheCctvSettings
                    };

            case OpenedWindowTypes.CctvCameras:
                if ( button is null )
                {
                    return null;
                }

                var cacheCctvCameras =
                    scopedProvider
                    .GetRequiredService<UI.ExternalSystems.CCTV.CctvCamerasCache>()
                    ;

                // Cameras get list, save, preload and delete from their cache; only new-object
                // setup is written inline.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.ExternalSystems.CCTV.CctvCameras)
                    , DataContextType =
                    typeof(ViewModels.ExternalSystems.CctvCamera)
                    , GetItemsSource =
                        cacheCctvCameras.GetItems
                    , Save = cacheCctvCameras.Save
                    , PreLoadCache =
                        cacheCctvCameras.PreLoadCache
                    , Delete = cacheCctvCameras.Delete
                    , Cache = cacheCctvCameras
                    , InitNewObject = o =>
                                      {
                                          // New cameras get Dahua defaults only while the network
                                          // video server feature is licensed and enabled. Extra
                                          // then holds the JSON of a default Dahua camera model.
                                          // Without that license the new object keeps whatever the
                                          // cache created.
                                          if
                                          (
                                              globalData
                                                  .License
                                                  .OptionalFeatures
                                                  .Any
                                                  (
                                                   x =>
                                                       ( x.Feature
                                                         ==
                                                         OptionalFeatures.
                                                             DahuaCamera
                                                       )
                                                       && x.IsEnabled
                                                  )
                                          )
                                          {
                                              // This hard cast throws if the cache ever creates a
                                              // different type than CctvCamera.
                                              var camera =
                                                  ( ClientCommon
                                                      .WebServiceModels
                                                      .ExternalSystems.CctvCamera )o;

                                              camera.CCTVType =
                                                  CCTVType.Dahua;
                                              // Extra is filled by serializing a freshly
                                              // constructed camera model with Newtonsoft.Json, so
                                              // it holds that model's default property values.
                                              camera.Extra =
                                                  Newtonsoft.Json.JsonConvert
                                                      .SerializeObject
                                                  (
                                                   new ExTasks.DahuaCommon.Models.
                                                       Camera()
                                                  );
                                          }
                                      }
                    };

            case OpenedWindowTypes.MGIClips:
                if ( button is null )
                {
                    return null;
                }

                var cacheMgiClips =
                    scopedProvider
                    .GetRequiredService<
                        UI.ExternalSystems.CCTV.MgiClipsCache>()
                    ;

                // The camera list comes from CctvCamerasCache resolved inline, and clip details
                // come from the clips cache through GetFullElement. IsFilterEnable false hides the
                // filter box, but FilterByMethod is still set.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.ExternalSystems.CCTV.MGIClips)
                    , DataContextType =
                    typeof(ViewModels.ExternalSystems.CctvCamera)
                    , GetItemsSource =
                        scopedProvider
                        .GetRequiredService<
                            UI.ExternalSystems.CCTV.CctvCamerasCache>()
                        .GetItems
                    , GetFullElement =
                        cacheMgiClips.GetClips
                    , Cache = cacheMgiClips
                    , IsFilterEnable = false
                    , FilterByMethod =
                        ( o, a ) =>
                        {
                            // The as cast gives a1 = null when a is not a camera. With a setting
                            // of 0, that null matches only a null o.
                            var a1 =
                                a
                                    as
                                    ViewModels.ExternalSystems.CctvCamera;
                            // The setting is read on every call rather than when the element is
                            // built, so a changed setting applies the next time the list is
                            // filtered.
                            var targetCam =
                                globalData
                                    .AppSettings
                                    .CctvPlayback_TargetCamera;

                            // A negative CctvPlayback_TargetCamera setting turns the filter off,
                            // so every camera is listed.
                            if ( targetCam < 0 )
                            {
                                return true;
                            }

                            // A setting of 0 keeps only the item that is the filter argument
                            // itself, compared by reference. Any positive value keeps every camera
                            // whose type is MGI.
                            if ( targetCam == 0 )
                            {
                                // Example: with setting 0, a camera is kept only when a1 is the
                                // very same object as o; any other camera is hidden.
                                if ( a1 == o )
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                // Example: a setting of 5 keeps every camera whose CCTVType equals
                                // the tested value and hides the rest; the number itself is never
                                // compared with any camera.
                                if ( a1 is not null
                                     && a1.CCTVType == CCTVType.MGI
                                )
                                {
                                    return true;
                                }
                            }

                            // Reached when no rule matched, for example setting 0 with a different
                            // camera, or a positive setting with a camera of another type.
                            return false;
                        }
                    };

            case OpenedWindowTypes.MGIRecords:
                if ( button is null )
                {
                    return null;
                }

                var cacheMgiRecords =
                    scopedProvider
                    .GetRequiredService<
                        UI.ExternalSystems.CCTV.MgiRecordsCache>()
                    ;

                // Records use the same camera list and filter as clips, with GetRecords as the
                // full-element fetch.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.ExternalSystems.CCTV.MGIRecords)
                    , DataContextType =
                    typeof(ViewModels.ExternalSystems.CctvCamera)
                    , GetItemsSource =
                        scopedProvider
                        .GetRequiredService<
                            UI.ExternalSystems.CCTV.CctvCamerasCache>()
                        .GetItems
                    , GetFullElement =
                        cacheMgiRecords.GetRecords
                    , Cache = cacheMgiRecords
                    , IsFilterEnable = false
                    , FilterByMethod =
                        ( o, a ) =>
                        {
                            var a1 =
                                a
                                    as
                                    ViewModels.ExternalSystems.CctvCamera;
                            var targetCam =
                                globalData
                                    .AppSettings
                                    .CctvPlayback_TargetCamera;

                            // Same rule as the MGI clips screen: negative lists all cameras, 0
                            // matches by reference only, positive keeps MGI cameras.
                            if ( targetCam < 0 )
                            {
                                return true;
                            }

                            if ( targetCam == 0 )
                            {
                                if ( a1 == o )
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                if ( a1 is not null
                                     && a1.CCTVType == CCTVType.MGI
                                )
                                {
                                    return true;
                                }
                            }

                            return false;
                        }
                    };

            case OpenedWindowTypes.MgiFaceRecognitionSettings:
                if ( button is null )
                {
                    return null;
                }

                var cacheMgiFaceRecognition =
                    scopedProvider
                    .GetRequiredService<UI.ExternalSystems.CCTV.
                        MgiFaceRecognitionCache>()
                    ;

                // Face recognition settings bind PreLoadCache to Get and add save only.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.ExternalSystems.CCTV.
                        MgiFaceRecognitionSettings)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.ExternalSystems.
                        FaceRecognitionSettings)
                    , Cache = cacheMgiFaceRecognition
                    , Save =
                        cacheMgiFaceRecognition.Save
                    , PreLoadCache =
                        cacheMgiFaceRecognition.Get
                    };

            case OpenedWindowTypes.ScheduleReportHistory:
                if ( button is null )
                {
                    return null;
                }
                // The schedule report history screen passes only display data and its view type;
                // no data-context type or delegates are set.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Reports.
                        ScheduleReportsHistory)
                    };

            case OpenedWindowTypes.CustomCardholdersSearchSettings:
                if ( button is null )
                {
                    return null;
                }

                var cacheCustomHolderSearch =
                    scopedProvider
                    .GetRequiredService<UI.Cardholders.
                        CardholderTemplateCache>()
                    ;

                // Save and preload use the search-settings methods of the template cache, with
                // BaseHardwareClass as data context.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Cardholders.CustomSearchSettings)
                    , DataContextType = typeof(BaseHardwareClass)
                    , Save =
                        cacheCustomHolderSearch.
                            CustomCardholderSearchSettings_Save
                    , PreLoadCache =
                        cacheCustomHolderSearch.SearchSettingsPreLoadCache
                    , Cache =
                        cacheCustomHolderSearch
                    };

            case OpenedWindowTypes.CardholdersTemplate:
                if ( button is null )
                {
                    return null;
                }

                var cacheHolderTemplate =
                    scopedProvider
                    .GetRequiredService<UI.Cardholders.
                        CardholderTemplateCache>()
                    ;

                // The filter keeps only templates whose ID is not 0, so an item with ID 0 in the
                // source is never listed on this screen.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Cardholders.CardholderTemplates)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Cardholders.
                        CardholderTemplate)
                    , GetItemsSource =
                        cacheHolderTemplate.GetItems
                    , Save =
                        cacheHolderTemplate.Save
                    , Delete =
                        cacheHolderTemplate.Delete
                    , PreLoadCache =
                        cacheHolderTemplate.PreloadCache
                    , FilterByMethod =
                        ( o, a ) =>
                            o is GalleLin.ClientCommon.WebServiceModels.Cardholders.
                                CardholderTemplate l
                            && l.ID != 0
                    , Cache = cacheHolderTemplate
                    };

            case OpenedWindowTypes.CustomCardholdersSearch:
                if ( button is null )
                {
                    return null;
                }

                var cacheCustCardholderSearch =
                    scopedProvider
                    .GetRequiredService<UI.Cardholders.
                        CardholderTemplateCache>()
                    ;

                // Custom cardholder search gets only a preload delegate from the template cache.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.Cardholders.CustomCardholderSearch)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.BaseHardwareClass)
                    , PreLoadCache =
                        cacheCustCardholderSearch.CustomCardholdersSearch_PreloadCache
                    , Cache =
                        cacheCustCardholderSearch
                    };

            case OpenedWindowTypes.EventMonitor:
                // The event monitor does not depend on the clicked button. Its caption icon comes
                // from AlarmViewButton, and the caption style is applied only if that button has a
                // glyph.
                if ( layoutContent is not null )
                {
                    layoutContent.CaptionImage = AlarmViewButton
                                                 ?.Glyph;
                    if ( layoutContent.CaptionImage is not null )
                    {
                        layoutContent.CaptionImageStyle =
                            Application.Current.Resources["CaptionImage"] as Style;
                    }
                }

                // The monitor control is returned whether or not a panel was passed; only the
                // caption needs layoutContent.
                return
                    scopedProvider
                    .GetRequiredService<UI.EventMonitor.EventMonitor>();

            case OpenedWindowTypes.VisitorsBlocked:
                if ( button is null )
                {
                    return null;
                }

                var cacheVisitorsBlocked =
                    scopedProvider
                    .GetRequiredService<UI.Cardholders.
                        VisitorsBlockedCache>()
                    ;

                // Blocked visitors get list, save and delete delegates, with no preload.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.Cardholders.VisitorsBlocked)
                    , DataContextType = typeof(ClientCommon.WebServiceModels.Cardholders.VisitorBlocked)
                    , GetItemsSource =
                        cacheVisitorsBlocked.GetItems
                    , Save =
                        cacheVisitorsBlocked.Save
                    , Delete =
                        cacheVisitorsBlocked.Delete
                    , Cache = cacheVisitorsBlocked
                    };

            case OpenedWindowTypes.Intercom2N:
                if ( button is null )
                {
                    return null;
                }

                var cacheIntercom2N =
                    scopedProvider
                    .GetRequiredService<UI.ExternalSystems.Intercom2N.
                        Intercom2NCache>()
                    ;

                // Intercom configuration gets list, preload, save and delete.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.ExternalSystems.Intercom2N.Intercom2N)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.ExternalSystems.Intercom2N)
                    , GetItemsSource =
                        cacheIntercom2N.GetItems
                    , PreLoadCache =
                        cacheIntercom2N.PreLoadCache
                    , Save =
                        cacheIntercom2N.Save
                    , Delete =
                        cacheIntercom2N.Delete
                    , Cache = cacheIntercom2N
                    };

            case OpenedWindowTypes.Intercom2NCardholderFields:
                if ( button is null )
                {
                    return null;
                }

                var cacheIntercom2NFields =
                    scopedProvider
                    .GetRequiredService<UI.ExternalSystems.Intercom2N.
                        Intercom2NCardholderFieldsCache>()
                    ;

                // Intercom cardholder fields get only preload and save.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.ExternalSystems.Intercom2N.
                        Intercom2NCardholderFields)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.ExternalSystems.
                        Intercom2N_CardholderFields)
                    , PreLoadCache =
                        cacheIntercom2NFields.PreLoadCache
                    , Save =
                        cacheIntercom2NFields.Save
                    , Cache = cacheIntercom2NFields
                    };

            case OpenedWindowTypes.Intercom2NCardholderFloors:
                if ( button is null )
                {
                    return null;
                }

                var cacheIntercom2NFloor =
                    scopedProvider
                    .GetRequiredService<UI.ExternalSystems.Intercom2N.
                        Intercom2NCardholderFloorCache>()
                    ;

                // Intercom cardholder floors get preload and save, with a view model as data
                // context.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.ExternalSystems.Intercom2N.
                        Intercom2NCardholderFloor)
                    , DataContextType =
                    typeof(ViewModels.ExternalSystems.
                        Intercom2NCardholderFloorViewModel)
                    , PreLoadCache =
                        cacheIntercom2NFloor.PreLoadCache
                    , Save =
                        cacheIntercom2NFloor.Save
                    , Cache = cacheIntercom2NFloor
                    };

            case OpenedWindowTypes.MobileLockOneConfiguration:
                if ( button is null )
                {
                    return null;
                }

                var cacheMobileLock =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.MobileLockOne.
                        ConfigurationCache>()
                    ;

                // The Delete slot carries Synchronize and the delete check carries
                // BeforeSynchronize, so the host's delete command and its enable test run those
                // methods on this screen.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.MobileLockOne.Configuration)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.MobileLockOne.
                        MobileLockOneConfiguration)
                    , PreLoadCache =
                        cacheMobileLock.PreLoadCache
                    , Save =
                        cacheMobileLock.Save
                    , Delete =
                        cacheMobileLock.Synchronize
                    , CheckEnableDelete =
                        cacheMobileLock.BeforeSynchronize
                    , Cache = cacheMobileLock
                    };

            case OpenedWindowTypes.MobileLockOneGateways:
                if ( button is null )
                {
                    return null;
                }

                var cacheMobileLockGateway =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.MobileLockOne.
                        GatewaysCache>()
                    ;

                // The element is kept in te so the tenant box and the cache's FilterByTenant can
                // be added only with multi-tenancy.
                var te =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.MobileLockOne.Gateways)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.MobileLockOne.MobileLockOneGateway)
                    , GetItemsSource =
                        cacheMobileLockGateway.GetItems
                    , PreLoadCache =
                        cacheMobileLockGateway.PreLoadCache
                    , Save =
                        cacheMobileLockGateway.Save
                    , Delete =
                        cacheMobileLockGateway.Delete
                    , Cache = cacheMobileLockGateway
                    };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    te.IsFilterEnable = true;
                    te.FilterLabel = "_Filter by tenant:";
                    te.FilterByMethod =
                        cacheMobileLockGateway.FilterByTenant;
                }

                return te;

            case OpenedWindowTypes.MobileLockOneLocks:
                if ( button is null )
                {
                    return null;
                }

                var cacheMobileLockLocks =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.MobileLockOne.
                        LocksCache>()
                    ;

                // Locks follow the gateways pattern: list, preload, save and delete, with the
                // tenant filter added under the license check.
                var tfeLocks =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.MobileLockOne.Locks)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.MobileLockOne.MobileLockOneLock)
                    , GetItemsSource =
                        cacheMobileLockLocks.GetItems
                    , PreLoadCache =
                        cacheMobileLockLocks.PreLoadCache
                    , Save =
                        cacheMobileLockLocks.Save
                    , Delete =
                        cacheMobileLockLocks.Delete
                    , Cache = cacheMobileLockLocks
                    };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    tfeLocks.IsFilterEnable = true;
                    tfeLocks.FilterLabel = "_Filter by tenant:";
                    tfeLocks.FilterByMethod =
                        cacheMobileLockLocks.FilterByTenant;
                }

                return tfeLocks;

            // Lanlato
            case OpenedWindowTypes.LanlatoConfiguration:
                if ( button is null )
                {
                    return null;
                }

                var cacheLanlato =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.Lanlato.
                        ConfigurationCache>()
                    ;

                // This configuration screen uses the same slot mapping: Synchronize in Delete and
                // BeforeSynchronize in the delete check.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.Lanlato.Configuration)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Lanlato.
                        LanlatoConfiguration)
                    , PreLoadCache =
                        cacheLanlato.PreLoadCache
                    , Save =
                        cacheLanlato.Save
                    , Delete =
                        cacheLanlato.Synchronize
                    , CheckEnableDelete =
                        cacheLanlato.BeforeSynchronize
                    , Cache = cacheLanlato
                    };

            case OpenedWindowTypes.LanlatoHubs:
                if ( button is null )
                {
                    return null;
                }

                var cacheLanlatoHub =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.Lanlato.HubsCache>()
                    ;

                // Hubs follow the gateways pattern, with the cache's FilterByTenant added only
                // under multi-tenancy.
                var oo =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.Lanlato.Hubs)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Lanlato.LanlatoHub)
                    , GetItemsSource =
                        cacheLanlatoHub.GetItems
                    , PreLoadCache =
                        cacheLanlatoHub.PreLoadCache
                    , Save =
                        cacheLanlatoHub.Save
                    , Delete =
                        cacheLanlatoHub.Delete
                    , Cache = cacheLanlatoHub
                    };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    oo.IsFilterEnable = true;
                    oo.FilterLabel = "_Filter by tenant:";
                    oo.FilterByMethod =
                        cacheLanlatoHub.FilterByTenant;
                }

                return oo;

            case OpenedWindowTypes.LanlatoLocks:
                if ( button is null )
                {
                    return null;
                }

                var cacheLanlatoLock =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.Lanlato.
                        LocksCache>()
                    ;

                // Locks here follow the same pattern with their own cache's FilterByTenant.
                var rr =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.Lanlato.Locks)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Lanlato.LanlatoLock)
                    , GetItemsSource =
                        cacheLanlatoLock.GetItems
                    , PreLoadCache =
                        cacheLanlatoLock.PreLoadCache
                    , Save =
                        cacheLanlatoLock.Save
                    , Delete =
                        cacheLanlatoLock.Delete
                    , Cache = cacheLanlatoLock
                    };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    rr.IsFilterEnable = true;
                    rr.FilterLabel = "_Filter by tenant:";
                    rr.FilterByMethod =
                        cacheLanlatoLock.FilterByTenant;
                }

                return rr;

            // Tableau
            case OpenedWindowTypes.TableauSettings:
                if ( button is null )
                {
                    return null;
                }

                var cacheTableauSettings =
                    scopedProvider
                    .GetRequiredService<UI.ExternalSystems.Tableau.
                        TableauSettingsCache>();

                // These settings bind PreLoadCache to the cache's Get method, with save as the
                // only other delegate.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl = typeof(UI.ExternalSystems.Tableau.Settings)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.ExternalSystems.TableauSettings)
                    , PreLoadCache = cacheTableauSettings.Get
                    , Save = cacheTableauSettings.Save
                    , Cache = cacheTableauSettings
                    };

            case OpenedWindowTypes.TableauReports:
                if ( button is null )
                {
                    return null;
                }

                var cacheTableauReport =
                    scopedProvider
                    .GetRequiredService<UI.ExternalSystems.Tableau.
                        TableauReportsCache>();

                // Save is bound to SendGenerateCommand, so saving the form runs that method; there
                // is no preload.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.ExternalSystems.Tableau.TableauReport)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.ExternalSystems.TableauReport)
                    , GetItemsSource =
                        cacheTableauReport.GetItems
                    , Save = cacheTableauReport.SendGenerateCommand
                    , Cache = cacheTableauReport
                    };

            // Mercury
            case OpenedWindowTypes.MercuryControllers:
                if ( button is null )
                {
                    return null;
                }

                var cacheMC =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.Mercury.
                        ControllersCache>();

                // Controllers get the full set of delegates, and the element is kept in mcc so the
                // tenant filter can be added under the license check.
                var mcc =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.Mercury.Controllers)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Mercury.MercuryController)
                    , GetItemsSource =
                        cacheMC.GetItems
                    , PreLoadCache =
                        cacheMC.PreLoadCache
                    , Save =
                        cacheMC.Save
                    , Delete =
                        cacheMC.Delete
                    , InitNewObject =
                        cacheMC.InitNewObject
                    , CheckEnableDelete =
                        cacheMC.CheckEnableDelete
                    , Cache = cacheMC
                    };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    mcc.IsFilterEnable = true;
                    mcc.FilterLabel = "_Filter by tenant:";
                    mcc.FilterByMethod =
                        cacheMC.FilterControllersByTenant;
                }

                return mcc;

            case OpenedWindowTypes.MercuryReaderTechnologiesSettings:
                if ( button is null )
                {
                    return null;
                }

                var cacheMRT =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.Mercury.
                        ReaderTechnologiesCache>();

                // Reader technologies get list, save, delete and a delete check, with no preload.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.Mercury.ReaderTechnologies)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Mercury.
                        MercuryReaderTechnology)
                    , GetItemsSource =
                        cacheMRT.GetItems
                    , Save =
                        cacheMRT.Save
                    , Delete =
                        cacheMRT.Delete
                    , CheckEnableDelete =
                        cacheMRT.CheckEnableDelete
                    , Cache = cacheMRT
                    };

            case OpenedWindowTypes.MercuryReaders:
                if ( button is null )
                {
                    return null;
                }

                var cacheMR =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.Mercury.
                        ReadersCache>();

                // The data context is a view model from Ultra.ViewModels rather than a web-service
                // model. The filter box is always enabled with a controller label.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.Mercury.Readers)
                    , DataContextType =
                    typeof(Ultra.ViewModels.Mercury.MercuryReader)
                    , GetItemsSource =
                        cacheMR.GetItemsSource
                    , PreLoadCache =
                        cacheMR.PreLoadCache
                    , Save =
                        cacheMR.Save
                    , Delete =
                        cacheMR.Delete
                    , CheckEnableDelete =
                        cacheMR.CheckEnableDelete
                    , InitNewObject =
                        cacheMR.InitNewObject
                    , IsFilterEnable = true
                    , FilterLabel = "_Filter by controller:"
                    , Cache = cacheMR
                    };

            case OpenedWindowTypes.MercuryOutputs:
                if ( button is null )
                {
                    return null;
                }

                var cacheMO =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.Mercury.
                        OutputsCache>();

                // Outputs follow the readers shape: delete check, new-object setup and an
                // always-on controller filter box.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.Mercury.Outputs)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Mercury.MercuryOutput)
                    , GetItemsSource =
                        cacheMO.GetItems
                    , PreLoadCache =
                        cacheMO.PreLoadCache
                    , Save =
                        cacheMO.Save
                    , Delete =
                        cacheMO.Delete
                    , CheckEnableDelete =
                        cacheMO.CheckEnableDelete
                    , InitNewObject =
                        cacheMO.InitNewObject
                    , IsFilterEnable = true
                    , FilterLabel = "_Filter by controller:"
                    , Cache = cacheMO
                    };

            case OpenedWindowTypes.MercuryInputs:
                if ( button is null )
                {
                    return null;
                }

                var cacheMI =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.Mercury.
                        InputsCache>()
                    ;

                // Inputs follow the same shape as outputs, with their own cache.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.Mercury.Inputs)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Mercury.MercuryInput)
                    , GetItemsSource =
                        cacheMI.GetItems
                    , PreLoadCache =
                        cacheMI.PreLoadCache
                    , Save =
                        cacheMI.Save
                    , Delete =
                        cacheMI.Delete
                    , CheckEnableDelete =
                        cacheMI.CheckEnableDelete
                    , InitNewObject =
                        cacheMI.InitNewObject
                    , IsFilterEnable = true
                    , FilterLabel = "_Filter by controller:"
                    , Cache = cacheMI
                    };

            case OpenedWindowTypes.MercuryDoors:
                if ( button is null )
                {
                    return null;
                }

                var cacheMD =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.Mercury.
                        DoorsCache>();

                // Doors here have new-object setup and the controller filter box, but no delete
                // check.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.Mercury.Doors)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Mercury.MercuryDoor)
                    , GetItemsSource =
                        cacheMD.GetItems
                    , PreLoadCache =
                        cacheMD.PreLoadCache
                    , Save =
                        cacheMD.Save
                    , Delete =
                        cacheMD.Delete
                    , InitNewObject =
                        cacheMD.InitNewObject
                    , IsFilterEnable = true
                    , FilterLabel = "_Filter by controller:"
                    , Cache = cacheMD
                    };

            case OpenedWindowTypes.MercuryElevators:
                if ( button is null )
                {
                    return null;
                }

                var cacheME =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.Mercury.
                        ElevatorsCache>();

                // Elevators follow the doors shape, with no delete check.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.Mercury.Elevators)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Mercury.MercuryElevator)
                    , GetItemsSource =
                        cacheME.GetItems
                    , PreLoadCache =
                        cacheME.PreLoadCache
                    , Save =
                        cacheME.Save
                    , Delete =
                        cacheME.Delete
                    , InitNewObject =
                        cacheME.InitNewObject
                    , IsFilterEnable = true
                    , FilterLabel = "_Filter by controller:"
                    , Cache = cacheME
                    };

            case OpenedWindowTypes.MercuryRegions:
                if ( button is null )
                {
                    return null;
                }

                var cacheMercuryRegions =
                       scopedProvider
                       .GetRequiredService<UI.HardwareConfiguration.Mercury.
                            RegionsCache>()
                    ;

                // The element is kept in tfem so the tenant box and filter can be added only under
                // multi-tenancy.
                var tfem =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.Mercury.Regions)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.Mercury.MercuryRegion)
                    , GetItemsSource =
                        cacheMercuryRegions.GetItems
                    , PreLoadCache =
                        cacheMercuryRegions.PreLoadCache
                    , Save =
                        cacheMercuryRegions.Save
                    , Delete =
                        cacheMercuryRegions.Delete
                    , Cache = cacheMercuryRegions
                };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    tfem.IsFilterEnable = true;
                    tfem.FilterLabel = "_Filter by tenant:";
                    // Regions use the same tenant rule: Int32.MinValue shows all, otherwise
                    // TenantID must match.
                    tfem.FilterByMethod =
                        ( o, a ) =>
                            o
                                is
                                ClientCommon.WebServiceModels.Mercury.MercuryRegion
                                b1
                            && a
                                is
                                ClientCommon.WebServiceModels.Interfaces.IBaseClass
                                b2
                            && (
                                b2.ID == Int32.MinValue
                                || b1.TenantID == b2.ID
                            );
                }

                return tfem;

        #endregion

            // The assistant control is returned without checking the button or setting a panel
            // caption.
            case OpenedWindowTypes.AIAssistant:


                // The help assistant and application settings screens are returned as resolved
                // controls and need no button.
                return scopedProvider.GetRequiredService<UI.UltraHelp>();

        // Application settings are returned the same way, as a resolved control with no button
        // check.
        case OpenedWindowTypes.ApplicationSettings:
            return scopedProvider.GetRequiredService<UI.Settings.ApplicationSettings>();


            case OpenedWindowTypes.DbTools:
                if ( button is null )
                {
                    return null;
                }

                var cacheDBTools =
                    scopedProvider
                    .GetRequiredService<UI.DatabaseOperatrion.
                        DbToolsCache>();

                // DB tools use the backup schedule type as data context but only a list source;
                // there is no save, delete or filter.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.DatabaseOperatrion.DbTools)
                    , DataContextType =
                    typeof(ViewModels.Settings.Schedules.DatabaseBackupSchedule)
                    , GetItemsSource =
                        cacheDBTools.GetItemsSource
                    , Cache = cacheDBTools
                    };

            case OpenedWindowTypes.DataCharts:
                if ( button is null )
                {
                    return null;
                }

                var cacheDataChart =
                    scopedProvider
                    .GetRequiredService<
                        UI.ExternalSystems.DataChart.
                            DataChartCache
                    >();

                // Data charts get list, save and delete, with no preload.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.ExternalSystems.DataChart.
                        DataChart)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.ExternalSystems.
                        DataChart)
                    , GetItemsSource =
                        cacheDataChart.GetItems
                    , Save =
                        cacheDataChart.Save
                    , Delete =
                        cacheDataChart.Delete
                    , Cache = cacheDataChart
                    };

            // Assa Abloy
            case OpenedWindowTypes.AssaAbloyControllers:
                if ( button is null )
                {
                    return null;
                }

                var cacheAAIC =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.AssaAbloy.
                        ControllersCache>();

                // Controllers get the full set of delegates, and aic is kept so the tenant filter
                // can be added under the license check.
                var aic =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.AssaAbloy.Controllers)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyController)
                    , GetItemsSource =
                        cacheAAIC.GetItems
                    , PreLoadCache =
                        cacheAAIC.PreLoadCache
                    , Save =
                        cacheAAIC.Save
                    , Delete =
                        cacheAAIC.Delete
                    , InitNewObject =
                        cacheAAIC.InitNewObject
                    , CheckEnableDelete =
                        cacheAAIC.CheckEnableDelete
                    , Cache = cacheAAIC
                    };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    aic.IsFilterEnable = true;
                    aic.FilterLabel = "_Filter by tenant:";
                    aic.FilterByMethod =
                        cacheAAIC.FilterControllersByTenant;
                }

                return aic;

            case OpenedWindowTypes.AssaAbloyMagCardFields:
                if ( button is null )
                {
                    return null;
                }

                var cacheAAMCF =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.AssaAbloy.
                        MagCardFieldsCache>();

                // Mag card fields get list, save and delete, with no preload.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.AssaAbloy.MagCardFields)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.AssaAbloy.
                        AssaAbloyMagCardField)
                    , GetItemsSource =
                        cacheAAMCF.GetItems
                    , Save =
                        cacheAAMCF.Save
                    , Delete =
                        cacheAAMCF.Delete
                    , Cache = cacheAAMCF
                    };

            case OpenedWindowTypes.AssaAbloySchedules:
                if ( button is null )
                {
                    return null;
                }

                var cacheAASchedules =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.AssaAbloy.
                        SchedulesCache>();

                // Schedules are kept in ass so FilterSchedulesByTenant can be added only under
                // multi-tenancy.
                var ass =
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.AssaAbloy.Schedules)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.AssaAbloy.
                        AssaAbloySchedule)
                    , GetItemsSource =
                        cacheAASchedules.GetItems
                    , PreLoadCache =
                        cacheAASchedules.PreLoadCache
                    , Save =
                        cacheAASchedules.Save
                    , Delete =
                        cacheAASchedules.Delete
                    , CheckEnableDelete =
                        cacheAASchedules.CheckEnableDelete
                    , Cache = cacheAASchedules
                    };

                if ( globalData
                     .License
                     .OptionalFeatures
                     .Any
                     (
                      x =>
                          x.IsEnabled
                          && ( x.Feature == OptionalFeatures.MultiTenancy )
                     )
                )
                {
                    ass.IsFilterEnable = true;
                    ass.FilterLabel = "_Filter by tenant:";
                    ass.FilterByMethod =
                        cacheAASchedules.FilterSchedulesByTenant;
                }

                return ass;

            case OpenedWindowTypes.AssaAbloyReaders:
                if ( button is null )
                {
                    return null;
                }

                var cacheAAReaders =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.AssaAbloy.
                        ReadersCache>();

                // Readers get an always-on controller filter box but no new-object setup.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.AssaAbloy.Readers)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.AssaAbloy.
                        AssaAbloyReader)
                    , GetItemsSource =
                        cacheAAReaders.GetItems
                    , PreLoadCache =
                        cacheAAReaders.PreLoadCache
                    , Save =
                        cacheAAReaders.Save
                    , Delete =
                        cacheAAReaders.Delete
                    , Cache = cacheAAReaders
                    , IsFilterEnable = true
                    , FilterLabel = "_Filter by controller:"
                    };

            case OpenedWindowTypes.AssaAbloyDoors:
                if ( button is null )
                {
                    return null;
                }

                var cacheAADoors =
                    scopedProvider
                    .GetRequiredService<UI.HardwareConfiguration.AssaAbloy.
                        DoorsCache>();

                // Doors add InitNewObject from the cache and the same always-on controller filter
                // box.
                return
                    new TreeFormElement()
                    {
                        Image = button.Glyph
                    , Name = button.Content.ToString()
                    , HelpTopicId = button.GetHelpTopicId()
                    , ToolTip = button.ToolTip as string
                    , UserControl =
                    typeof(UI.HardwareConfiguration.AssaAbloy.Doors)
                    , DataContextType =
                    typeof(ClientCommon.WebServiceModels.AssaAbloy.
                        AssaAbloyDoor)
                    , GetItemsSource =
                        cacheAADoors.GetItems
                    , PreLoadCache =
                        cacheAADoors.PreLoadCache
                    , Save =
                        cacheAADoors.Save
                    , Delete =
                        cacheAADoors.Delete
                    , Cache = cacheAADoors
                    , InitNewObject =
                        cacheAADoors.InitNewObject
                    , IsFilterEnable = true
                    , FilterLabel = "_Filter by controller:"
                    };


            // Unhandled screen types give null.
            default:
                // Any enum value without a case here, including an integer cast to
                // OpenedWindowTypes outside the named values, ends here with null.
                return null;
        }
        #endregion
    }
    #endregion
}
