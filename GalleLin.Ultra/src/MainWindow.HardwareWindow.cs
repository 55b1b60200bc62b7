/*
 * Opens the hardware settings panes of the main window in response to routed commands. Three
 * executed-command handlers, one per hardware family, compare the incoming command by reference
 * with command resources from the application's resource dictionary. Each handler awaits the
 * matching opener, passing the command and the parameter cast to ObjectToOpen. Each opener shown
 * here follows one sequence. It stops if IsNoRightsForAccess reports no rights for its UI
 * interface, and stops if the first ShowLayoutDocument call returns non-null. Otherwise it builds
 * content with GetContent and passes it, cast to TreeFormElement, to the second ShowLayoutDocument
 * overload.
 */
using DevExpress.Xpf.Docking;
using System.Windows.Input;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Models;
using System.Windows;

namespace GalleLin.Ultra
{
    public partial class MainWindow
    {
        /// <summary>
        /// The first resource that equals e.Command picks the opener, and a command matching none
        /// of them falls through with no effect. Because this is an async void handler, WPF does
        /// not await it. An exception from an awaited opener therefore surfaces on the dispatcher's
        /// synchronization context rather than returning to the command source.
        /// </summary>
        private async void OpenDCDHardwareWindow(object sender, ExecutedRoutedEventArgs e)
        {
            // Only this branch ignores e.Parameter. The other branches cast it with 'as', so a
            // parameter that is not an ObjectToOpen reaches the opener as null.
            if (e.Command == Application.Current.Resources["ControllerOwnerIDSettings"] as ICommand)
                await OpenControllerOwnerIDSettings(e.Command);
            else if (e.Command == Application.Current.Resources["OpenDCDSitesSettings"] as ICommand)
                await OpenDCDSites(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenDCDDoorsSettings"] as ICommand)
                await OpenDCDDoors(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenDCDElevatorsSettings"] as ICommand)
                await OpenDCDElevators(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenDCDElevatorCarsSettings"] as ICommand)
                await OpenDCDElevatorCars(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenDCDFloorsSettings"] as ICommand)
                await OpenDCDElevatorFloors(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenDCDRCDsSettings"] as ICommand)
                await OpenDCDRCDs(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenDCDRelaysSettings"] as ICommand)
                await OpenDCDRcdRelays(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenSCUConfigure"] as ICommand)
                await OpenDCDSCUConfigure(e.Command, e.Parameter as ObjectToOpen);
        }

        /// <summary>
        /// The other Mercury and MobileLockOne openers below repeat this sequence with their own
        /// UIInterface value and OpenedWindowTypes member, so a change to the sequence has to be
        /// made in each copy.
        /// </summary>
        private async Task OpenMercuryControllers(ICommand command, ObjectToOpen openTo)
        {
            // Rights are checked before anything else, so a user without access gets neither the
            // result of the first ShowLayoutDocument call nor newly built content.
            if (IsNoRightsForAccess(Common.UIInterface.MercuryModuls))
                return;

            // A non-null result ends the method here, before any content is built. GetContent runs
            // only when this call returns null.
            if (await this.ShowLayoutDocument(OpenedWindowTypes.MercuryControllers, openTo) != null)
                return;

            // GetContent is given the window type and the command that triggered it. A null result
            // ends the method without showing anything.
            var content = GetContent(OpenedWindowTypes.MercuryControllers, command);
            if (content == null)
                return;
            // This is a direct cast, so content of any type other than TreeFormElement throws
            // InvalidCastException here rather than being skipped like null. The same openTo is
            // given to both ShowLayoutDocument calls.
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.MercuryControllers, openTo);
        }

        private async Task OpenMercuryReaderTechnologiesSettings(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(Common.UIInterface.MercuryReaderTechnologiesSettings))
                return;

            // The window type here matches the name of the rights key, while the readers, outputs,
            // inputs, doors, elevators and regions openers drop the Settings suffix on the window
            // type.
            if (await this.ShowLayoutDocument(OpenedWindowTypes.MercuryReaderTechnologiesSettings, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.MercuryReaderTechnologiesSettings, command);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.MercuryReaderTechnologiesSettings, openTo);
        }

        /// <summary>
        /// The rights key (MercuryReadersSettings) and the window type (MercuryReaders) are
        /// separate values with different names. Renaming one does not rename the other, so each
        /// has to be kept in step on its own.
        /// </summary>
        private async Task OpenMercuryReadersSettings(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(Common.UIInterface.MercuryReadersSettings))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.MercuryReaders, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.MercuryReaders, command);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.MercuryReaders, openTo);
        }


        private async Task OpenMercuryOutputsSettings(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(Common.UIInterface.MercuryOutputsSettings))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.MercuryOutputs, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.MercuryOutputs, command);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.MercuryOutputs, openTo);
        }

