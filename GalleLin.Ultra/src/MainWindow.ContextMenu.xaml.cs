/*
 * Turns context-menu and ribbon requests into opened documents or server actions on the main
 * window. SendContextOperatorCommand is the hub: it sends an operator command to the server, opens
 * the settings view that matches an object's type, runs a seven-day event report for a device, or
 * finds a car by its data and asks for that record to be opened. OpenContextWindow gives a similar
 * type-to-view routing as a public synchronous call. The Open methods near the end share one
 * order: a rights check, a first ShowLayoutDocument call that ends the method when it returns
 * something, then building and showing new content. Commands are looked up by key in the
 * application resources on every call, and services are resolved from the App's service provider.
 */
#nullable enable
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Cache;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.Common;
using GalleLin.ReportCommon;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI;
using GalleLin.Ultra.UI.Reports;
using GalleLin.Ultra.UI.SystemAdministration;
using GalleLin.Ultra.ViewModels;

namespace GalleLin.Ultra;

public partial class MainWindow : ThemedWindow, IMainWindow
{
    /// <summary>
    /// Walks a fixed list of report commands and returns the first content that is a non-empty list
    /// of tree elements; if none qualifies, it returns whatever the last tried command produced,
    /// which may be null, an empty list or another object.
    /// </summary>
    private object? GetReportContent(LayoutPanel layoutContent = null!)
    {
        // The order of these keys is the order of preference, because the loop below stops at the
        // first command whose content is a non-empty list.
        string[] commands =
        {
            "OpenCardholderReports",
            "OpenConfigurationReports",
            "OpenEventReports",
            "OpenStatusReports",
            "OpenMusterTracReports",
            "MusterTracOpenHotButtonSettings",
            "MusterTracOpenDefaultDeviceGroups",
            "MusterTracOpenTotalTime",
            "OpenVisitorsReports"
        };

        // Keys that are missing from the application resources, or that hold something other than
        // a RoutedCommand, are skipped without notice, so this list can hold fewer than the nine
        // names above.
        var cmds = new List<RoutedCommand>();
        foreach (var cmd in commands)
        {
            if (Application.Current.Resources[cmd] is RoutedCommand routedCommand)
            {
                cmds.Add(routedCommand);
            }
        }

        // Stays null when no key resolved to a command, which is what the caller then receives.
        object? content = null;
        foreach (var cmd in cmds)
        {
            // Every command is asked with the same layout panel, so each result is produced
            // against the same target.
            content = GetContent(OpenedWindowTypes.Reports, cmd, layoutContent);
                    
            // For example, if the cardholder and configuration commands each give an empty list
            // and the event command gives a list of two elements, the loop stops there and the
            // remaining six commands are never asked.
            if (content is List<TreeFormElement> { Count: > 0 })
            {
                break;
            }
        }

        return content;
    }

