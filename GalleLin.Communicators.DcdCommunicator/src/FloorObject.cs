/*
 * Drives the floor relays of one controller: ProcessCommand stamps the event message and routes
 * each command to a download, override, lockdown or card-check handler. Downloads first clear the
 * relays of floors removed from the device map. They then send a SENDACCESSPOINTRELAYS packet for
 * each floor under every site that is not offline, and ask each site they touched for its status.
 * Override, remote unlock, lockdown and card checks act on the single floor named by the command
 * and read it from the cmndMsg field, which ProcessCommand and Download set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.DataProvider;
using GalleLin.Common;
using GalleLin.ServerCommon;
using GalleLin.DataProvider.Models.MillenniumNet;
using static GalleLin.Common.EventStateValue.DCDSite;
using static GalleLin.Common.EventStateValue.DCDFloor;
using GalleLin.Communicators.DcdCommunicator.Driver;
using static GalleLin.Common.EventStateValue.Cardholder;
using GalleLin.Common.DCD;
using ControlStatus = GalleLin.Common.EventStateValue.DCDFloor.ControlStatus;

namespace GalleLin.Communicators.DcdCommunicator
{
    internal class FloorObject : DCDObject
    {
        public FloorObject(ControllerObject controllerObject)
            : base(controllerObject)
        {

        }

        /// <summary>
        /// Full sends every floor of each online site; Incremental returns early when no floor is
        /// marked updated and otherwise sends only the updated floors, then runs the
        /// elevator-control incremental download.
        /// </summary>
        enum Mode
        {
            Full, Incremental
        }

        /// <summary>
        /// Stores the message in the field the private handlers read, stamps the event time, and
        /// sets the event's StateValueID before awaiting the handler. A CommandID with no case only
        /// gets the time stamp and the stored field.
        /// </summary>
        public override async Task ProcessCommand(CommandMessageEx cmndMsg)
        {
            this.cmndMsg = cmndMsg;
            cmndMsg.eventMessage.Time = DateTime.Now;
            switch (cmndMsg.CommandID)
            {
                // FirmwareDownload, INCREMENTAL_DOWNLOAD_DATA and UPDATE_DATABASE all run
                // IncrementalDownload. Only the reported download status differs.
                case HardwareCommands.FirmwareDownload:
                    cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.Started);
                    await IncrementalDownload(cmndMsg);
                    return;
                case HardwareCommands.FULL_DOWNLOAD_DATA:
                    cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.Full);
                    await FullDownload(cmndMsg);
                    return;
                case HardwareCommands.INCREMENTAL_DOWNLOAD_DATA:
                    cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.Extended);
                    await IncrementalDownload(cmndMsg);
                    return;
                case HardwareCommands.UPDATE_DATABASE:
                    cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.Partial);
                    await IncrementalDownload(cmndMsg);
                    return;
                case HardwareCommands.Floor_None:
                    cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_None);
                    await None();
                    return;
                case HardwareCommands.Floor_Lock:
                    cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_Lock);
                    await Lock();
                    return;
                case HardwareCommands.Floor_Unlock:
                    cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_Unlock);
                    await Unlock();
                    return;
                case HardwareCommands.Floor_RemoteUnlock:
                    cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_RemoteUnlock);
                    await RemoteUnlock();
                    return;
                case HardwareCommands.Floor_Lockdown:
                    cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_Lockdown);
                    await Lockdown();
                    return;
                case HardwareCommands.Floor_UnLockdown:
                    cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.Command_UnLockdown);
                    await UnLockdown();
                    return;
                // These three card events share one handler and differ only in the
                // momentary-unlock status they report.
                case HardwareCommands.CARDHOLDER_FENRIVEX_CARD_LOGG_EVENT:
                    cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.MOMENTARY_UNLOCK);
                    await FENRIVEXMomentary();
                    return;
                case HardwareCommands.ALARM_CARD_OR_PIN_ACCESS_DENIED_EVENT:
                    cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.PIN_MOMENTARY_UNLOCK);
                    await FENRIVEXMomentary();
                    return;
                case HardwareCommands.CARDHOLDER_FENRIVEX_ACCESS_VERIFIED:
                    cmndMsg.eventMessage.StateValueID = new ControlStatus(ControlStatus.ValueIDs.VERIFIED_MOMENTARY_UNLOCK);
                    await FENRIVEXMomentary();
                    return;

            }
        }

        /// <summary>
        /// For a command naming one updated floor (and not INCREMENTAL_DOWNLOAD_DATA), the holiday,
        /// time-period and access-level incremental downloads run first and in that order, so those
        /// tables are sent before the floor relays.
        /// </summary>
        public async Task IncrementalDownload(CommandMessageEx cmndMsg)
        {
            if (cmndMsg.ObjectType == ObjectType.DCDFloor && cmndMsg.ObjectID > 0 &&
                cmndMsg.CommandID != HardwareCommands.INCREMENTAL_DOWNLOAD_DATA &&
                deviceMap.IsDeviceUpdated(cmndMsg.ObjectID, ObjectType.DCDFloor))
            {
                await controllerObject.HolidayMap.IncrementalDownload(cmndMsg);
                await controllerObject.TimePeriodsMap.IncrementalDownload(cmndMsg);
                await controllerObject.AccessLevelMap.IncrementalDownload(cmndMsg);
            }
            await Download(cmndMsg, Mode.Incremental);
        }

        public async Task FullDownload(CommandMessageEx cmndMsg)
        {
            await Download(cmndMsg, Mode.Full);
        }

        /// <summary>
        /// The shared download path. The field is set again here because FullDownload and
        /// IncrementalDownload are public and can be called without ProcessCommand.
        /// </summary>
        private async Task Download(CommandMessageEx cmndMsg, Mode mode)
        {
            this.cmndMsg = cmndMsg;
            // Removed floors are cleared on every call, including an incremental one that then
            // returns because no floor is updated.
            await deleteUnusedFloors();
            if (mode == Mode.Incremental && !deviceMap.IsAnyDeviceUpdated(controllerObject.ID, ObjectType.DCDFloor))
            {
                return;
            }
            // Walks the sites on this controller; a site whose map state is Offline gets no relay
            // packets and no status request.
            foreach (var mapItem in deviceMap.GetExistedDeviceList(controllerObject.ID, ObjectType.DCDSite))
            {
                if (mapItem.State != DeviceMapItem.DeviceState.Offline)
                {
                    IList<GalleLin.DataProvider.Models.MillenniumNet.DCDFloor> res;
                    // A site command fetches all floors of each site and then skips the sites
                    // other than the one named, unless ObjectID is 0 or less. Any other command
                    // filters by floor ID when it is positive, so only the site owning that floor
                    // returns rows.
                    if (cmndMsg.ObjectType == ObjectType.DCDSite)
                    {
                        res = await sqlAccess.DCDFloors_GetListAsync(siteID: mapItem.ObjectID);
                        if (cmndMsg.ObjectID > 0 && cmndMsg.ObjectID != mapItem.ObjectID)
                            continue;
                    }
                    else
                    {
                        res = await sqlAccess.DCDFloors_GetListAsync(ID: (cmndMsg.ObjectID <= 0 ? null : cmndMsg.ObjectID), siteID: mapItem.ObjectID);
                    }
                    var isStatusNeeded = false;
                    foreach (var row in res)
                    {
                        var floorID = row.ID;
                        // In incremental mode a floor not flagged as updated is skipped. Example:
                        // three floors with only floor 7 updated gives one relay packet.
                        if (mode == Mode.Incremental && !deviceMap.IsDeviceUpdated(floorID, ObjectType.DCDFloor))
                        {
                            continue;
                        }
                        isStatusNeeded = true;
                        await downloadRelay(row, LockdownMode.Off);
                    }
                    // The site's status is requested once, after its relays, and only if at least
                    // one relay packet was sent for it.
                    if (isStatusNeeded)
                    {
                        await cmndMsg.RequestDeviceStatus(mapItem.ObjectID, ObjectType.DCDSite);
                    }
                }
            }
            var elevatorControlObject = new ElevatorControlObject(controllerObject);
            // The elevator-control object runs only for incremental downloads; a full download
            // does not reach it.
            if (mode == Mode.Incremental)
            {
                await elevatorControlObject.IncrementalDownload(cmndMsg);
            }
        }

        enum LockdownMode { Off, On };

        /// <summary>
        /// Builds one relay packet for a floor. The first relay comes from the floor row and the
        /// second relay is always given fixed values. The floor is then passed to SetUpdateDevice
        /// with its owning site.
        /// </summary>
        private async Task downloadRelay(DCDFloor floorRow, LockdownMode lockdowndMode)
        {
            var cmnd = new SENDACCESSPOINTRELAYS(controllerObject);
            cmnd.wSiteNumber = controllerObject.Config.Address;
            int floorID = floorRow.ID;
            // The access point number is the floor's hardware number from the device map,
            // truncated to a byte.
            cmnd.bAccessPointNumber = (byte)deviceMap.iAccess2Millennium(floorID, ObjectType.DCDFloor);
            // The row's time period ID is translated to the controller's hardware ID through
            // timePeriodMap.
            cmnd.bTimezone1 = timePeriodMap.TimePeroidID2HardwareID(floorRow.ActiveTimePeriodID);
            cmnd.bMode1 = (FirstRelayMode)floorRow.RelayMode;
            cmnd.bTime1 = floorRow.SecondsActive;
            // Lockdown On replaces the row's first-relay settings with the same fixed values that
            // deleteUnusedFloors writes to a removed floor. Off leaves the row's values as they
            // are.
            if (lockdowndMode == LockdownMode.On)
            {
                cmnd.bMode1 = 0;
                cmnd.bTimezone1 = 0xff;
                cmnd.bTime1 = 0;
            }
            cmnd.bTimezone2 = 0xff;
            cmnd.bMode2 = 0;
            cmnd.bTime2 = 0;
            // Unlike deleteUnusedFloors, which uses BothRelayActivation, a live floor uses
            // FirstRelayActivation.
            cmnd.bProhibitRelayOnREX = SENDACCESSPOINTRELAYS.RexMode.FirstRelayActivation;
            cmnd.bInputDoorAjar = false;
            cmnd.bTimezoneREXHistory = 0;
            cmnd.bTimezoneAll = 0xff;
            cmnd.bElevatorRelay = true;
            await SendPacket(cmnd);
            // Looks up the owning site after the packet is sent, so SetUpdateDevice runs only if
            // SendPacket returned.
            var owner = deviceMap.GetOwnerItemByObjectId(floorID, ObjectType.DCDFloor);
            await SetUpdateDevice(owner.ObjectID, ObjectType.DCDSite, floorID, ObjectType.DCDFloor);
        }

        enum FENRIVEXError
        {
            /// <summary>
            /// The declaration order is part of the logic: the comparison in FENRIVEXMomentary ranks
            /// Success below InvalidTime, Inactive and Unknown.
            /// </summary>
            Success, InvalidTime, Inactive, Unknown
        }

        /// <summary>
        /// Checks the cardholder's cards named in the command and remote-unlocks the floor on the
        /// first card that passes. Any other outcome ends in a DCDObjectException, so a failed
        /// check reaches the caller as an error.
        /// </summary>
        private async Task FENRIVEXMomentary()
        {
            // CardIDs and CardholderID must be present in AdditionalParameters with these exact
            // types; the casts throw otherwise.
            var cardIDs = (int[])cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.CardIDs];
            var cardholderID = (int)cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.CardholderID];
            FENRIVEXError result = FENRIVEXError.Unknown;
            int? id = null;
            // With exactly one card ID the query is narrowed to that card. With more, all of the
            // cardholder's cards are fetched and filtered by the list below. An empty list matches
            // nothing and ends as Unknown.
            if (cardIDs.Length == 1)
                id = cardIDs[0];
            var rows = await sqlAccess.Cards_GetListAsync(cardholdersID: cardholderID, id: id);
            cmndMsg.eventMessage.OriginID = cardholderID;
            cmndMsg.eventMessage.OriginTypeID = ObjectType.Cardholder;
            foreach (var row in rows.Where(r => cardIDs.Contains(r.ID)))
            {
                var tempResult = await FENRIVEXMomentary(row);
                // Lower FENRIVEXError values are better outcomes. The best result across all matching
                // cards is kept, and the card number and facility code recorded are from the card
                // that gave it.
                if (tempResult < result)
                {
                    cmndMsg.eventMessage.CardNumber = row.EncodedCardNumber;
                    cmndMsg.eventMessage.FacilityCode = row.FacilityCode;
                    result = tempResult;
                    if (result == FENRIVEXError.Success)
                    {
                        // The cloned access-granted event swaps roles: the cardholder becomes the
                        // object and the floor becomes the origin.
                        var em = cmndMsg.eventMessage.Clone();
                        em.ObjectID = em.OriginID;
                        em.ObjectTypeID = em.OriginTypeID;
                        em.OriginID = cmndMsg.ObjectID;
                        em.OriginTypeID = cmndMsg.ObjectType;
                        em.StateValueID = new AccessStatus(AccessStatus.ValueIDs.AccessGranted);
                        // The unlock is sent before the event. If RemoteUnlock throws, for example
                        // because the ECU is disabled, no access-granted event is sent.
                        await RemoteUnlock();
                        em.SendEvent();
                        // No further cards are checked once one succeeds, because nothing ranks
                        // above Success.
                        break;
                    }
                }
            }
            // Success falls through without throwing. Each other result throws with its own
            // message.
            switch (result)
            {
                case FENRIVEXError.InvalidTime: throw new DCDObjectException("Invalid time");
                case FENRIVEXError.Inactive: throw new DCDObjectException("Card is inactive");
                case FENRIVEXError.Unknown: throw new DCDObjectException("Unknown card");
            }
        }

        /// <summary>
        /// Rates one card: first its active flag and date window against local time, then its floor
        /// access-level time periods at controller time.
        /// </summary>
        private async Task<FENRIVEXError> FENRIVEXMomentary(GalleLin.DataProvider.Models.MillenniumNet.Card card)
        {
            var now = DateTime.Now;
            // A missing activation or expiration date counts as inactive. The window includes the
            // activation instant and excludes the expiration instant, so a card expiring exactly
            // now is Inactive.
            if (!card.Active || card.ActivationDate == null || card.ActivationDate.Value > now || card.ExpirationDate == null || card.ExpirationDate.Value <= now)
            {
                return FENRIVEXError.Inactive;
            }
            // Uses the command's Time, not the event time set in ProcessCommand, converted to
            // controller-local time.
            var controllerTime = controllerObject.LocalTimeToControllerTime(cmndMsg.Time);
            int[] ids = await sqlAccess.Cards_GetAclTimePeriodListAsync(card.ID, cmndMsg.ObjectID, cmndMsg.ObjectType, cmndMsg.HardwareType, AccessLevelObjectType.Floor, controllerTime);
            // One active time period among the card's floor access-level periods is enough for
            // Success. No IDs or no active ones gives InvalidTime.
            if (ids.Where(row => DcdCommunicator.Instance.TimePeriodManager.IsActive(row, cmndMsg.HardwareType, controllerTime, controllerObject.Config.TenantID)).Any()) return FENRIVEXError.Success;
            return FENRIVEXError.InvalidTime;
        }

        /// <summary>
        /// Clears any override; the hour count is 0 because no duration applies.
        /// </summary>
        private Task None()
        {
            return SetOverride(OVERRIDE.OverrideMode.None, 0);
        }
        /// <summary>
        /// Without an Hours parameter the lock lasts 24 hours. Convert.ToByte throws
        /// OverflowException for values outside 0 to 255.
        /// </summary>
        private Task Lock()
        {
            byte hour = 24;
            if (cmndMsg.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.Hours))
            {
                hour = Convert.ToByte(cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.Hours]);
            }
            return SetOverride(OVERRIDE.OverrideMode.Locked, hour);
        }
        /// <summary>
        /// Same as Lock with the Unlocked mode, including the 24-hour default and byte range.
        /// </summary>
        private Task Unlock()
        {
            byte hour = 24;
            if (cmndMsg.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.Hours))
            {
                hour = Convert.ToByte(cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.Hours]);
            }
            return SetOverride(OVERRIDE.OverrideMode.Unlocked, hour);
        }
        /// <summary>
        /// Sends a remote unlock for the command's floor, refusing before anything is sent when its
        /// owning ECU has no hardware number.
        /// </summary>
        private async Task RemoteUnlock()
        {
            REMOTEUNLOCK cmd = new REMOTEUNLOCK();
            cmd.wSiteNumber = controllerObject.Config.Address;
            cmd.bDeviceNumber = (byte)deviceMap.iAccess2Millennium(cmndMsg.ObjectID, ObjectType.DCDFloor);
            DeviceMapItem owner = deviceMap.GetOwnerItemByObjectId(cmndMsg.ObjectID, ObjectType.DCDFloor);
            if (deviceMap.iAccess2Millennium(owner.ObjectID, owner.ObjectTypeID) < 0)
                throw new Exception(string.Format("ECU {0} is disabled", deviceMap.GetObjectName(owner.ObjectID, owner.ObjectTypeID)));
            // The owner is marked with SetUpdateDevice(false) before the packet goes out, then the
            // owner's status is requested afterwards.
            await SetUpdateDevice(owner.ObjectID, owner.ObjectTypeID, false);
            await SendPacket(cmd);
            await RequestFloorStatus(cmndMsg);
        }
        /// <summary>
        /// Writes a timed override to the floor's primary relay. It uses the same ECU check, owner
        /// marking and status request order as RemoteUnlock.
        /// </summary>
        private async Task SetOverride(OVERRIDE.OverrideMode Mode, byte Hours)
        {
            OVERRIDE cmd = new OVERRIDE();
            cmd.wSiteNumber = controllerObject.Config.Address;
            cmd.bDeviceNumber = (byte)deviceMap.iAccess2Millennium(cmndMsg.ObjectID, ObjectType.DCDFloor);
            cmd.bMode = Mode;
            cmd.bHours = Hours;
            cmd.bRelay = OVERRIDE.Relay.Primary;
            DeviceMapItem owner = deviceMap.GetOwnerItemByObjectId(cmndMsg.ObjectID, ObjectType.DCDFloor);
            if (deviceMap.iAccess2Millennium(owner.ObjectID, owner.ObjectTypeID) < 0)
                throw new Exception(string.Format("ECU {0} is disabled", deviceMap.GetObjectName(owner.ObjectID, owner.ObjectTypeID)));
            await SetUpdateDevice(owner.ObjectID, owner.ObjectTypeID, false);
            await SendPacket(cmd);
            await RequestFloorStatus(cmndMsg);
        }

        /// <summary>
        /// Requests the status of the site owning the floor, passing true; nothing is requested
        /// when the floor has no owner in the map.
        /// </summary>
        private async Task RequestFloorStatus(CommandMessageEx cmndMsg)
        {
            DeviceMapItem owner = deviceMap.GetOwnerItemByObjectId(cmndMsg.ObjectID, ObjectType.DCDFloor);
            if (owner != null)
                await cmndMsg.RequestDeviceStatus(owner.ObjectID, ObjectType.DCDSite, true);
        }

        /// <summary>
        /// Clears the relay of each floor the device map lists as removed for this controller, then
        /// updates the map for that floor.
        /// </summary>
        private async Task deleteUnusedFloors()
        {
            var deletedFloorsList = deviceMap.GetRemovedDeviceList(controllerObject.ID, ObjectType.DCDFloor);
            foreach (var floor in deletedFloorsList)
            {
                SENDACCESSPOINTRELAYS relayCmd = new SENDACCESSPOINTRELAYS(controllerObject);
                relayCmd.wSiteNumber = controllerObject.Config.Address;
                // The removed floor's relay, from its map row: iAccess2Millennium finds no removed item.
                relayCmd.bAccessPointNumber = (byte)controllerObject.EcuMap.GetFloorAddress(floor.OwnerAddress, floor.DeviceAddress);
                relayCmd.bTimezone1 = 0xff;
                relayCmd.bMode1 = 0;
                relayCmd.bTime1 = 0;
                relayCmd.bTimezone2 = 0xff;
                relayCmd.bMode2 = 0;
                relayCmd.bTime2 = 0;
                relayCmd.bProhibitRelayOnREX = SENDACCESSPOINTRELAYS.RexMode.BothRelayActivation;
                relayCmd.bInputDoorAjar = false;
                relayCmd.bTimezoneREXHistory = 0;
                relayCmd.bTimezoneAll = 0xff;
                relayCmd.bElevatorRelay = true;
                await SendPacket(relayCmd);
                // When the removed floor still has an owning site it goes through SetUpdateDevice
                // like a live floor; otherwise only the controller-level map entry is updated.
                DeviceMapItem owner = deviceMap.GetOwnerItemByObjectId(floor.ObjectID, ObjectType.DCDFloor);
                if (owner != null)
                    await SetUpdateDevice(owner.ObjectID, ObjectType.DCDSite, floor.ObjectID, ObjectType.DCDFloor);
                else
                    await deviceMap.Update(controllerObject.ID, floor.ObjectID, ObjectType.DCDFloor);
            }
        }

        /// <summary>
        /// Lockdown rewrites the floor's relay with the fixed first-relay values; UnLockdown
        /// downloads the row's own settings again.
        /// </summary>
        private Task Lockdown()
        {
            return SetLockdown(LockdownMode.On);
        }

        private Task UnLockdown()
        {
            return SetLockdown(LockdownMode.Off);
        }

        private async Task SetLockdown(LockdownMode lockdowndMode)
        {
            // The floor must exist on this controller: First throws InvalidOperationException when
            // the query returns no row.
            var row = (await sqlAccess.DCDFloors_GetListAsync(ID: cmndMsg.ObjectID, controllerID: controllerObject.ID)).First();
            await downloadRelay(row, lockdowndMode);
        }
    }
}
