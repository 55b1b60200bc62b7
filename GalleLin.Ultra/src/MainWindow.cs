/*
 * Turns routed commands from the main window into docked panels and event-monitor actions. Each
 * dispatcher handler compares the executed command with command objects held in application
 * resources and calls a private opener. The opener checks the user's access, brings forward an
 * already open panel of its window type, or else asks GetContent for new content and docks it. The
 * event and alarm handlers find the event monitor panel by the name of its window type and pass
 * the work to that control or to EventReaderHelper. The live view handler opens up to four
 * numbered live view panels in one pass.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Metadata;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.EventMonitor;
using GalleLin.Ultra.UI.ExternalSystems;

namespace GalleLin.Ultra {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : ThemedWindow, IMainWindow {

        #region "DataBase Operations"

        /// <summary>
        /// Commands are matched by reference against the resource entries, in order, and a command
        /// that matches none of them does nothing. The parameter becomes null when it is missing or
        /// is not an ObjectToOpen, and the openers pass that null on unchanged.
        /// </summary>
        private async void DatabaseOperationCommand(object sender, ExecutedRoutedEventArgs e) {
            if(e.Command == Application.Current.Resources["OpenDatabaseBackup"]) {
                await OpenDatabaseBackup(e.Command, e.Parameter as ObjectToOpen);
            } else if(e.Command == Application.Current.Resources["OpenDatabaseRestore"]) {
                await OpenDatabaseRestore(e.Command, e.Parameter as ObjectToOpen);
            } else if(e.Command == Application.Current.Resources["OpenDbTools"]) {
                await OpenDbTools(e.Command, e.Parameter as ObjectToOpen);
            }
        }

        #endregion

        #region "Cardholders Data Processing"

        /// <summary>
        /// The access check comes first, so a user without rights for this interface key neither
        /// reaches an open export panel nor gets a new one.
        /// </summary>
        private async Task OpenExportCardholdersData(ICommand command, ObjectToOpen openTo) {
            if(IsNoRightsForAccess(UIInterface._100_48)) { return; }
            // A non-null panel from this lookup means the export window already exists, and the
            // opener stops here so that a second copy is not docked.
            if(await WindowExtention.ShowLayoutDocument(this, OpenedWindowTypes.CardholdersExport, openTo) is not null) { return; }
            // When GetContent returns null, nothing is docked and no error is raised.
            var content = GetContent(OpenedWindowTypes.CardholdersExport, command);
            if(content is null) { return; }
            // The cast needs GetContent to have returned a TreeFormElement; any other non-null
            // object throws InvalidCastException here.
            await WindowExtention.ShowLayoutDocument(this, (TreeFormElement)content, OpenedWindowTypes.CardholdersExport, openTo);
        }

        /// <summary>
        /// Follows the same order as the export opener: rights check, reuse of an open import
        /// panel, then new content from GetContent.
        /// </summary>
        private async Task OpenImportCardholdersData(ICommand command, ObjectToOpen openTo) {
            if(IsNoRightsForAccess(UIInterface._100_69)) { return; }
            if(await WindowExtention.ShowLayoutDocument(this, OpenedWindowTypes.CardholdersImport, openTo) is not null) { return; }
            var content = GetContent(OpenedWindowTypes.CardholdersImport, command);
            if(content is null) { return; }
            await WindowExtention.ShowLayoutDocument(this, (TreeFormElement)content, OpenedWindowTypes.CardholdersImport, openTo);
        }

        /// <summary>
        /// Deletion takes the same three steps under its own interface key, so a denied user does
        /// not see a delete panel even if one is already docked.
        /// </summary>
        private async Task OpenDeleteCardholdersData(ICommand command, ObjectToOpen openTo) {
            if(IsNoRightsForAccess(UIInterface._100_125)) { return; }
            if(await WindowExtention.ShowLayoutDocument(this, OpenedWindowTypes.CardholdersDelete, openTo) is not null) { return; }
            var content = GetContent(OpenedWindowTypes.CardholdersDelete, command);
            if(content is null) { return; }
            await WindowExtention.ShowLayoutDocument(this, (TreeFormElement)content, OpenedWindowTypes.CardholdersDelete, openTo);
        }

        /// <summary>
        /// The window type value AutoImporConfig is used for the lookup, the content request and
        /// the docking, so all three must keep naming the same member.
        /// </summary>
        private async Task OpenCardholderAutoImportConfigure(ICommand command, ObjectToOpen openTo) {
            if(IsNoRightsForAccess(UIInterface._100_100)) { return; }
            if(await WindowExtention.ShowLayoutDocument(this, OpenedWindowTypes.AutoImporConfig, openTo) is not null) { return; }
            var content = GetContent(OpenedWindowTypes.AutoImporConfig, command);
            if(content is null) { return; }
            await WindowExtention.ShowLayoutDocument(this, (TreeFormElement)content, OpenedWindowTypes.AutoImporConfig, openTo);
        }

        /// <summary>
        /// Four cardholder commands share this handler; any other command that reaches it is
        /// ignored.
        /// </summary>
        private async void ProcessCardholdersData(object sender, ExecutedRoutedEventArgs e) {
            if(e.Command == Application.Current.Resources["ExportCardholdersData"]) {
                await OpenExportCardholdersData(e.Command, e.Parameter as ObjectToOpen);
            } else if(e.Command == Application.Current.Resources["ImportCardholdersData"]) {
                await OpenImportCardholdersData(e.Command, e.Parameter as ObjectToOpen);
            } else if(e.Command == Application.Current.Resources["DeleteCardholdersData"]) {
                await OpenDeleteCardholdersData(e.Command, e.Parameter as ObjectToOpen);
            } else if(e.Command == Application.Current.Resources["CardholderAutoImportConfigure"]) {
                await OpenCardholderAutoImportConfigure(e.Command, e.Parameter as ObjectToOpen);
            }
        }
        #endregion

        #region "Software Diagnostics"

        /// <summary>
        /// Each diagnostics opener checks its own interface key before it looks up or builds the
        /// panel, in the same order as the cardholder openers.
        /// </summary>
        private async Task OpenRestartCommunicators(ICommand command, ObjectToOpen openTo) {
            if(IsNoRightsForAccess(UIInterface._100_41)) { return; }
            if(await WindowExtention.ShowLayoutDocument(this, OpenedWindowTypes.RestartCommunicators, openTo) is not null) { return; }
            var content = GetContent(OpenedWindowTypes.RestartCommunicators, command);
            if(content is null) { return; }
            await WindowExtention.ShowLayoutDocument(this, (TreeFormElement)content, OpenedWindowTypes.RestartCommunicators, openTo);
        }

        /// <summary>
        /// Restarting services is guarded by a different interface key from restarting
        /// communicators, so a user may be allowed one and not the other.
        /// </summary>
        private async Task OpenRestartServices(ICommand command, ObjectToOpen openTo) {
            if(IsNoRightsForAccess(UIInterface._100_42)) { return; }
            if(await WindowExtention.ShowLayoutDocument(this, OpenedWindowTypes.RestartServices, openTo) is not null) { return; }
            var content = GetContent(OpenedWindowTypes.RestartServices, command);
            if(content is null) { return; }
            await WindowExtention.ShowLayoutDocument(this, (TreeFormElement)content, OpenedWindowTypes.RestartServices, openTo);
        }

        /// <summary>
        /// A component versions panel that is already open is reused rather than built again.
        /// </summary>
        private async Task OpenComponentVersions(ICommand command, ObjectToOpen openTo) {
            if(IsNoRightsForAccess(UIInterface._100_51)) { return; }
            if(await WindowExtention.ShowLayoutDocument(this, OpenedWindowTypes.ComponentVersions, openTo) is not null) { return; }
            var content = GetContent(OpenedWindowTypes.ComponentVersions, command);
            if(content is null) { return; }
            await WindowExtention.ShowLayoutDocument(this, (TreeFormElement)content, OpenedWindowTypes.ComponentVersions, openTo);
        }

        /// <summary>
        /// Routes the three diagnostics commands; unmatched commands fall through without effect.
        /// </summary>
        private async void SoftwareDiagnosticsCommand(object sender, ExecutedRoutedEventArgs e) {
            if(e.Command == Application.Current.Resources["OpenRestartCommunicators"]) {
                await OpenRestartCommunicators(e.Command, e.Parameter as ObjectToOpen);
            } else if(e.Command == Application.Current.Resources["OpenRestartServices"]) {
                await OpenRestartServices(e.Command, e.Parameter as ObjectToOpen);
            } else if(e.Command == Application.Current.Resources["OpenComponentVersions"]) {
                await OpenComponentVersions(e.Command, e.Parameter as ObjectToOpen);
            }
        }
        #endregion

        #region "Events Viewer"

        /// <summary>
        /// Can-execute is true only while a LayoutPanel named after the EventMonitor window type is
        /// docked; closing that panel disables the commands bound to this check.
        /// </summary>
        private void EventMonitorAvailable(object sender, CanExecuteRoutedEventArgs e) {
            LayoutPanel? layoutControl = DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Name == OpenedWindowTypes.EventMonitor.ToString());
            e.CanExecute = layoutControl is not null;
        }
        /// <summary>
        /// Three conditions must all hold: the panel exists, its content is the EventMonitor
        /// control, and the selected row of the alarms grid is an AlarmMessage. If any of them
        /// fails, the code falls through to false, so an empty selection disables the command.
        /// </summary>
        private void EventMonitorAvailableAlarmSelected(object sender, CanExecuteRoutedEventArgs e) {
            LayoutPanel? layoutControl = DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Name == OpenedWindowTypes.EventMonitor.ToString());
            if(layoutControl is not null) {
                if(((ContentItem)layoutControl).Content is UI.EventMonitor.EventMonitor eventMonitor) {
                    e.CanExecute = eventMonitor.AlarmsGrid.SelectedItem is GalleLin.ClientCommon.WebServiceModels.EventMonitor.AlarmMessage _;
                    return;
                }
            }
            e.CanExecute = false;
        }

        /// <summary>
        /// The fallback resolves the EventMonitor control through the application's service
        /// provider, which throws if it is not registered. It passes AlarmViewButton's glyph, or
        /// null when that button is absent.
        /// </summary>
        private async Task<LayoutPanel> ShowEventMonitor() {
            // Unlike the other openers, which treat null as "not open yet", this one always
            // returns a panel: a closed event monitor is opened again, as at start-up.
            var layoutControl = await WindowExtention.ShowLayoutDocument(this, OpenedWindowTypes.EventMonitor)
                ?? await this.ShowLayoutDocument(((App)Application.Current).serviceProvider.GetRequiredService<UI.EventMonitor.EventMonitor>(), OpenedWindowTypes.EventMonitor, AlarmViewButton?.Glyph);
            // The null-forgiving operator relies on the fallback call returning a panel; callers
            // cast the result straight to ContentItem.
            return layoutControl!;
        }
        /// <summary>
        /// Switching works even when the monitor was closed, since ShowEventMonitor docks it again
        /// before the view changes.
        /// </summary>
        private async void SwitchToEventsViewer(object sender, ExecutedRoutedEventArgs e) {
            var layoutControl = await ShowEventMonitor();
            if(((ContentItem)layoutControl).Content is UI.EventMonitor.EventMonitor eventMonitor) {
                eventMonitor.SwitchToEventsViewer();
            }
        }
        /// <summary>
        /// Takes the same reopen-then-switch path as the events viewer, ending in the alarms view
        /// instead.
        /// </summary>
        private async void SwitchToAlarmsViewer(object sender, ExecutedRoutedEventArgs e) {
            var layoutControl = await ShowEventMonitor();
            if(((ContentItem)layoutControl).Content is UI.EventMonitor.EventMonitor eventMonitor) {
                eventMonitor.SwitchToAlarmsViewer();
            }
        }

        /// <summary>
        /// Goes straight to EventReaderHelper without looking for the event monitor panel, so it
        /// runs whether or not the monitor is docked.
        /// </summary>
        private void LoadEvents_Enabled(object sender, ExecutedRoutedEventArgs e) {
            EventReaderHelper.LoadEvents_Enabled();
        }

        /// <summary>
        /// Nothing happens when the split-view ribbon button or the event monitor panel is missing;
        /// otherwise the panel is activated first and then the control receives both toggle states.
        /// </summary>
        private void SplitScreenExecute(object sender, ExecutedRoutedEventArgs e) {
            if(AlarmsSplitViewButton == null) { return; }
            var eventMonitorPanel = DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Name == OpenedWindowTypes.EventMonitor.ToString());
            if(eventMonitorPanel == null) { return; }
            eventMonitorPanel.IsActive = true;
            if(((ContentItem)eventMonitorPanel).Content is UI.EventMonitor.EventMonitor eventMonitor) {
                // A null IsChecked counts as false for both buttons, and a missing events button
                // also gives false. For example, split checked and events unchecked passes (true,
                // false).
                eventMonitor.SplitScreenExecute(AlarmsSplitViewButton.IsChecked.GetValueOrDefault(), EventViewButton?.IsChecked.GetValueOrDefault() ?? false);
            }
        }
        /// <summary>
        /// Unlike the viewer switches, this does not reopen a closed monitor; it returns when the
        /// panel is absent.
        /// </summary>
        private async void EventFilter(object sender, ExecutedRoutedEventArgs e) {
            var eventMonitorPanel = DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Name == OpenedWindowTypes.EventMonitor.ToString());
            if(eventMonitorPanel == null) { return; }
            eventMonitorPanel.IsActive = true;
            if(((ContentItem)eventMonitorPanel).Content is UI.EventMonitor.EventMonitor eventMonitor) {
                // The help topic is looked up by the executing command, and a null entry becomes
                // an empty string before it reaches ShowEventFilter.
                string helper = HelpTopicIdHelper[e.Command];
                await eventMonitor.ShowEventFilter(helper ?? string.Empty);
            }
        }

        private void ClearEvents(object sender, ExecutedRoutedEventArgs e) {
            EventReaderHelper.ClearEvents();
        }
        /// <summary>
        /// Like the other event helpers here, it does not depend on the monitor panel being open.
        /// </summary>
        private async void NewEventMessage(object sender, ExecutedRoutedEventArgs e) {
            await EventReaderHelper.NewEventMessage();
        }
        /// <summary>
        /// Acknowledging leaves the panel's active state as it is, unlike the split-screen and
        /// filter handlers, which activate the panel.
        /// </summary>
        private async void AcknowledgeAlarm(object sender, ExecutedRoutedEventArgs e) {
            var eventMonitorPanel = DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Name == OpenedWindowTypes.EventMonitor.ToString());
            if(eventMonitorPanel == null) { return; }
            if(((ContentItem)eventMonitorPanel).Content is UI.EventMonitor.EventMonitor eventMonitor) {
                // The selected row is passed as null when nothing is selected or the row is not an
                // AlarmMessage; the visibility and flag arguments are the same for every call from
                // here.
                await EventReaderHelper.ShowAlarmInfo(Visibility.Visible, eventMonitor.AlarmsGrid.SelectedItem as GalleLin.ClientCommon.WebServiceModels.EventMonitor.AlarmMessage, false);
            }
        }
        /// <summary>
        /// Unlike most handlers in this file it is public, and it calls EventReaderHelper without
        /// needing the monitor panel.
        /// </summary>
        public async void ClearResolvedAlarms(object sender, ExecutedRoutedEventArgs e) {
            await EventReaderHelper.ClearResolvedAlarms();
        }

        private async void ClearSelectedAlarm(object sender, ExecutedRoutedEventArgs e) {
            var eventMonitorPanel = DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Name == OpenedWindowTypes.EventMonitor.ToString());
            if(eventMonitorPanel == null) { return; }
            if(((ContentItem)eventMonitorPanel).Content is UI.EventMonitor.EventMonitor eventMonitor) {
                // The can-execute check for a selected alarm is what normally keeps this handler
                // from running without one; without one, -1 names no alarm.
                await EventReaderHelper.ClearAlarm((eventMonitor.AlarmsGrid.SelectedItem as GalleLin.ClientCommon.WebServiceModels.EventMonitor.AlarmMessage)?.AlarmID ?? -1);
            }
        }
        /// <summary>
        /// Passes its own sender and arguments straight through, so EventReaderHelper receives the
        /// original routed command event.
        /// </summary>
        private void DisableAlarmSound(object sender, ExecutedRoutedEventArgs e) {
            EventReaderHelper.DisableAlarmSound(sender, e);
        }
        /// <summary>
        /// The DataContext of the clicked button must be an alarm row; clicks from buttons bound to
        /// anything else are ignored.
        /// </summary>
        private async void AlarmVideoButton_Click(object sender, RoutedEventArgs e) {
            if ((sender as Button)?.DataContext is GalleLin.ClientCommon.WebServiceModels.EventMonitor.AlarmMessage message) {
                // EventDate is converted with UtcDateTime before it is passed, so the video call
                // receives a UTC time whatever offset the alarm carried.
                await EventReaderHelper.ShowHistoricalVideo(message.AlarmID, message.CameraID, message.EventDate.UtcDateTime,
                    message.MellaTorClipID);
            }
        }

        #endregion

        #region "CCTV Settings"

        /// <summary>
        /// The CCTV settings opener takes the rights, reuse and create sequence under its own
        /// interface key.
        /// </summary>
        private async Task OpenCctvSettings(ICommand command, ObjectToOpen openTo) {
            if(IsNoRightsForAccess(UIInterface._100_78)) { return; }
            if(await WindowExtention.ShowLayoutDocument(this, OpenedWindowTypes.CctvSettings, openTo) is not null) { return; }
            var content = GetContent(OpenedWindowTypes.CctvSettings, command);
            if(content is null) { return; }
            await WindowExtention.ShowLayoutDocument(this, (TreeFormElement)content, OpenedWindowTypes.CctvSettings, openTo);
        }

        /// <summary>
        /// Cameras use a separate interface key from CCTV settings, so the two panels can be
        /// granted independently.
        /// </summary>
        private async Task OpenCctvCameras(ICommand command, ObjectToOpen openTo) {
            if(IsNoRightsForAccess(UIInterface._100_79)) { return; }
            if(await WindowExtention.ShowLayoutDocument(this, OpenedWindowTypes.CctvCameras, openTo) is not null) { return; }
            var content = GetContent(OpenedWindowTypes.CctvCameras, command);
            if(content is null) { return; }
            await WindowExtention.ShowLayoutDocument(this, (TreeFormElement)content, OpenedWindowTypes.CctvCameras, openTo);
        }

        /// <summary>
        /// Public dispatcher for the two CCTV settings commands; other commands pass through
        /// untouched.
        /// </summary>
        public async void OpenCctvSettingsWindow(object sender, ExecutedRoutedEventArgs e) {
            if(e.Command == Application.Current.Resources["OpenCctvSettings"]) {
                await OpenCctvSettings(e.Command, e.Parameter as ObjectToOpen);
            } else if(e.Command == Application.Current.Resources["OpenCctvCameras"]) {
                await OpenCctvCameras(e.Command, e.Parameter as ObjectToOpen);
            }
        }

        #endregion

        #region "CCTV LiveView"

        /// <summary>
        /// AppSettings is resolved from the service provider each time the command runs, and the
        /// same command both opens and brings forward all live view slots.
        /// </summary>
        public async void OpenCctvLiveViewWindow(object sender, ExecutedRoutedEventArgs e) {
            var settings = ((App)Application.Current).serviceProvider.GetRequiredService<AppSettings>();
            // The loop runs to the smaller of LiveViewWindowCount and 4. A count of 6 opens
            // indexes 1 to 4, and a count of 0 or less opens none.
            for(int index = 1; index <= settings.LiveViewWindowCount && index <= 4; index++) {
                // The enum name is built from the index, so OpenedWindowTypes must contain
                // CCTVLiveView1 through CCTVLiveView4 for every index the loop can reach.
                var winType = $"CCTVLiveView{index}".ToEnum<OpenedWindowTypes>();
                // A live view already docked for this index is left as it is and the loop moves
                // on, so running the command again only fills empty slots.
                if(await WindowExtention.ShowLayoutDocument(this, winType, null) is not null) { continue; }
                // The ribbon button is found by the executing command so its glyph can be used;
                // without a button, that index is skipped rather than docked without an icon.
                var rib = FindRibbonButton(e.Command);
                if(rib is null) { continue; }
                var liveView = ((App)Application.Current).serviceProvider.GetRequiredService<CctvLiveView>();
                // The resolved view is given its slot's window type before it is shown.
                liveView.WindowType = winType;
                await WindowExtention.ShowLayoutDocument(this, liveView, winType, rib.Glyph, null, true);
            }
        }

        #endregion

        #region "MGI Screen"

        /// <summary>
        /// MGI clips use the same guarded opener sequence as the other panels in this file.
        /// </summary>
        private async Task OpenMGIClips(ICommand command, ObjectToOpen openTo) {
            if(IsNoRightsForAccess(UIInterface._100_123)) { return; }
            if(await WindowExtention.ShowLayoutDocument(this, OpenedWindowTypes.MGIClips, openTo) is not null) { return; }
            var content = GetContent(OpenedWindowTypes.MGIClips, command);
            if(content is null) { return; }
            await WindowExtention.ShowLayoutDocument(this, (TreeFormElement)content, OpenedWindowTypes.MGIClips, openTo);
        }

        /// <summary>
        /// Records and clips are guarded by neighbouring but separate interface keys.
        /// </summary>
        private async Task OpenMGIRecords(ICommand command, ObjectToOpen openTo) {
            if(IsNoRightsForAccess(UIInterface._100_124)) { return; }
            if(await WindowExtention.ShowLayoutDocument(this, OpenedWindowTypes.MGIRecords, openTo) is not null) { return; }
            var content = GetContent(OpenedWindowTypes.MGIRecords, command);
            if(content is null) { return; }
            await WindowExtention.ShowLayoutDocument(this, (TreeFormElement)content, OpenedWindowTypes.MGIRecords, openTo);
        }

        /// <summary>
        /// Face recognition settings follow the same three steps, which end in docking a
        /// TreeFormElement from GetContent.
        /// </summary>
        private async Task OpenMgiFaceRecognitionSettings(ICommand command, ObjectToOpen openTo) {
            if(IsNoRightsForAccess(UIInterface._100_129)) { return; }
            if(await WindowExtention.ShowLayoutDocument(this, OpenedWindowTypes.MgiFaceRecognitionSettings, openTo) is not null) { return; }
            var content = GetContent(OpenedWindowTypes.MgiFaceRecognitionSettings, command);
            if(content is null) { return; }
            await WindowExtention.ShowLayoutDocument(this, (TreeFormElement)content, OpenedWindowTypes.MgiFaceRecognitionSettings, openTo);
        }

        /// <summary>
        /// This public handler differs only in letter case from the private OpenMGIClips opener;
        /// they are separate members. The face recognition resource key is OpenMgiFaceRecognition,
        /// while its opener is OpenMgiFaceRecognitionSettings.
        /// </summary>
        public async void OpenMgiClips(object sender, ExecutedRoutedEventArgs e) {
            if(e.Command == Application.Current.Resources["OpenMGIClips"]) {
                await OpenMGIClips(e.Command, e.Parameter as ObjectToOpen);
            } else if(e.Command == Application.Current.Resources["OpenMGIRecords"]) {
                await OpenMGIRecords(e.Command, e.Parameter as ObjectToOpen);
            } else if(e.Command == Application.Current.Resources["OpenMgiFaceRecognition"]) {
                await OpenMgiFaceRecognitionSettings(e.Command, e.Parameter as ObjectToOpen);
            }
        }
        #endregion

        #region Intercom system settings

        /// <summary>
        /// Performs the rights, reuse and create steps inline instead of through a separate opener.
        /// The parameter is converted with as on each use, which gives null for a missing parameter
        /// or one of another type.
        /// </summary>
        public async void OpenIntercom2NSettings(object sender, ExecutedRoutedEventArgs e) {
            if(IsNoRightsForAccess(UIInterface._100_97)) { return; }
            if(await WindowExtention.ShowLayoutDocument(this, OpenedWindowTypes.Intercom2N, e.Parameter as ObjectToOpen) is not null) { return; }
            var content = GetContent(OpenedWindowTypes.Intercom2N, e.Command);
            if(content is null) { return; }
            await WindowExtention.ShowLayoutDocument(this, (TreeFormElement)content, OpenedWindowTypes.Intercom2N, e.Parameter as ObjectToOpen);
        }

        #endregion
    }
}