    /// <summary>
    /// Single handler for context-menu actions on an object: a set Command is sent to the server,
    /// otherwise Action selects between opening the object's record, running a report for it or
    /// finding a car by AdditionalData.
    /// </summary>
    private async void SendContextOperatorCommand(object sender, ExecutedRoutedEventArgs e)
    {
        // Any other parameter type ends the handler without doing anything.
        if (e.Parameter! is not ContextOperatorCommandParameter param)
        {
            return;
        }

        // A non-null Command takes precedence, so Action is not looked at for operator commands.
        if (param.Command != null)
        {
            //Operator command
            var opCmd = new CommandMessage
                        {
                            ObjectID = param.ObjectID,
                            ObjectType = param.ObjectTypeID,
                            HardwareType = GalleLin.Common.Converter.ObjectType2HardwareType(param.ObjectTypeID),
                            CommandID = param.Command.Command
                        };

            // The service is resolved from the App's provider on each use rather than kept in a
            // field.
            var operatorCommands = ((App)Application.Current).serviceProvider.GetRequiredService<IOperatorCommands>();
                
            await operatorCommands.SendOperatorCommand(opCmd);
        }
        else
        {
            // Each case pairs an object type with a resource key and the view type handed over in
            // ObjectToOpen; when the key is missing or holds no command, that case does nothing.
            if (param.Action is ContextOperatorCommandParameter.CustomAction.OpenRecord)
            {
                switch (param.ObjectTypeID)
                {
                    case ObjectType.Site:
                        // Only this case tests for RoutedCommand; its Execute is still called
                        // through ICommand, which for a RoutedCommand has no explicit target and
                        // routes from the element with keyboard focus rather than from this
                        // window.
                        if (Application.Current.Resources["OpenTenantsSettings"] is RoutedCommand cmdTenant)
                        {
                            ((ICommand)cmdTenant).Execute(new ObjectToOpen(
                                              param.ObjectID, 
                                              typeof(GalleLin.Ultra.UI.HardwareConfiguration.TenantsControl)));
                        }
                        break;
                    // The DCD cases below all follow the same pattern, each with its own resource
                    // key and view type from the DCD namespace.
                    case ObjectType.DCDSite:
                        if (Application.Current.Resources["OpenDCDSitesSettings"] is ICommand cmdDCD)
                        {
                            cmdDCD.Execute(new ObjectToOpen(
                                               param.ObjectID,
                                               typeof(GalleLin.Ultra.UI.HardwareConfiguration.DCD.Sites)));
                        }
                        break;
                    case ObjectType.DCDDoor:
                        if (Application.Current.Resources["OpenDCDDoorsSettings"] is ICommand cmdDCDDoor)
                        {
                            cmdDCDDoor.Execute(new ObjectToOpen(
                                               param.ObjectID,
                                               typeof(GalleLin.Ultra.UI.HardwareConfiguration.DCD.Doors)));
                        }
                        break;
                    case ObjectType.DCDElevator:
                        if (Application.Current.Resources["OpenDCDElevatorsSettings"] is ICommand cmdDCDElevator)
                        {
                            cmdDCDElevator.Execute(new ObjectToOpen(
                                               param.ObjectID,
                                               typeof(GalleLin.Ultra.UI.HardwareConfiguration.DCD.Elevators)));
                        }
                        break;
                    case ObjectType.DCDFloor:
                        if (Application.Current.Resources["OpenDCDFloorsSettings"] is ICommand cmdDCDFloor)
                        {
                            cmdDCDFloor.Execute(new ObjectToOpen(
                                               param.ObjectID,
                                               typeof(GalleLin.Ultra.UI.HardwareConfiguration.DCD.Floors)));
                        }
                        break;
                    case ObjectType.DCDRcd:
                        if (Application.Current.Resources["OpenDCDRCDsSettings"] is ICommand cmdDCDRCD)
                        {
                            cmdDCDRCD.Execute(new ObjectToOpen(
                                               param.ObjectID,
                                               typeof(GalleLin.Ultra.UI.HardwareConfiguration.DCD.RCDs)));
                        }
                        break;
                    case ObjectType.DCDComponent:
                        if (Application.Current.Resources["OpenDCDRelaysSettings"] is ICommand cmdDCDComponent)
                        {
                            cmdDCDComponent.Execute(new ObjectToOpen(
                                               param.ObjectID,
                                               typeof(GalleLin.Ultra.UI.HardwareConfiguration.DCD.RcdRelays)));
                        }
                        break;
                    case ObjectType.DCDElevatorCar:
                        if (Application.Current.Resources["OpenDCDElevatorCarsSettings"] is ICommand cmdDCDElevatorCar)
                        {
                            cmdDCDElevatorCar.Execute(new ObjectToOpen(
                                               param.ObjectID,
                                               typeof(GalleLin.Ultra.UI.HardwareConfiguration.DCD.ElevatorCars)));
                        }
                        break;
                    // Operator records open in the system administration Operators view.
                    case ObjectType.Operator:
                        if (Application.Current.Resources["OpenOperators"] is ICommand cmdOpenOperators)
                        {
                            cmdOpenOperators.Execute(new ObjectToOpen(
                                                 param.ObjectID,
                                                 typeof(GalleLin.Ultra.UI.SystemAdministration.Operators)));
                        }
                        break;
                    // The Mercury cases map controllers, readers, inputs, outputs, doors,
                    // elevators and regions to their matching views.
                    case ObjectType.MercuryController:
                        if (Application.Current.Resources["OpenMercuryControllersSettings"] is ICommand cmdDcmController)
                        {
                            cmdDcmController.Execute(new ObjectToOpen(                                             
                                                         param.ObjectID,
                                                         typeof(GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Controllers)));
                        }
                        break;
                    case ObjectType.MercuryReader:
                        if (Application.Current.Resources["OpenMercuryReadersSettings"] is ICommand cmdDcmReader)
                        {
                            cmdDcmReader.Execute(new ObjectToOpen(                                             
                                                     param.ObjectID,
                                                     typeof(GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Readers)));
                        }
                        break;
                    case ObjectType.MercuryInput:
                        if (Application.Current.Resources["OpenMercuryInputsSettings"] is ICommand cmdDcmInput)
                        {
                            cmdDcmInput.Execute(new ObjectToOpen(                                             
                                                    param.ObjectID,
                                                    typeof(GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Inputs)));
                        }
                        break;
                    case ObjectType.MercuryOutput:
                        if (Application.Current.Resources["OpenMercuryOutputsSettings"] is ICommand cmdDcmOutput)
                        {
                            cmdDcmOutput.Execute(new ObjectToOpen(                                             
                                                     param.ObjectID,
                                                     typeof(GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Outputs)));
                        }
                        break;
                    case ObjectType.MercuryDoor:
                        if (Application.Current.Resources["OpenMercuryDoorsSettings"] is ICommand cmdDcmDoor)
                        {
                            cmdDcmDoor.Execute(new ObjectToOpen(                                             
                                                   param.ObjectID,
                                                   typeof(GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Doors)));
                        }
                        break;
                    case ObjectType.MercuryElevator:
                        if (Application.Current.Resources["OpenMercuryElevatorsSettings"] is ICommand cmdDcmElevator)
                        {
                            cmdDcmElevator.Execute(new ObjectToOpen(                                             
                                                       param.ObjectID,
                                                       typeof(GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Elevators)));
                        }
                        break;
                    case ObjectType.MercuryRegion:
                        if (Application.Current.Resources["OpenMercuryRegionsSettings"] is ICommand cmdDcmRegion)
                        {
                            cmdDcmRegion.Execute(new ObjectToOpen(                                             
                                                     param.ObjectID,
                                                     typeof(GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Regions)));
                        }
                        break;
                    // The intercom and CCTV camera cases are handled here but not in
                    // OpenContextWindow.
                    case ObjectType.Intercom2NDevice:
                        if (Application.Current.Resources["OpenIntercom2NSettings"] is ICommand cmdDcmIntercom2n)
                        {
                            cmdDcmIntercom2n.Execute(new ObjectToOpen(                                             
                                                     param.ObjectID,
                                                     typeof(GalleLin.Ultra.UI.ExternalSystems.Intercom2N.Intercom2N)));
                        }
                        break;
                    case ObjectType.ExternalCCTVCamera:
                        if (Application.Current.Resources["OpenCctvCameras"] is ICommand cctvCamera)
                        {
                            cctvCamera.Execute(new ObjectToOpen(
                                                     param.ObjectID,
                                                     typeof(GalleLin.Ultra.UI.ExternalSystems.CCTV.CctvCameras)));
                        }
                        break;
                    // A cardholder ID can stand for a person, a visitor or a car, so the record is
                    // loaded first to find out which view should open it.
                    case ObjectType.Cardholder:
                        var cardholder = await ((App)Application.Current).serviceProvider.GetRequiredService<ICardholders>().Get(param.ObjectID);
                        // An unknown ID ends the whole handler, so nothing is opened and no
                        // message is shown.
                        if (cardholder == null)
                        {
                            return;
                        }

                        // A cardholder type other than the three below falls through without
                        // opening anything.
                        switch (cardholder.CardholderType)
                        {
                            case CardholderType.Cardholder:
                                if (Application.Current.Resources["Cardholders"] is ICommand cardholdersCommand)
                                {
                                    cardholdersCommand.Execute(new ObjectToOpen(
                                                                   param.ObjectID,
                                                                   typeof(GalleLin.Ultra.UI.Cardholders.Cardholders)));
                                }
                                break;
                            case CardholderType.Visitor:
                                if (Application.Current.Resources["Visitors"] is ICommand visitorsCommand)
                                {
                                    visitorsCommand.Execute(new ObjectToOpen(
                                                                   param.ObjectID,
                                                                   typeof(GalleLin.Ultra.UI.Cardholders.Visitors)));
                                }
                                break;
                            case CardholderType.Car:
                                if (Application.Current.Resources["OpenCars"] is ICommand carsCommand)
                                {
                                    carsCommand.Execute(new ObjectToOpen(
                                                                   param.ObjectID,
                                                                   typeof(GalleLin.Ultra.UI.Cardholders.Cars)));
                                }
                                break;
                        }                        
                        break;
                }
            }
            // This is a separate check from the OpenRecord one above; since Action holds one
            // value, at most one of the OpenRecord, OpenReport and FindCar branches runs.
            if (param.Action == ContextOperatorCommandParameter.CustomAction.OpenReport)
            {
                // The report covers the last seven days up to now and is filtered to this one
                // device by its ID and type. DateTime.Now is read twice, so both ends use local
                // time.
                var dataSourceParameters = new Dictionary<string, object>
                                                {
                                                    { "DateRangeFrom", DateTime.Now.AddDays(-7) },
                                                    { "DateRangeTo", DateTime.Now },
                                                    { "DeviceId", param.ObjectID },
                                                    { "DeviceType", param.ObjectTypeID}
                                                };

                // Failures of the report run are caught here so the handler does not end with an
                // unhandled exception.
                try
                {
                    var historicalReport = new ReportType { 
                                                           ReportCategory = (int)ReportCategories.EventReports,
                                                           Name = "Historical Report",  
                                                           ID = (int)ReportTypes.EventReport };
                    // The report is described by its category and type IDs only, with the name
                    // used for display.
                    await this.RunReport(historicalReport, dataSourceParameters);
                }
                catch (NoDataAvailableException)
                {
                    // An empty result is treated as a normal outcome and shown as a warning
                    // centred on this window, not as an error.
                    ThemedMessageBox.Show("Report execution",
                                          "No data available for report \"Historical Report\"",
                                          MessageBoxButton.OK,
                                          MessageBoxResult.OK,
                                          new ThemedMessageBoxParameters(MessageBoxImage.Warning, false)
                                          {
                                              Owner = this,
                                              ShowActivated = true,
                                              AllowTextSelection = true,
                                              WindowStartupLocation = WindowStartupLocation.CenterOwner
                                          });
                }
                catch (Exception ex)
                {
                    // Any other failure is shown in a modal error window that blocks until the
                    // user closes it.
                    var exceptionDialog = new ErrorModalWindow(ex);
                    exceptionDialog.ShowDialog();
                }
            }
            else if (param.Action == ContextOperatorCommandParameter.CustomAction.FindCar)
            {
                // The licence plate in AdditionalData is matched against the EmployeeID field of
                // the search template.
                var possibleResult =
                    await ((App)Application.Current).serviceProvider
                                                    .GetRequiredService<ICardholderTemplates>()
                                                    .Search(new CardholderTemplate { EmployeeID = param.AdditionalData }); 
                // Only the first match is used when several records come back. When one is found,
                // a new OpenRecord request with its ID and the Cardholder type is routed through
                // the resource-held SendContextOperatorCommand with this window as target; if this
                // handler takes it, the Cardholder case loads the record again and picks the view
                // from its type.
                var cardholder = possibleResult.FirstOrDefault();
                if (cardholder == null)
                {
                    // The message shows the plate text that was searched, so the user can see what
                    // failed to match.
                    ThemedMessageBox.Show("Open car",
                                          string.Format("Car with licence plate \"{0}\" not found", param.AdditionalData),
                                          MessageBoxButton.OK,
                                          MessageBoxResult.OK,
                                          new ThemedMessageBoxParameters(MessageBoxImage.Warning, false)
                                          {
                                              Owner = this,
                                              ShowActivated = true,
                                              AllowTextSelection = true,
                                              WindowStartupLocation = WindowStartupLocation.CenterOwner
                                          });
                    return;
                }

                (Application.Current.Resources["SendContextOperatorCommand"] as RoutedCommand)?.Execute(new ContextOperatorCommandParameter
                {
                                                                                                            ObjectID = cardholder.ID,
                                                                                                            ObjectTypeID = ObjectType.Cardholder,
                                                                                                            Action = ContextOperatorCommandParameter.CustomAction.OpenRecord
                                                                                                        },
                                                                                                this);
            }
        }     
    }

