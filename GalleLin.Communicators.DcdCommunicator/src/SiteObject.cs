/*
 * Handles site-level hardware commands for one controller. ProcessCommand stamps the event message
 * with the receive time and a download status, then hands the command to a handler that acts on
 * the controller or its cardholder, holiday, ECU, door and time-zone parts. Reset stops the
 * refresh timers and clears cardholders, then doors, RCDs and ECUs found in the device map, then
 * time zones and holidays. Firmware download checks the board version before sending an image
 * taken from the command or from disk. Both downloads send a Starting event before the controller
 * does the work.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue.DCDSite;
using GalleLin.Controller;
using GalleLin.Controller.Common.ExceptionBase;
using GalleLin.DataProvider.Models.MillenniumNet;
using ControllerType = GalleLin.Common.ControllerType;
using HardwareCommands = GalleLin.Common.HardwareCommands;
using DownloadStatus = GalleLin.Common.EventStateValue.DCDSite.DownloadStatus;

namespace GalleLin.Communicators.DcdCommunicator
{
    //   ######  #### ######## ########     ########  ##     ## ##    ## ##           ######  ##     ## 
    //  ##    ##  ##     ##    ##           ##     ## ##     ## ###   ## ##          ##    ## ###   ### 
    //  ##        ##     ##    ##           ##     ## ##     ## ####  ## ##          ##       #### #### 
    //   ######   ##     ##    ######       ##     ## ##     ## ## ## ## ##          ##       ## ### ## 
    //        ##  ##     ##    ##           ##     ## ##     ## ##  #### ##          ##       ##     ## 
    //  ##    ##  ##     ##    ##           ##     ## ##     ## ##   ### ##          ##    ## ##     ## 
    //   ######  ####    ##    ########     ########   #######  ##    ## ########     ######  ##     ## 

    class SiteObject: DCDObject
    {
        /// <summary>
        /// One device type code is used for both the version check and the firmware send, so the
        /// check and the download always target the same board.
        /// </summary>
        private const byte ScuDeviceType = 127;

        /// <summary>
        /// Every operation below acts on the controller passed here, which the base class holds.
        /// </summary>
        public SiteObject(ControllerObject controllerObject) : base(controllerObject) { }

        /// <summary>
        /// The handler's task is returned without being awaited here, so the caller must await it
        /// to see when a handler finishes or fails.
        /// </summary>
        public override Task ProcessCommand(CommandMessageEx cmndMsg)
        {
            // The event time is set before any branch so every command reports when it was
            // received.
            cmndMsg.eventMessage.Time = DateTime.Now;
            switch (cmndMsg.CommandID)
            {
                case GalleLin.Common.HardwareCommands.IncrementalDownload:
                    cmndMsg.eventMessage.StateValueID = new GalleLin.Common.EventStateValue.DCDSite.DownloadStatus(GalleLin.Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.StartingIncremental);
                    // Incremental, full, emergency and status commands clear the check-controller
                    // status first; reset, firmware and card commands leave it unchanged.
                    cmndMsg.ClearCheckControllerStatus();
                    return IncrementalDownload(cmndMsg);
                case GalleLin.Common.HardwareCommands.FullDownload:
                    cmndMsg.eventMessage.StateValueID = new GalleLin.Common.EventStateValue.DCDSite.DownloadStatus(GalleLin.Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.StartingFull);
                    cmndMsg.ClearCheckControllerStatus();
                    return FullDownload(cmndMsg);
                case GalleLin.Common.HardwareCommands.EmergencyDownload:
                    cmndMsg.eventMessage.StateValueID = new GalleLin.Common.EventStateValue.DCDSite.DownloadStatus(GalleLin.Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.StartingEmergency);
                    cmndMsg.ClearCheckControllerStatus();
                    // Emergency download reports its own status but runs the incremental download.
                    return IncrementalDownload(cmndMsg);
                case GalleLin.Common.HardwareCommands.CardDownload:                    
                    // Card downloads go straight to the cardholder handler and set no download
                    // status.
                    return controllerObject.Cardholder.ProcessCommand(cmndMsg);
                // Reset sets its own status value and does not clear the check-controller status,
                // unlike the download branches.
                case GalleLin.Common.HardwareCommands.Reset:
                    cmndMsg.eventMessage.StateValueID = new GalleLin.Common.EventStateValue.DCDSite.DownloadStatus(GalleLin.Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.Reset);                    
                    return Reset(cmndMsg);
                // Firmware download also leaves the check-controller status unchanged, and its
                // status is set before the version check, so a rejected board still carries this
                // value.
                case GalleLin.Common.HardwareCommands.FirmwareDownload:
                    cmndMsg.eventMessage.StateValueID = new GalleLin.Common.EventStateValue.DCDSite.DownloadStatus(GalleLin.Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.StartingNewFirmware);                    
                    return FirmwareDownload(cmndMsg);      
                case GalleLin.Common.HardwareCommands.GetStatus:
                    cmndMsg.eventMessage.StateValueID = new GalleLin.Common.EventStateValue.DCDSite.DownloadStatus(GalleLin.Common.EventStateValue.DCDSite.DownloadStatus.ValueIDs.Status);
                    cmndMsg.ClearCheckControllerStatus();
                    return GetStatus(cmndMsg);
                default:
                    // Unknown commands complete with no effect.
                    return Task.FromResult(0);
            }            
        }        
         
        async Task Reset(CommandMessageEx cmndMsg)
        {
            // Timers are stopped first so a scheduled refresh cannot send data while the
            // controller is being cleared.
            controllerObject.HolidayMap.RefreshTimer.Off();        
            controllerObject.Cardholder.RefreshTimer.Off();

            // Cardholders are cleared right after the timers stop and before any device is
            // removed.
            await controllerObject.Cardholder.Reset(cmndMsg);
            // Addresses 0 to 99 hold doors, and 100 to 109 hold the RCD devices removed below.
            for (int door = 0; door <= 99; door++)
            {
                // Only addresses the device map lists for this controller are deleted, so empty
                // slots send nothing.
                if (deviceMap.IsDeviceExist(GalleLin.Common.ObjectType.DCDDoor, controllerObject.ID, door))
                    await (new DoorObject(controllerObject)).DeleteDoor(cmndMsg, door);				
            }			
            for (int door = 100; door <= 109; door++)
            {
                if (deviceMap.IsDeviceExist(GalleLin.Common.ObjectType.DCDDoor, controllerObject.ID, door))
                    await (new RCDObject(controllerObject)).DeleteRcd(cmndMsg, door);				
            }
            // Upper bound is inclusive of NumEcu; each ECU address is turned into its number
            // before deletion.
            for (int door = 0; door <= controllerObject.EcuMap.NumEcu; door++)
            {
                // Existence is checked by ECU address, but deletion takes the ECU number that
                // EcuAddress2Number maps the address to.
                if (deviceMap.IsDeviceExist(GalleLin.Common.ObjectType.DCDEcu, controllerObject.ID, door))
                {
                    var ecuNumber = controllerObject.EcuMap.EcuAddress2Number(door);
                    await (new ElevatorObject(controllerObject)).DeleteElevator(cmndMsg, ecuNumber);
                }
            }
            // Time zones and holidays are cleared after the devices that use them.
            await timePeriodMap.ClearAllTimeZones(cmndMsg);
            // Holidays and vacations are cleared last, after the timer that refreshes them was
            // switched off at the start.
            await controllerObject.HolidayMap.ClearHolidaysVacations(cmndMsg);
        }        

        /// <summary>
        /// The version check runs before any image is read, so an unsupported board never touches
        /// the file.
        /// </summary>
        async Task FirmwareDownload(CommandMessageEx cmndMsg)
        {                                
            // Boards whose version compares below "0W" get no firmware download and the command
            // fails.
            if (controllerObject.CompareDeviceVersion(ScuDeviceType, "0W") < 0)
                throw new Exception("This board not support firmware download");

            // A buffer under the Buffer key is cast straight to a byte array, so any other object
            // type stored there fails the cast and the command.
            byte[] buffer;
            // A buffer passed with the command takes priority; otherwise the image file is read
            // from the working directory.
            if (cmndMsg.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.Buffer))
                buffer = (byte[])cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.Buffer];
            else
                buffer = File.ReadAllBytes(@"scu.elf.s19");          

            // The controller sends the image; if no buffer was passed and the file is missing,
            // File.ReadAllBytes throws before this call.
            await controllerObject.FirmwareDownload(cmndMsg, ScuDeviceType, buffer);
        }

        /// <summary>
        /// Requests status for the object named in the command itself, using its own ID and type.
        /// </summary>
        Task GetStatus(CommandMessageEx cmndMsg) => cmndMsg.RequestDeviceStatus(cmndMsg.ObjectID, cmndMsg.ObjectType, false);

        /// <summary>
        /// Shared by the incremental and emergency commands; both report a Starting event before
        /// work begins.
        /// </summary>
        async Task IncrementalDownload(CommandMessageEx cmndMsg)
        {
            // If sending the Starting event fails, the download never runs.
            await cmndMsg.SendEvent(EventType.Starting);
            // Unlike the full download, the incremental download is not given the command message.
            await controllerObject.IncremantalDownload();
        }

        async Task FullDownload(CommandMessageEx cmndMsg)
        {
            // The Starting event is awaited before the full download, so it is sent before any
            // download work begins.
            await cmndMsg.SendEvent(EventType.Starting);
            // The command message is passed through so the controller's full download can use it.
            await controllerObject.FullDownload(cmndMsg);
        }
    }
}
