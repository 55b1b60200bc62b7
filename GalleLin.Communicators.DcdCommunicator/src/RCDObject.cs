/*
 * Drives RCD relay boards on a DCD controller. ProcessCommand stores the incoming message in the
 * shared cmndMsg field, stamps a status on its event and routes it to a download, status request,
 * output control or firmware routine. Full and incremental downloads refresh the controller's
 * device map and may push holidays and time periods first. Then download reads RCDs and their
 * output rows from SQL, groups the rows per output, and has downloadRelay build and send one
 * RCDRELAY packet per output, marking the device map updated after each send. Activate, Deactivate
 * and Normal reuse download in Full mode with flags that override the relay timezone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using DCD = GalleLin.Common.DCD;

namespace GalleLin.Communicators.DcdCommunicator
{
    using Driver;
    
    class RCDObject : DCDObject
    {
        /// <summary>
        /// Full sends every output, while Incremental makes download and downloadRelay skip devices
        /// the device map does not flag as updated.
        /// </summary>
        enum Mode
        {
            Full,
            Incremental
        };

        public RCDObject(ControllerObject controllerObject) : base(controllerObject)
        {
        }

        public override async Task ProcessCommand(CommandMessageEx cmndMsg)
        {
            // Stored before dispatch because IncrementalDownload, GetStatus, Activate, Deactivate,
            // Normal and FirmwareDownload read the field rather than take a parameter.
            this.cmndMsg = cmndMsg;
            cmndMsg.eventMessage.Time = DateTime.Now;

            // A command ID not listed here leaves the message with only its time updated and
            // nothing else done.
            switch (cmndMsg.CommandID)
            {
                case HardwareCommands.DownloadRequirement:
                    cmndMsg.eventMessage.StateValueID = new EventStateValue.DCDSite.DownloadStatus(
                        EventStateValue.DCDSite.DownloadStatus.ValueIDs.DownloadingIncremental);
                    await IncrementalDownload();
                    break;

                case HardwareCommands.Download:
                    cmndMsg.eventMessage.StateValueID = new EventStateValue.DCDSite.DownloadStatus(
                        EventStateValue.DCDSite.DownloadStatus.ValueIDs.DownloadingFull);
                    await FullDownload(cmndMsg);
                    break;

                case HardwareCommands.ActivateTPTable:
                    cmndMsg.eventMessage.StateValueID = new EventStateValue.DCDSite.DownloadStatus(
                        EventStateValue.DCDSite.DownloadStatus.ValueIDs.ActivatingTP);
                    await IncrementalDownload();
                    break;

                case HardwareCommands.DownloadTables:
                    cmndMsg.eventMessage.StateValueID = new EventStateValue.DCDSite.DownloadStatus(
                        EventStateValue.DCDSite.DownloadStatus.ValueIDs.Downloading);
                    await IncrementalDownload();
                    break;

                case HardwareCommands.GetStatus:
                    cmndMsg.eventMessage.StateValueID = new EventStateValue.DCDSite.DownloadStatus(
                        EventStateValue.DCDSite.DownloadStatus.ValueIDs.Getting_Status);
                    await GetStatus();
                    break;
                
                case HardwareCommands.Output_Activate:
                    cmndMsg.eventMessage.StateValueID = new EventStateValue.DCDRcdRelay.ControlStatus(
                        EventStateValue.DCDRcdRelay.ControlStatus.ValueIDs.Command_Activate);
                    await Activate();
                    // Output commands request a fresh status after acting, and Output_Normal has
                    // no follow-up below because Normal already calls GetStatus.
                    await GetStatus();
                    break;

                case HardwareCommands.Output_DeActivate:
                    cmndMsg.eventMessage.StateValueID = new EventStateValue.DCDRcdRelay.ControlStatus(
                        EventStateValue.DCDRcdRelay.ControlStatus.ValueIDs.Command_Deactivate);
                    await Deactivate();
                    await GetStatus();
                    break;

                case HardwareCommands.Output_Pulse:
                    cmndMsg.eventMessage.StateValueID = new EventStateValue.DCDRcdRelay.ControlStatus(
                        EventStateValue.DCDRcdRelay.ControlStatus.ValueIDs.Command_Pulse);
                    // Pulse ends with Normal, which already requests status, so this case asks for
                    // status twice.
                    await Pulse();
                    await GetStatus();
                    break;
                
                case HardwareCommands.Output_Normal:
                    cmndMsg.eventMessage.StateValueID = new EventStateValue.DCDRcdRelay.ControlStatus(
                        EventStateValue.DCDRcdRelay.ControlStatus.ValueIDs.Command_Normal);
                    await Normal();
                    break;

                case HardwareCommands.FirmwareDownload:
                    cmndMsg.eventMessage.StateValueID = new EventStateValue.DCDSite.DownloadStatus(
                        EventStateValue.DCDSite.DownloadStatus.ValueIDs.FirmwareDownloading);
                    await FirmwareDownload();
                    break;
            }
        }

        /// <summary>
        /// Sets the field itself, so it can also be called directly with a message rather than only
        /// through ProcessCommand.
        /// </summary>
        public async Task FullDownload(CommandMessageEx cmndMsg)
        {
            this.cmndMsg = cmndMsg;

            await controllerObject.SetDeviceMap(false, cmndMsg);
            
            // download holidays & tps first
            if (cmndMsg.ObjectID > 0)
            {
                // Skipped when ObjectID is 0 or less, in which case download then fetches every
                // RCD of the controller.
                await controllerObject.HolidayMap.FullDownload(cmndMsg);
                await controllerObject.TimePeriodsMap.FullDownload(cmndMsg);
                controllerObject.SetDateTime(false);
            }

            await download(cmndMsg, Mode.Full, false, false);
        }

        async Task IncrementalDownload()
        {
            await controllerObject.SetDeviceMap(false, cmndMsg);

            if (cmndMsg.ObjectType == ObjectType.DCDRcd)
            {
                // For an RCD, DownloadRequirement only refreshes the device map, and no holidays,
                // time periods or outputs are sent.
                if (cmndMsg.CommandID == HardwareCommands.DownloadRequirement)
                {
                    return;
                }

                // ActivateTPTable skips the holiday and time-period downloads and goes straight to
                // the outputs.
                if (cmndMsg.ObjectID > 0 && cmndMsg.CommandID != HardwareCommands.ActivateTPTable)
                {
                    // download holidays & tps first
                    await controllerObject.HolidayMap.IncrementalDownload(cmndMsg);
                    await controllerObject.TimePeriodsMap.IncrementalDownload(cmndMsg);
                    controllerObject.SetDateTime(false);
                }
            }

            await download(cmndMsg, Mode.Incremental, false, false);
        }

        /// <summary>
        /// Reads the field, so after download has turned a relay message into its owning RCD, this
        /// requests the RCD's status.
        /// </summary>
        Task GetStatus()
        {
            return cmndMsg.RequestDeviceStatus(cmndMsg.ObjectID, cmndMsg.ObjectType, true);
        }

        public async Task Activate()
        {
            await download(cmndMsg, Mode.Full, true, false);
        }

        public async Task Deactivate()
        {
            await download(cmndMsg, Mode.Full, false, true);
        }

        /// <summary>
        /// Runs the three steps in order on the same message: a forced-on packet, a forced-off
        /// packet, then the configured packet followed by a status request.
        /// </summary>
        public async Task Pulse()
        {
            await Activate();
            await Deactivate();
            await Normal();
        }

        public async Task Normal()
        {
            await download(cmndMsg, Mode.Full, false, false);
            await GetStatus();
        }

        /// <summary>
        /// Resets relays 0 to 7 of one device with a single reused packet (one second, timezone
        /// 255, time-period activation), changing only bRelayNumber and bMode between sends.
        /// </summary>
        public async Task DeleteRcd(CommandMessageEx cmndMsg, int Address)
        {
            this.cmndMsg = cmndMsg;

            RCDRELAY rcdCmd = new RCDRELAY(controllerObject);

            rcdCmd.wSiteNumber = controllerObject.Config.Address;
            rcdCmd.bSeconds = 1;
            rcdCmd.bTimezone = 255;
            // Address is cast to the device byte as given, without Address2Board.
            rcdCmd.bDeviceNumber = (byte)Address;

            for(int relay = 0; relay < 8; relay++)
            {
                rcdCmd.bRelayNumber = (byte)relay;
                rcdCmd.bMode = RCDRELAY.Mode.TimePeriodActivation;
                // Device 100 relay 0 gets Supervisor mode instead, the same rule
                // deleteUnusedOutputs applies.
                if (Address == 100 && relay == 0)
                {
                    rcdCmd.bMode = RCDRELAY.Mode.Supervisor;
                }

                await SendPacket(rcdCmd);
            }
        }

        private async Task download(CommandMessageEx cmndMsg, Mode mode, bool activate, bool deactivate)
        {
            // The original ID and type are kept because the relay branch rewrites them on cmndMsg,
            // which is the same object as the field when called from the routines above, so later
            // calls on that message see the owning RCD.
            int objectID = cmndMsg.ObjectID;
            ObjectType typeID = cmndMsg.ObjectType;

            if (typeID == ObjectType.DCDRcdRelay)
            {
                // tunle jer output je logican, konvertujemo u fizican RCD
                cmndMsg.ObjectType = ObjectType.DCDRcd;
                // zato mu dajemo objectID od vlasnika
                cmndMsg.ObjectID = deviceMap.GetOwnerItemByObjectId(objectID, typeID).ObjectID;
                // In incremental mode this stops here when no relay on this controller is flagged
                // as updated.
                if (mode == Mode.Incremental && !deviceMap.IsAnyDeviceUpdated(controllerObject.ID, ObjectType.DCDRcdRelay))
                {
                    return;
                }
            }
            else
            {
                if (mode == Mode.Incremental && !deviceMap.IsAnyDeviceUpdated(controllerObject.ID, ObjectType.DCDRcd))
                {
                    return;
                }

                // Only the RCD path clears removed RCDs from the device map.
                await deleteUnusedRcd();
            }

            await controllerObject.SetDeviceMap(false, cmndMsg);
            
            // An ObjectID above 0 limits the query to that one RCD; otherwise null is passed in
            // its place.
            IList<DCDRcd> rcdSet = await sqlAccess.DCDRcds_GetListAsync(cmndMsg.ObjectID > 0 ? cmndMsg.ObjectID : (int?)null, default, default);

            // Output rows are narrowed to one relay only when the command originally targeted a
            // relay: relay object 42 passes 42 as the last argument, while RCD commands pass null
            // there.
            IList<DCDRcdDownloadInfo> outputSet = await sqlAccess.DCDRcds_GetDownloadInfoAsync(controllerObject.ID, cmndMsg.ObjectID > 0 ? cmndMsg.ObjectID : (int?)null,
                objectID > 0 && typeID == ObjectType.DCDRcdRelay ? objectID : (int?)null);

            foreach (DCDRcd rcd in rcdSet)
            {
                await deleteUnusedOutputs(rcd.Address);

                int rcdID = rcd.ID;

                // Rows are grouped by output ID so that all rows of one output, with their events
                // and reaction devices, go into a single packet.
                IEnumerable<IGrouping<int, DCDRcdDownloadInfo>> outputGroupSet =
                    from row in outputSet
                    where row.RCDID == rcdID
                    group row by row.ID into outputGroup
                    select outputGroup;

                foreach (IEnumerable<DCDRcdDownloadInfo> outputGroup in outputGroupSet)
                {
                    await downloadRelay(outputGroup, mode, activate, deactivate);
                }

                // Only an RCD command marks the RCD itself updated here, while relay commands are
                // marked per output inside downloadRelay.
                if (typeID == ObjectType.DCDRcd)
                {
                    await SetUpdateDevice(rcdID, ObjectType.DCDRcd, true);
                }
            }
        }

        /// <summary>
        /// Builds one packet from all rows of one output and sends it, returning true only when a
        /// packet was sent.
        /// </summary>
        private async Task<bool> downloadRelay(IEnumerable<DCDRcdDownloadInfo> outputGroup, Mode mode, bool activate, bool deactivate)
        {
            RCDRELAY rcdCmd = new RCDRELAY(this.controllerObject);
            rcdCmd.wSiteNumber = controllerObject.Config.Address;
            bool rcdUpdated = false;

            // Each group holds at least one row, so First has a row to read, and the RCD and
            // output IDs come from it.
            int RcdID = outputGroup.First().RCDID;
            int ID = outputGroup.First().ID;

            // In incremental mode, an output the device map does not flag as updated is skipped,
            // and false is returned without sending.
            if(mode != Mode.Incremental || deviceMap.IsDeviceUpdated(ID, ObjectType.DCDRcdRelay))
            {
                // The packet is not reset between rows: device, relay, mode and timing are
                // overwritten by each row, while the bEvents and bReactionDevices flags
                // accumulate.
                foreach (DCDRcdDownloadInfo row in outputGroup)
                {
                    rcdUpdated = true;

                    // The board number comes from Address2Board, e.g. address 3 gives 103. The
                    // byte cast wraps for results above 255.
                    int address = Address2Board(row.RCDAddress);
                    byte relayNumber = row.RelayNumber;

                    rcdCmd.bDeviceNumber = (byte)address;
                    rcdCmd.bRelayNumber = relayNumber;
                    // Converts by name, so row.Mode's name must match an RCDRELAY.Mode member or
                    // Enum.Parse throws.
                    rcdCmd.bMode = (RCDRELAY.Mode)Enum.Parse(typeof(RCDRELAY.Mode), row.Mode.ToString());
                    if (rcdCmd.bMode != RCDRELAY.Mode.Supervisor)
                    {
                        rcdCmd.bSeconds = row.TimeValue;
                        int timePeriodID = row.TimeZone;

                        // Activate forces time-period activation with timezone 0x00 and deactivate
                        // with 0xff; otherwise the row's time period is translated to its hardware
                        // ID.
                        if (activate)
                        {
                            rcdCmd.bMode = RCDRELAY.Mode.TimePeriodActivation;
                            rcdCmd.bTimezone = 0x00;
                        }
                        else if (deactivate)
                        {
                            rcdCmd.bMode = RCDRELAY.Mode.TimePeriodActivation;
                            rcdCmd.bTimezone = 0xff;
                        }
                        else
                        {
                            rcdCmd.bTimezone = timePeriodMap.TimePeroidID2HardwareID(timePeriodID);
                        }

                        // Mode value 0 and TimeActivation always send timezone 0, overriding the
                        // choices above.
                        if ((byte)rcdCmd.bMode == 0 || rcdCmd.bMode == RCDRELAY.Mode.TimeActivation)
                        {
                            rcdCmd.bTimezone = 0x00;
                        }

                        // Event and reaction-device flags are set only for a normal download, not
                        // for a forced on or off.
                        if (!(activate || deactivate))
                        {
                            int reactionIndex = (int)row.EventID;
                            // EventID is used directly as the bEvents index.
                            rcdCmd.bEvents[reactionIndex] = true;

                            int id = row.DeviceID;

                            // DeviceID is translated to a hardware index according to its device
                            // type, and any other type gives -1.
                            switch (row.DeviceTypeID)
                            {
                                case DCD.RcdRelayDeviceType.Door:
                                    id = deviceMap.iAccess2Millennium(id, ObjectType.DCDDoor);
                                    break;

                                case DCD.RcdRelayDeviceType.Input_Point:
                                    id = deviceMap.iAccess2Millennium(id, ObjectType.Input);
                                    break;

                                case DCD.RcdRelayDeviceType.Rcd:
                                    id = deviceMap.iAccess2Millennium(id, ObjectType.DCDRcd);
                                    break;

                                default:
                                    id = -1;
                                    break;
                            }

                            // A negative index, whether from an unknown type or a negative
                            // iAccess2Millennium result, adds no reaction device.
                            if (id >= 0)
                            {
                                rcdCmd.bReactionDevices[id] = true;
                            }
                        }
                    }
                    else
                    {
                        // Supervisor outputs get zero seconds and timezone and react to every
                        // device slot.
                        rcdCmd.bSeconds = 0;
                        rcdCmd.bTimezone = 0;
                        
                        for (int q = 0; q < rcdCmd.bReactionDevices.Length; q++)
                        {
                            rcdCmd.bReactionDevices[q] = true;
                        }
                    }
                }
            }

            if (rcdUpdated)
            {
                await SendPacket(rcdCmd);

                // Marks this output and its RCD updated in the device map once the packet is sent.
                await SetUpdateDevice(RcdID, ObjectType.DCDRcd, ID, ObjectType.DCDRcdRelay);
            }

            return rcdUpdated;
        }

        /// <summary>
        /// Sends a reset packet for each output the device map lists as removed under the RCD at
        /// rcdAddress, then records the removal in the map.
        /// </summary>
        protected async Task deleteUnusedOutputs(int rcdAddress)
        {
            IEnumerable<DeviceMapItem> query = deviceMap.GetRemovedDeviceList(controllerObject.ID, ObjectType.DCDRcdRelay).Where(item => item.OwnerAddress == rcdAddress);

            RCDRELAY ipcCmd = new RCDRELAY(controllerObject);
            // Same reset values as DeleteRcd: one second, timezone 255 and time-period activation.
            ipcCmd.bSeconds = 1;
            ipcCmd.bTimezone = 255;

            foreach (DeviceMapItem item in query)
            {
                ipcCmd.wSiteNumber = controllerObject.Config.Address;
                // The same Address2Board numbering as in downloadRelay applies here.
                ipcCmd.bDeviceNumber = (byte)Address2Board(item.OwnerAddress);
                ipcCmd.bRelayNumber = (byte)(item.DeviceAddress);
                ipcCmd.bMode = RCDRELAY.Mode.TimePeriodActivation;
                // Board 100 is address 0, so relay 0 of that RCD is reset to Supervisor instead.
                if (ipcCmd.bDeviceNumber == 100 && ipcCmd.bRelayNumber == 0)
                {
                    ipcCmd.bMode = RCDRELAY.Mode.Supervisor;
                }

                await SendPacket(ipcCmd);

                // update data for output old rcd table
                DeviceMapItem oldItem = deviceMap.GetOwnerItemByObjectId(item.ObjectID, ObjectType.DCDRcdRelay);
                // When an owner item is found, the RCD and output are marked updated together;
                // otherwise only the output entry is updated.
                if (oldItem != null)
                {
                    await SetUpdateDevice(oldItem.ObjectID, ObjectType.DCDRcd, item.ObjectID, ObjectType.DCDRcdRelay);
                }
                else
                {
                    await deviceMap.Update(controllerObject.ID, item.ObjectID, ObjectType.DCDRcdRelay);
                }
            }
        }

        protected async Task deleteUnusedRcd()
        {
            // Removed RCDs are only updated in the device map, and no packet is sent for them
            // here.
            IEnumerable<DeviceMapItem> removeList = deviceMap.GetRemovedDeviceList(controllerObject.ID, ObjectType.DCDRcd);
            foreach (DeviceMapItem item in removeList)
            {
                await deviceMap.Update(controllerObject.ID, item.ObjectID, ObjectType.DCDRcd);
            }
        }

        private async Task FirmwareDownload()
        {
            int hwID = deviceMap.iAccess2Millennium(cmndMsg.ObjectID, cmndMsg.ObjectType);
            // A negative hardware ID is reported as a disabled RCD, and a device whose version
            // compares below "1A" is refused.
            if (hwID < 0)
            {
                throw new DCDObjectException($"Rcd is disabled");
            }
            else if (controllerObject.CompareDeviceVersion(hwID, "1A") < 0)
            {
                throw new DCDObjectException($"Rdc not support firmware download");
            }

            byte[] filesForMessage = null;
            // File data is optional, and without it null is passed on to the controller.
            if (cmndMsg.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.FilesData))
            {
                filesForMessage = (byte[])cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.FilesData];
            }

            await controllerObject.FirmwareDownload(cmndMsg, (byte)hwID, filesForMessage);
        }

        /// <summary>
        /// Reverses Address2Board for boards 100 to 109 and 117 upward: 105 gives 5 and 119 gives
        /// 12.
        /// </summary>
        public static int Board2Address(int board)
        {
            if (board < 110)
            {
                return board - 100;
            }
            else
            {
                return board - 117 + 10; /* +10= 110-100 */
            }
        }

        /// <summary>
        /// Addresses 0 to 9 map to boards 100 to 109, and address 10 and above jump to 117, so 12
        /// gives 119 and no board 110 to 116 is produced.
        /// </summary>
        public static int Address2Board(int address)
        {
            if (address < 10)
            {
                return address + 100;
            }
            else
            {
                return address - 10 + 117; /* 117-110=7 */
            }
        }
    }
}