    /// <summary>
    /// Public entry point that opens the settings view for an object type and ID. Unlike the
    /// OpenRecord branch, each command is used only when it is a RoutedCommand and is executed with
    /// this window as target.
    /// </summary>
    public void OpenContextWindow(ObjectType objectType, int ID)
    {
        // Types without a case here, such as operators, cardholders, intercoms and cameras, are
        // ignored with no message.
        switch (objectType)
        {
            case ObjectType.Site:
                (Application.Current.Resources["OpenTenantsSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.TenantsControl)),
                        this);
                break;
            case ObjectType.DCDSite:
                (Application.Current.Resources["OpenDCDSitesSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.DCD.Sites)),
                        this);
                break;
            case ObjectType.DCDDoor:
                (Application.Current.Resources["OpenDCDDoorsSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.DCD.Doors)),
                        this);
                break;
            case ObjectType.DCDElevator:
                (Application.Current.Resources["OpenDCDElevatorsSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.DCD.Elevators)),
                        this);
                break;
            case ObjectType.DCDFloor:
                (Application.Current.Resources["OpenDCDFloorsSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.DCD.Floors)),
                        this);
                break;
            case ObjectType.DCDRcd:
                (Application.Current.Resources["OpenDCDRCDsSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.DCD.RCDs)),
                        this);
                break;
            case ObjectType.DCDComponent:
                (Application.Current.Resources["OpenDCDRelaysSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.DCD.RcdRelays)),
                        this);
                break;
            case ObjectType.DCDElevatorCar:
                (Application.Current.Resources["OpenDCDElevatorCarsSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.DCD.ElevatorCars)),
                        this);
                break;
            // The Abacus controller, reader, door, magnetic card field and schedule types are
            // routed here and open views from the AssaAbloy namespace; the context-menu handler
            // has no such cases.
            case ObjectType.AbacusController:
                (Application.Current.Resources["OpenAssaAbloyControllerSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy.Controllers)),
                        this);
                break;
            case ObjectType.AbacusReader:
                (Application.Current.Resources["OpenAssaAbloyReaders"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy.Readers)),
                        this);
                break;
            case ObjectType.AbacusDoor:
                (Application.Current.Resources["OpenAssaAbloyDoorsSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy.Doors)),
                        this);
                break;
            case ObjectType.AbacusMagCardFields:
                (Application.Current.Resources["OpenAssaAbloyMagCardFieldsSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy.MagCardFields)),
                        this);
                break;
            case ObjectType.AbacusSchedules:
                (Application.Current.Resources["OpenAssaAbloySchedules"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy.Schedules)),
                        this);
                break;
            case ObjectType.MercuryController:
                (Application.Current.Resources["OpenMercuryControllersSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Controllers)),
                        this);
                break;
            case ObjectType.MercuryDoor:
                (Application.Current.Resources["OpenMercuryDoorsSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Doors)),
                        this);
                break;
            case ObjectType.MercuryElevator:
                (Application.Current.Resources["OpenMercuryElevatorsSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Elevators)),
                        this);
                break;
            case ObjectType.MercuryInput:
                (Application.Current.Resources["OpenMercuryInputsSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Inputs)),
                        this);
                break;
            case ObjectType.MercuryOutput:
                (Application.Current.Resources["OpenMercuryOutputsSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Outputs)),
                        this);
                break;
            case ObjectType.MercuryReader:
                (Application.Current.Resources["OpenMercuryReadersSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Readers)),
                        this);
                break;
            case ObjectType.MercuryRegion:
                (Application.Current.Resources["OpenMercuryRegionsSettings"] as RoutedCommand)?.Execute(
                        new ObjectToOpen(ID, typeof(GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Regions)),
                        this);
                break;
        }
    }

    /// <summary>
    /// Opens the dashboard document, or leaves things as they are when rights are missing, a
    /// dashboard result already comes back, or no matching ribbon button is found.
    /// </summary>
    private async void OpenDashboard(object sender, ExecutedRoutedEventArgs e)
    {
        // Without access rights the method returns before any document work starts.
        if (IsNoRightsForAccess(UIInterface.Dashboard))
            return;

        // A non-null result ends the method, so a new dashboard is built only when this first call
        // returns null.
        if (await this.ShowLayoutDocument(OpenedWindowTypes.Dashboard) != null)
        {
            return;
        }

        // The ribbon button is needed for its glyph, which becomes the document's icon; without
        // the button no dashboard is opened.
        var barItem = FindRibbonButton(e.Command);

        if (barItem == null)
        {
            return;
        }

        // The dashboard view comes from the service provider, so how many instances exist is
        // decided by its registration.
        var window = ((App)Application.Current).serviceProvider.GetRequiredService<UI.SystemAdministration.Dashboard.Dashboard>();           
        await this.ShowLayoutDocument(window, OpenedWindowTypes.Dashboard, barItem.Glyph);
    }

    /// <summary>
    /// Opens the database backup document for the given command, optionally passing an object to
    /// open, after the same rights and first-call checks used by the other Open methods.
    /// </summary>
    private async Task OpenDatabaseBackup(ICommand command, ObjectToOpen? openTo)
    {
        if (IsNoRightsForAccess(UIInterface.BackupRestoreOperations))
            return;

        // The openTo value goes to both ShowLayoutDocument calls, so the same target is used
        // whether the first call returns something or the new document is shown.
        if (await this.ShowLayoutDocument(OpenedWindowTypes.DatabaseBackup, openTo) != null)
        {
            return;
        }

        // A null result from GetContent ends the method without showing anything.
        var content = GetContent(OpenedWindowTypes.DatabaseBackup, command);

        if (content == null)
        {
            return;
        }

        // The content is cast directly, so a non-null result of another type throws
        // InvalidCastException here.
        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DatabaseBackup, openTo);
    }

    /// <summary>
    /// Works like OpenDatabaseBackup for the restore document and checks the same
    /// BackupRestoreOperations right, so an operator who can back up can also restore.
    /// </summary>
    private async Task OpenDatabaseRestore(ICommand command, ObjectToOpen? openTo)
    {
        if (IsNoRightsForAccess(UIInterface.BackupRestoreOperations))
            return;

        if (await this.ShowLayoutDocument(OpenedWindowTypes.DatabaseRestore, openTo) != null)
        {
            return;
        }

        var content = GetContent(OpenedWindowTypes.DatabaseRestore, command);

        if (content == null)
        {
            return;
        }

        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DatabaseRestore, openTo);
    }

    /// <summary>
    /// Works like the backup and restore methods for the database tools document, gated by its own
    /// DbTools right.
    /// </summary>
    private async Task OpenDbTools(ICommand command, ObjectToOpen? openTo)
    {
        if (IsNoRightsForAccess(UIInterface.DbTools))
            return;

        if (await this.ShowLayoutDocument(OpenedWindowTypes.DbTools, openTo) != null)
        {
            return;
        }

        var content = GetContent(OpenedWindowTypes.DbTools, command);

        if (content == null)
        {
            return;
        }

        await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DbTools, openTo);
    }
}
