/*
 * Opens the monitoring panes and dialogs of the main window in response to routed commands. Most
 * handlers follow the same steps as the hardware openers: a rights check through
 * IsNoRightsForAccess, then a first ShowLayoutDocument call whose non-null result ends the method,
 * then GetContent and a second ShowLayoutDocument call with the content cast to TreeFormElement.
 * Two routers, HotCommands and OpenDeviceMapCommand, pick an opener by comparing the executed
 * command with command resources. Image verification is handled differently: one handler forwards
 * to EventReaderHelper, and the settings handler resolves a window from the service provider and
 * shows it as a child.
 */
using DevExpress.Xpf.Docking;
using Microsoft.Extensions.DependencyInjection;
using System.Windows.Input;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.ModalWindows;
using System.Windows;

namespace GalleLin.Ultra
{
    public partial class MainWindow
    {
        /// <summary>
        /// This handler works on the command directly instead of going through a router.
        /// e.Parameter is cast to ObjectToOpen separately for each ShowLayoutDocument call, so both
        /// calls receive the same value or both receive null.
        /// </summary>
        private async void OperatorControl(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsNoRightsForAccess(Common.UIInterface.OperatorControl))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.OperatorControl, e.Parameter as ObjectToOpen) != null)
                return;

            var content = GetContent(OpenedWindowTypes.OperatorControl, e.Command);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.OperatorControl, e.Parameter as ObjectToOpen);
        }

        private async Task OpenHotCommands(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(Common.UIInterface.HotCommand))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.HotCommands, openTo) != null)
                return;

            // The openers in this file call GetContent with an explicit third argument of null.
            // OperatorControl and OpenHistoricalLogCommand use the two-argument form instead.
            var content = GetContent(OpenedWindowTypes.HotCommands, command, null);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.HotCommands, openTo);
        }

        private async Task OpenHotCommandGroups(ICommand command, ObjectToOpen openTo)
        {
            // This check uses the same HotCommand right as OpenHotCommands, so one permission
            // controls both panes.
            if (IsNoRightsForAccess(Common.UIInterface.HotCommand))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.HotCommandGroups, openTo) != null)
                return;
            
            var content = GetContent(OpenedWindowTypes.HotCommandGroups, command, null);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.HotCommandGroups, openTo);
        }

        /// <summary>
        /// The router passes e.Parameter as ObjectToOpen to either opener. A command equal to
        /// neither resource is ignored.
        /// </summary>
        private async void HotCommands(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == Application.Current.Resources["HotCommands"] as ICommand)
                await OpenHotCommands(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["HotCommandGroups"] as ICommand)
                await OpenHotCommandGroups(e.Command, e.Parameter as ObjectToOpen);
        }

        /// <summary>
        /// openTo is null in both ShowLayoutDocument calls, so the pane never receives a target
        /// object even when the command carries a parameter.
        /// </summary>
        private async void OpenHistoricalLogCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsNoRightsForAccess(Common.UIInterface.HistoricalLog))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.HistoricalLog, null) != null)
                return;

            var content = GetContent(OpenedWindowTypes.HistoricalLog, e.Command);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.HistoricalLog, null);
        }

        /// <summary>
        /// The handler only forwards the call, passing sender and e to
        /// EventReaderHelper.ImageVerification unchanged.
        /// </summary>
        private void ImageVerificationDisabledCommand(object sender, ExecutedRoutedEventArgs e)
        {
            EventReaderHelper.ImageVerification.ImageVerificationDisabledCommand(sender, e);
        }

        /// <summary>
        /// The settings are shown as a child window rather than a layout document, and this handler
        /// makes no IsNoRightsForAccess check.
        /// </summary>
        private async void ImageVerificationSettingsCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // A non-null result from ShowChildIfExists ends the handler, so a window is resolved
            // only when this call returns null.
            if (await this.ShowChildIfExists(OpenedWindowTypes.ImageVerificationSettings, null) != null)
                return;

            // The window instance comes from the dependency-injection container, so its
            // registration decides whether each call gets a new instance or a shared one.
            var ModalWindow = serviceProvider.GetService<ImageVerificationSettings>();
            // A help topic is attached only when the command has an entry in HelpTopicIdHelper.
            // Checking the key first keeps the indexer from being used for commands without one.
            if(HelpTopicIdHelper.ContainsKey(e.Command))
            {
                HelpProvider.SetTopicId(ModalWindow, HelpTopicIdHelper[e.Command]);
            }
            // ShowChild is not awaited, so the handler finishes as soon as this call returns.
            this.ShowChild(ModalWindow, OpenedWindowTypes.ImageVerificationSettings, null);
        }

        private async Task OpenDeviceMap(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(Common.UIInterface.DeviceMap))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.DeviceMap, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.DeviceMap, command, null);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.DeviceMap, openTo);
        }

        private async Task OpenFloorsMap(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(Common.UIInterface.FloorsMap))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.FloorsMap, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.FloorsMap, command, null);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.FloorsMap, openTo);
        }

        private async Task OpenActiveOperators(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(Common.UIInterface.ActiveOperators))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.ActiveOperators, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.ActiveOperators, command, null);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.ActiveOperators, openTo);
        }

        /// <summary>
        /// Each branch passes e.Parameter as ObjectToOpen to its opener, and a command matching
        /// none of the three resources does nothing.
        /// </summary>
        private async void OpenDeviceMapCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == Application.Current.Resources["OpenDeviceMap"] as ICommand)
                await OpenDeviceMap(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenFloorsMap"] as ICommand)
                await OpenFloorsMap(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["ActiveOperators"] as ICommand)
                await OpenActiveOperators(e.Command, e.Parameter as ObjectToOpen);
        }
    }
}