        private async Task OpenMercuryInputsSettings(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(Common.UIInterface.MercuryInputsSettings))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.MercuryInputs, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.MercuryInputs, command);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.MercuryInputs, openTo);
        }


        private async Task OpenMercuryDoorsSettings(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(Common.UIInterface.MercuryDoorsSettings))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.MercuryDoors, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.MercuryDoors, command);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.MercuryDoors, openTo);
        }

        private async Task OpenMercuryElevatorsSettings(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(Common.UIInterface.MercuryElevatorsSettings))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.MercuryElevators, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.MercuryElevators, command);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.MercuryElevators, openTo);
        }

        private async Task OpenMercuryRegionsSettings(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(Common.UIInterface.MercuryRegionsSettings))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.MercuryRegions, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.MercuryRegions, command);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.MercuryRegions, openTo);
        }


        /// <summary>
        /// Eight command resources are each mapped to one of the Mercury openers above, in the
        /// order they are declared. Every branch passes e.Parameter as ObjectToOpen, and an
        /// unmatched command does nothing.
        /// </summary>
        private async void OpenMercuryHardwareWindow(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == Application.Current.Resources["OpenMercuryControllersSettings"] as ICommand)
                await OpenMercuryControllers(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenMercuryReaderTechnologiesSettings"] as ICommand)
                await OpenMercuryReaderTechnologiesSettings(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenMercuryReadersSettings"] as ICommand)
                await OpenMercuryReadersSettings(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenMercuryOutputsSettings"] as ICommand)
                await OpenMercuryOutputsSettings(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenMercuryInputsSettings"] as ICommand)
                await OpenMercuryInputsSettings(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenMercuryDoorsSettings"] as ICommand)
                await OpenMercuryDoorsSettings(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenMercuryElevatorsSettings"] as ICommand)
                await OpenMercuryElevatorsSettings(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenMercuryRegionsSettings"] as ICommand)
                await OpenMercuryRegionsSettings(e.Command, e.Parameter as ObjectToOpen);
        }




        /// <summary>
        /// Unlike the other openers, this one has no ObjectToOpen argument and passes null to both
        /// ShowLayoutDocument calls. Any parameter carried by the command is never used.
        /// </summary>
        private async Task OpenMobileLockOneConfiguration(ICommand command)
        {
            if (IsNoRightsForAccess(Common.UIInterface.MobileLockOneConfig))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.MobileLockOneConfiguration, null) != null)
                return;

            var content = GetContent(OpenedWindowTypes.MobileLockOneConfiguration, command);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.MobileLockOneConfiguration, null);
        }

        private async Task OpenMobileLockOneGateways(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(Common.UIInterface.MobileLockOneGateways))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.MobileLockOneGateways, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.MobileLockOneGateways, command);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.MobileLockOneGateways, openTo);
        }


        private async Task OpenMobileLockOneLocks(ICommand command, ObjectToOpen openTo)
        {
            if (IsNoRightsForAccess(Common.UIInterface.MobileLockOneLocks))
                return;

            if (await this.ShowLayoutDocument(OpenedWindowTypes.MobileLockOneLocks, openTo) != null)
                return;

            var content = GetContent(OpenedWindowTypes.MobileLockOneLocks, command);
            if (content == null)
                return;
            await this.ShowLayoutDocument((TreeFormElement)content, OpenedWindowTypes.MobileLockOneLocks, openTo);
        }

        /// <summary>
        /// The configuration branch drops e.Parameter because its opener takes no openTo argument.
        /// The gateways and locks branches pass it through as ObjectToOpen.
        /// </summary>
        private async void OpenMLOHardwareWindow(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == Application.Current.Resources["OpenMobileLockOneConfiguration"] as ICommand)
                await OpenMobileLockOneConfiguration(e.Command);

            else if (e.Command == Application.Current.Resources["OpenMobileLockOneGateways"] as ICommand)
                await OpenMobileLockOneGateways(e.Command, e.Parameter as ObjectToOpen);

            else if (e.Command == Application.Current.Resources["OpenMobileLockOneLocks"] as ICommand)
                await OpenMobileLockOneLocks(e.Command, e.Parameter as ObjectToOpen);
        }
    }
}
