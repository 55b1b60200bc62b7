/*
 * Opens hardware and settings documents in the window's docking layout from routed commands. Most
 * openers follow the same steps. First they return if IsNoRightsForAccess reports no rights for
 * the matching UIInterface. Next, a non-null result from the first ShowLayoutDocument call for the
 * window type ends the opener. Otherwise GetContent builds content from the window type and the
 * command, and that content goes to the second ShowLayoutDocument call. Openers that take an
 * ObjectToOpen pass it to both calls. The Lanlato and AssaAbloy commands each share one handler
 * that picks the opener by comparing the command with application resources.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Serilog;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Speech.Synthesis;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra
{
    public partial class MainWindow : ThemedWindow, IMainWindow
    {
        /// <summary>
        /// Shows the Intercom2NCardholderFloors document. The rights check runs before
        /// ShowLayoutDocument, so a user without rights gets no document at all, not even an
        /// existing one.
        /// </summary>
        public async void OpenIntercom2NCardholderFloors(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsNoRightsForAccess(UIInterface.Intercom2NCardholderFloors)) return;

            // A non-null result stops the handler here, so GetContent only runs when this call
            // yields null.
            if (await this.ShowLayoutDocument(OpenedWindowTypes.Intercom2NCardholderFloors) != null)
            {
                return;
            }
            // GetContent takes the routed command together with the window type; for this type the
            // result is cast to a single TreeFormElement.
            var content = GetContent(OpenedWindowTypes.Intercom2NCardholderFloors, e.Command);

            // Returning on null means the cast and the second ShowLayoutDocument call never
            // receive a missing element.
            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.Intercom2NCardholderFloors);
        }
        /// <summary>
        /// Same steps as the floors opener, keyed on Intercom2NCardholderFields for both the rights
        /// check and the window type.
        /// </summary>
        public async void OpenIntercom2NCardholderFields(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsNoRightsForAccess(UIInterface.Intercom2NCardholderFields)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.Intercom2NCardholderFields) != null)
            {
                return;
            }
            var content = GetContent(OpenedWindowTypes.Intercom2NCardholderFields, e.Command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.Intercom2NCardholderFields);
        }
        /// <summary>
        /// Opens TableauSettings; no ObjectToOpen is passed, so command parameters are not read.
        /// </summary>
        public async void OpenTableauSettings(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsNoRightsForAccess(UIInterface.TableauSettings)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.TableauSettings) != null)
            {
                return;
            }
            var content = GetContent(OpenedWindowTypes.TableauSettings, e.Command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.TableauSettings);
        }

        /// <summary>
        /// Opens TableauReports, using the same key for rights and window type.
        /// </summary>
        public async void OpenTableauReports(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsNoRightsForAccess(UIInterface.TableauReports)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.TableauReports) != null)
            {
                return;
            }
            var content = GetContent(OpenedWindowTypes.TableauReports, e.Command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.TableauReports);
        }
        /// <summary>
        /// Opens DataCharts the same way; every step can end the handler early without raising an
        /// error.
        /// </summary>
        public async void OpenDataCharts(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsNoRightsForAccess(UIInterface.DataCharts)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.DataCharts) != null)
            {
                return;
            }
            var content = GetContent(OpenedWindowTypes.DataCharts, e.Command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DataCharts);
        }
        
        /// <summary>
        /// Skips the rights check and passes e.Parameter as ObjectToOpen; the "as" cast gives null
        /// when the parameter is missing or has another type.
        /// </summary>
        private async void OpenFavoriteDevicesSettingsWindow(object sender, ExecutedRoutedEventArgs e)
        {
            // The same ObjectToOpen goes to the first call here and to the second call below.
            if (await this.ShowLayoutDocument(OpenedWindowTypes.FavoritDeviceSettings, e.Parameter as ObjectToOpen) != null)
            {
                return;
            }

            // For this window type GetContent's result is cast to a list of elements, not a single
            // TreeFormElement.
            var content = GetContent(OpenedWindowTypes.FavoritDeviceSettings, e.Command);

            if (content == null) return;

            // The list form of ShowLayoutDocument takes the window type, the ObjectToOpen and a
            // final argument of 0.
            await this.ShowLayoutDocument((List<TreeFormElement>)content, OpenedWindowTypes.FavoritDeviceSettings, e.Parameter as ObjectToOpen, 0);
        }

        /// <summary>
        /// Mirrors the favorite-device settings opener for the FavoritDevice type, with a list of
        /// elements and a final argument of 0.
        /// </summary>
        private async void OpenFavoriteDevicesWindow(object sender, ExecutedRoutedEventArgs e)
        {
            if (await this.ShowLayoutDocument(OpenedWindowTypes.FavoritDevice, e.Parameter as ObjectToOpen) != null)
            {
                return;
            }
            var content = GetContent(OpenedWindowTypes.FavoritDevice, e.Command);

            if (content == null) return;

            await this.ShowLayoutDocument((List<TreeFormElement>)content, OpenedWindowTypes.FavoritDevice, e.Parameter as ObjectToOpen, 0);
        }

        /// <summary>
        /// Shared body used by the three Lanlato openers. It takes the command, the rights key and
        /// the window type as arguments, and it returns a Task, so callers can await the whole
        /// sequence.
        /// </summary>
        private async Task _OpenWindowCommand(ICommand command, UIInterface uiInterface, OpenedWindowTypes windowType)
        {
            // Rights are checked against the key passed in, which need not be named like the
            // window type.
            if (IsNoRightsForAccess(uiInterface)) return;

            if (await this.ShowLayoutDocument(windowType) != null)
            {
                return;
            }
            // The command given by the caller is passed on unchanged, so GetContent sees the same
            // command that the user ran.
            var content = GetContent(windowType, command);

            if (content == null) return;

            // No ObjectToOpen reaches ShowLayoutDocument on this path.
            await this.ShowLayoutDocument((TreeFormElement)content, windowType);
        }
        /// <summary>
        /// Hands the configuration command to the shared helper with the LanlatoConfiguration
        /// rights key and window type.
        /// </summary>
        private async Task OpenLanlatoConfiguration(ICommand command)
        {
            await _OpenWindowCommand(command, UIInterface.LanlatoConfiguration, OpenedWindowTypes.LanlatoConfiguration);
        }
        /// <summary>
        /// Calls the shared helper with the LanlatoHubs key; the helper takes no ObjectToOpen, so
        /// openTo does not reach ShowLayoutDocument.
        /// </summary>
        private async Task OpenLanlatoHubs(ICommand command, ObjectToOpen openTo)
        {
            await _OpenWindowCommand(command, UIInterface.LanlatoHubs, OpenedWindowTypes.LanlatoHubs);
        }
        /// <summary>
        /// Calls the shared helper with the LanlatoLocks key; as with the hubs opener, openTo is
        /// not handed on.
        /// </summary>
        private async Task OpenLanlatoLocks(ICommand command, ObjectToOpen openTo)
        {
            await _OpenWindowCommand(command, UIInterface.LanlatoLocks, OpenedWindowTypes.LanlatoLocks);
        }
        /// <summary>
        /// One handler serves the three Lanlato commands. The else-if chain runs at most one
        /// opener.
        /// </summary>
        private async void OpenLanlatoHardwareWindow(object sender, ExecutedRoutedEventArgs e)
        {
            // Application.Current.Resources returns null for a key it does not find. A null
            // resource, or one that is not an ICommand, makes the "as" cast null, so that branch
            // does not match a real command.
            if (e.Command == Application.Current.Resources["OpenLanlatoConfiguration"] as ICommand)
            {
                await OpenLanlatoConfiguration(e.Command);
            }
            else
            if (e.Command == Application.Current.Resources["OpenLanlatoHubs"] as ICommand)
            {
                await OpenLanlatoHubs(e.Command, e.Parameter as ObjectToOpen);
            }
            else
            if (e.Command == Application.Current.Resources["OpenLanlatoLocks"] as ICommand)
            {
                await OpenLanlatoLocks(e.Command, e.Parameter as ObjectToOpen);
            }
        }

        /// <summary>
        /// The AssaAbloy openers are awaited from the shared handler below. Each one passes its
        /// ObjectToOpen to both ShowLayoutDocument calls.
        /// </summary>
        private async Task OpenAssaAbloyControllers(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.AssaAbloyControllers)) return;

            // A non-null result here returns before any new content is built.
            if (await this.ShowLayoutDocument(OpenedWindowTypes.AssaAbloyControllers, openTo) != null)
            {
                return;
            }
            var content = GetContent(OpenedWindowTypes.AssaAbloyControllers, command);

            if (content == null) return;

            // The second call gets the same ObjectToOpen as the first one.
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.AssaAbloyControllers, openTo);
        }

        /// <summary>
        /// Uses the AssaAbloyMagCardFields key for both the rights check and the window type.
        /// </summary>
        private async Task OpenAssaAbloyMagCardFields(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.AssaAbloyMagCardFields)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.AssaAbloyMagCardFields, openTo) != null)
            {
                return;
            }
            var content = GetContent(OpenedWindowTypes.AssaAbloyMagCardFields, command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.AssaAbloyMagCardFields, openTo);
        }
        
        /// <summary>
        /// Opens the AssaAbloyReaders document with the same steps and the ObjectToOpen passed
        /// through.
        /// </summary>
        private async Task OpenAssaAbloyReaders(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.AssaAbloyReaders)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.AssaAbloyReaders, openTo) != null)
            {
                return;
            }
            var content = GetContent(OpenedWindowTypes.AssaAbloyReaders, command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.AssaAbloyReaders, openTo);

            
        }
        /// <summary>
        /// Opens AssaAbloyDoors; the resource key that selects it in the dispatcher is
        /// "OpenAssaAbloyDoorsSettings".
        /// </summary>
        private async Task OpenAssaAbloyDoors(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.AssaAbloyDoors)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.AssaAbloyDoors, openTo) != null)
            {
                return;
            }
            var content = GetContent(OpenedWindowTypes.AssaAbloyDoors, command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.AssaAbloyDoors, openTo);
        }
        /// <summary>
        /// Opens AssaAbloySchedules, the third branch in the dispatcher's order.
        /// </summary>
        private async Task OpenAssaAbloySchedules(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.AssaAbloySchedules)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.AssaAbloySchedules, openTo) != null)
            {
                return;
            }
            var content = GetContent(OpenedWindowTypes.AssaAbloySchedules, command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.AssaAbloySchedules, openTo);
        }
        
        /// <summary>
        /// The dispatch rules are the same as for the Lanlato commands: reference equality against
        /// resource instances, and nothing happens when no command matches. Each branch awaits its
        /// opener, so an exception thrown there surfaces from this async void handler.
        /// </summary>
        private async void OpenAssaAbloyHardwareWindow(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == Application.Current.Resources["OpenAssaAbloyControllerSettings"] as ICommand)
            {
                await OpenAssaAbloyControllers(e.Command, e.Parameter as ObjectToOpen);
            }
            else
            if (e.Command == Application.Current.Resources["OpenAssaAbloyMagCardFieldsSettings"] as ICommand)
            {
                await OpenAssaAbloyMagCardFields(e.Command, e.Parameter as ObjectToOpen);
            }
            else
            if (e.Command == Application.Current.Resources["OpenAssaAbloySchedules"] as ICommand)
            {
                await OpenAssaAbloySchedules(e.Command, e.Parameter as ObjectToOpen);
            }
            else
            if (e.Command == Application.Current.Resources["OpenAssaAbloyReaders"] as ICommand)
            {
                await OpenAssaAbloyReaders(e.Command, e.Parameter as ObjectToOpen);
            }
            else
            if (e.Command == Application.Current.Resources["OpenAssaAbloyDoorsSettings"] as ICommand)
            {
                await OpenAssaAbloyDoors(e.Command, e.Parameter as ObjectToOpen);
            }
        }

        /// <summary>
        /// Opens the Tenant document and passes the command parameter as an ObjectToOpen to both
        /// ShowLayoutDocument calls. The rights key is TenantSettings, while the window type is
        /// Tenant.
        /// </summary>
        private async void TenantsSettings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsNoRightsForAccess(UIInterface.TenantSettings)) return;
            if (await this.ShowLayoutDocument(OpenedWindowTypes.Tenant, e.Parameter as ObjectToOpen) != null)
            {
                return;
            }
            // This handler has no null check between GetContent and the cast, unlike the others in
            // this group.
            var content = GetContent(OpenedWindowTypes.Tenant, e.Command);

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.Tenant, e.Parameter as ObjectToOpen);
        }

        /// <summary>
        /// Opens CardFormats without reading e.Parameter.
        /// </summary>
        private async void OpenCardFormatsWindow(object sender, ExecutedRoutedEventArgs e)
        {

            if (IsNoRightsForAccess(UIInterface.CardFormats)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.CardFormats) != null)
            {
                return;
            }

            var content = GetContent(OpenedWindowTypes.CardFormats, e.Command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.CardFormats);
        }

        /// <summary>
        /// Takes only the command. The rights key is DCDControllerOwners and the window type is
        /// DCDControllerOwner, and ShowLayoutDocument receives no ObjectToOpen.
        /// </summary>
        private async Task OpenControllerOwnerIDSettings(ICommand command)
        {
            if (IsNoRightsForAccess(UIInterface.DCDControllerOwners)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.DCDControllerOwner) != null)
            {
                return;
            }

            var content = GetContent(OpenedWindowTypes.DCDControllerOwner, command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DCDControllerOwner);
        }

        /// <summary>
        /// Opens DCDSites with the ObjectToOpen passed through.
        /// </summary>
        private async Task OpenDCDSites(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.DCDSites)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.DCDSites, openTo) != null)
            {
                return;
            }
            
            var content = GetContent(OpenedWindowTypes.DCDSites, command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DCDSites, openTo);
        }
        
        /// <summary>
        /// Opens DCDDoors using the same steps as the sites opener.
        /// </summary>
        private async Task OpenDCDDoors(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.DCDDoors)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.DCDDoors, openTo) != null)
            {
                return;
            }

            var content = GetContent(OpenedWindowTypes.DCDDoors, command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DCDDoors, openTo);
        }
        /// <summary>
        /// Opens DCDElevators using the same steps.
        /// </summary>
        private async Task OpenDCDElevators(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.DCDElevators)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.DCDElevators, openTo) != null)
            {
                return;
            }

            var content = GetContent(OpenedWindowTypes.DCDElevators, command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DCDElevators, openTo);
        }
        /// <summary>
        /// Opens DCDElevatorCars with the DCDElevatorCars key for both checks.
        /// </summary>
        private async Task OpenDCDElevatorCars(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.DCDElevatorCars)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.DCDElevatorCars, openTo) != null)
            {
                return;
            }

            var content = GetContent(OpenedWindowTypes.DCDElevatorCars, command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DCDElevatorCars, openTo);
        }
        /// <summary>
        /// Opens elevator floors. Here the rights key is DCDFloors, and so is the window type.
        /// </summary>
        private async Task OpenDCDElevatorFloors(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.DCDFloors)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.DCDFloors, openTo) != null)
            {
                return;
            }

            var content = GetContent(OpenedWindowTypes.DCDFloors, command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DCDFloors, openTo);
        }

        /// <summary>
        /// Adds one more gate. Before building content, the handler looks for a ribbon button bound
        /// to the command.
        /// </summary>
        private async Task OpenDCDRCDs(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.DCDRcds)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.DCDRcds, openTo) != null)
            {
                return;
            }

            // When FindRibbonButton returns null, the handler returns and GetContent is not
            // called. The variable is used only for this check.
            var menu = FindRibbonButton(command);
            if (menu == null) return;

            var content = GetContent(OpenedWindowTypes.DCDRcds, command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DCDRcds, openTo);
        }
        /// <summary>
        /// Opens relays. The rights key is DCDRcdRelay, singular, while the window type is
        /// DCDRcdRelays.
        /// </summary>
        private async Task OpenDCDRcdRelays(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.DCDRcdRelay)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.DCDRcdRelays, openTo) != null)
            {
                return;
            }
            var content = GetContent(OpenedWindowTypes.DCDRcdRelays, command);

            if (content == null) return;

            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DCDRcdRelays, openTo);
        }

        /// <summary>
        /// Opens DCDSCUConfigure with the same steps and passes the ObjectToOpen to both
        /// ShowLayoutDocument calls.
        /// </summary>
        private async Task OpenDCDSCUConfigure(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(UIInterface.DCDSCUConfigure)) return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.DCDSCUConfigure, openTo) != null)
            {
                return;
            }
            var content = GetContent(OpenedWindowTypes.DCDSCUConfigure, command);

            if (content == null) return;

            // This call runs only after the rights check, a null result from the first call and
            // non-null content.
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DCDSCUConfigure, openTo);
        }
    }
}
