/*
 * Wires the main window's events and its command bindings once the layout is loaded. ConnectLayout
 * subscribes to the window's Closed and Loaded events and calls ConnectCommandBindings. It then
 * hooks the dock manager and sound element events only where those elements exist.
 * ConnectCommandBindings builds an ordered list of executed/can-execute handler pairs and attaches
 * them by position to the window's existing CommandBindings. Because of that, the order and repeat
 * counts in the list must line up with the order of the bindings themselves.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Services;
using GalleLin.Ultra.ViewModels;

namespace GalleLin.Ultra
{
    public partial class MainWindow : ThemedWindow, IMainWindow
    {
        // The named elements (RibbonWindow, RibbonMenu, bAbout, DockLayoutManager, PlaySoundElement,
        // OperatorName, CurrentThreatLevel, SpeechToTextBarItem, RecognizedText) are the fields
        // MainWindow.xaml generates.

        private void ConnectLayout()
        {
            RibbonWindow = this;
            Closed += RibbonWindow_Closed;
            Loaded += MainWindow_Loaded;

            // Runs before the dock and media hookups and relies on CommandBindings already holding
            // its entries, because handlers are paired to bindings purely by position.
            ConnectCommandBindings();

            // Either element can be null, and its event subscriptions are then skipped rather than
            // throwing.
            if (DockLayoutManager != null)
            {
                DockLayoutManager.DockItemClosing += DockLayoutManager_DockItemClosing;
                DockLayoutManager.DockItemClosed += DockLayoutManager_DockItemClosed;
            }

            if (PlaySoundElement != null)
            {
                PlaySoundElement.MediaFailed += PlaySoundElement_MediaFailed;
                PlaySoundElement.MediaEnded += PlaySoundElement_MediaEnded;
            }
        }

        private void ConnectCommandBindings()
        {
            // Each tuple stands for one binding slot, so a tuple's index in this list is the index
            // of the CommandBinding it will be attached to.
            var handlers = new List<(ExecutedRoutedEventHandler Executed, CanExecuteRoutedEventHandler CanExecute)>();

            // A count above one fills that many consecutive slots with the same handler pair. A
            // count of zero adds nothing, which shifts every later handler one binding earlier.
            void Add(ExecutedRoutedEventHandler executed, int count = 1, CanExecuteRoutedEventHandler canExecute = null)
            {
                // When no can-execute handler is passed, Always_CanExecute is used as the fallback
                // for every slot this call adds.
                for (int i = 0; i < count; i++)
                    handlers.Add((executed, canExecute ?? new CanExecuteRoutedEventHandler(Always_CanExecute)));
            }

            // Worked example: the six single entries fill slots 0 to 5. OpenDCDHardwareWindow with
            // count 9 then takes slots 6 to 14, OpenMLOHardwareWindow takes 15 to 17, and
            // OpenCardholdersWindow lands at 18.
            Add(ApplicationSettingsExecuted);
            Add(ExecutedCloseCommand);
            Add(AIAssistant_Executed);
            Add(Logout_Executed);
            Add(ChangeThreatLevelExecued);
            Add(TenantsSettings_Executed);
            Add(OpenDCDHardwareWindow, 9);
            Add(OpenMLOHardwareWindow, 3);
            Add(OpenCardholdersWindow);
            Add(OpenCardholdersSearch, 4);
            Add(OpenVisitorsWindow);
            Add(OpenBlockedVisitorsWindow);
            Add(OpenCarsWindow);
            Add(OpenFENRIVEXDoorsWindow);
            Add(ImageVerificationDisabledCommand);
            Add(ImageVerificationSettingsCommand);
            // Only these few entries pass their own can-execute handler (EventMonitorAvailable or
            // EventMonitorAvailableAlarmSelected). This lets their commands be gated instead of
            // falling back to Always_CanExecute.
            Add(EventFilter, 1, EventMonitorAvailable);
            Add(OpenDashboard);
            Add(OpenCardFormatsWindow);
            Add(OpenTimePeriodSettingsWindow, 2);
            Add(OpenOperatorsGroup, 3);
            Add(OpenAlarmsGroup, 5);
            Add(OpenAlarmEventDefinition);
            Add(OpenAlarmExternalCommand);
            Add(OpenThreatLevelGroup, 4);
            Add(OpenAccessLevelsSettingsWindow);
            Add(OpenGroupsSettingsWindow);
            Add(SwitchToEventsViewer);
            Add(SwitchToAlarmsViewer);
            Add(LoadEvents_Enabled);
            Add(SplitScreenExecute, 1, EventMonitorAvailable);
            Add(ClearEvents, 1, EventMonitorAvailable);
            Add(NewEventMessage);
            Add(DisableAlarmSound);
            Add(AcknowledgeAlarm, 1, EventMonitorAvailableAlarmSelected);
            Add(ClearResolvedAlarms, 1, EventMonitorAvailable);
            Add(ClearSelectedAlarm, 1, EventMonitorAvailableAlarmSelected);
            Add(OperatorControl);
            Add(HotCommands, 2);
            Add(CardholderSettingsCommand, 4);
            Add(CustomerSettingsCommand, 9);
            Add(OperatorCommandScheduleCommand, 2);
            Add(SoftwareDiagnosticsCommand, 3);
            Add(DatabaseOperationCommand, 3);
            Add(ProcessCardholdersData, 4);
            Add(OpenHistoricalLogCommand);
            Add(OpenDeviceMapCommand, 3);
            Add(SendContextOperatorCommand);
            Add(OpenFavoriteDevicesSettingsWindow);
            Add(OpenFavoriteDevicesWindow);
            Add(LogAllWindowandProperties);
            Add(OpenCardholderReports);
            Add(OpenConfigurationReports);
            Add(OpenEventReports);
            Add(OpenStatusReports);
            Add(OpenMusterTracReports);
            Add(ScheduleReportsCommand);
            Add(OpenScheduleReportsHistory);
            Add(OpenVisitorsReports);
            Add(OpenMercuryHardwareWindow, 8);
            Add(OpenLanlatoHardwareWindow, 3);
            Add(OpenDataCharts);
            Add(OpenAssaAbloyHardwareWindow, 5);
            Add(OpenCctvSettingsWindow, 2);
            Add(OpenCctvLiveViewWindow);
            Add(OpenMgiClips, 3);
            Add(OpenIntercom2NSettings);
            Add(OpenIntercom2NCardholderFloors);
            Add(OpenIntercom2NCardholderFields);
            Add(OpenTableauSettings);
            Add(OpenTableauReports);
            Add(CloseActiveLayout);
            Add(SpeechControllSettingsChanged);
            Add(SpeechRecognized_Executed);

            // The loop stops at the shorter of the two lists. Surplus handlers are dropped, and
            // surplus bindings stay unwired, without any error.
            for (int i = 0; i < handlers.Count && i < CommandBindings.Count; i++)
            {
                // Handlers are added with +=, so running this method a second time would attach
                // every handler to its binding twice.
                CommandBindings[i].Executed += handlers[i].Executed;
                CommandBindings[i].CanExecute += handlers[i].CanExecute;
            }
        }
    }
}
