/*
 * Turns controller reply transactions into application events: card reads, request-to-exit, reader
 * mode changes, door sensor changes, area changes and SIO communication changes. Each handler
 * receives the transaction by ref along with a timestamp. It resolves source_number to a mapped
 * device, trying a door first and then an elevator, or a region for areas. It then sends events
 * through the Event helpers using the shared _communicator and Company. Door sensor changes also
 * write an open status row through SqlConn, and elevators get door statuses translated by
 * GetElevatorStatus. SIO online state is cached per SIO number, so only a change reaches the doors
 * and elevators on that SIO.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue;
using GalleLin.Common.Mercury;
using GalleLin.Common.Map;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using Microsoft.Extensions.Logging;

namespace GalleLin.Communicators.MercuryCommunicator;

/// <summary>
/// Controller implementation class
/// </summary>
internal sealed partial class Controller
{
    /// <summary>
    /// Acr event
    /// </summary>
    private void _AcrEvent(ref SCPReplyTransaction tranEvent, DateTime dt)
    {
        // Dispatches on tran_type, then derives a status from tran_code. Every branch that sends
        // an event first replaces this DeviceMap with a lookup result.
        DeviceMap deviceMap = new(SqlConn);
        EventStateValue.Cardholder.AccessStatus.ValueIDs cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.NONE;
        EventStateValue.MercuryDoor.DoorStatus.ValueIDs doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.None;
        // Stays 0 when no cardholder is found, and 0 is then what the cardholder event carries.
        int cardholderObjectID = 0;

        // CardBcd and CoS are accepted but produce nothing. Any tran_type not listed also passes
        // through the switch with no effect.
        switch (tranEvent.tran_type)
        {
            case TransactionType.CardFull:
                {
                    // The id reported in the full card argument is used both as the raw id in the
                    // events and as a Cards_GetList filter.
                    long cardholderID = tranEvent.arg.c_full.cardholder_id;
                    // Only the first matching card is used, and its CardholderID becomes the
                    // object id for the cardholder event.
                    GalleLin.DataProvider.Models.MillenniumNet.Card? notLocked = SqlConn.Cards_GetList(null, null, null, cardholderID, null).FirstOrDefault();
                    if (notLocked != null)
                    {
                        cardholderObjectID = notLocked.CardholderID;
                    }

                    // Turns the code into a cardholder access status. System and SIO codes
                    // arriving with a full card transaction are mapped here too. Any unlisted code
                    // becomes NONE, and the event is still sent with NONE rather than dropped.
                    switch (tranEvent.tran_code)
                    {
                        case TranCode.Sys_SCPPowerUpDiagnostics:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.Startup;
                            break;
                        case TranCode.Sys_HostCommunicationsOffline:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.Communication_Offline;
                            break;
                        case TranCode.Sys_HostCommunicationsOnline:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.Communication_Online;
                            break;
                        case TranCode.Sys_TransactionCountExceedsThePresetLimit:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.TransactionOverflow;
                            break;
                        case TranCode.SioComm_Online_Normalconnection:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.SioCommunication_Online;
                            break;
                        case TranCode.SioComm_HexLoadReport_SernumIsAddressLoaded:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.Initialized;
                            break;
                        case TranCode.CardFull_RequestGranted_FacilityCodeVerifiedNotUsed:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.Normal;
                            break;
                        case TranCode.CardFull_RequestGranted_FacilityCodeVerifiedDoorUsed:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.Normal_Async;
                            break;
                        case TranCode.CardFull_AccessDenied_Timeout:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessDenied;
                            break;
                        case TranCode.CardFull_ReportingThatThisCardIsAboutToGetAccessGranted:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.Normal_PreviewMode;
                            break;
                        case TranCode.CardFull_AccessDeniedCountExceeded:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessOverflow;
                            break;
                        case TranCode.CardFull_AccessDenied_Denied:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessDenied;
                            break;

                        default:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.NONE;
                            break;
                    }

                    // The source number is looked up as a door first and as an elevator only when
                    // no door is mapped. The elevator result is then used whether or not it
                    // exists.
                    deviceMap = DeviceMap.GetItem(this, MercuryDeviceType.Door, tranEvent.source_number);

                    if (!deviceMap.IsExist)
                    {
                        deviceMap = DeviceMap.GetItem(this, MercuryDeviceType.Elevator, tranEvent.source_number);
                    }

                    // An SIO online code reported through a card transaction also sends a Normal
                    // door event, carrying the raw card id. It goes out before the cardholder
                    // event.
                    if (cardholderStatus == EventStateValue.Cardholder.AccessStatus.ValueIDs.SioCommunication_Online)
                    {
                        Event.Door.Send(this, deviceMap.ObjectID, cardholderID, Company, EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Normal, _communicator, dt);
                    }

                    // Sent for every code, including NONE. deviceMap.DeviceType tells the receiver
                    // whether ObjectID refers to a door or an elevator.
                    Event.CardHolder.Send(this, cardholderObjectID, cardholderID, deviceMap.DeviceType, deviceMap.ObjectID, Company, cardholderStatus, _communicator, dt);

                    // Example: card 1234, format 2, facility 10 on Scp 5 gives "Card:1234,
                    // CardFormat:2, FacilityCode:10 (5)".
                    string status = string.Format("Card:{0}, CardFormat:{1}, FacilityCode:{2} ({3})", cardholderID, tranEvent.arg.c_full.format_number, tranEvent.arg.c_full.facility_code, Scp);
                    _DoorLastCardStatusUpdate(deviceMap.ObjectID, status, dt);
                    break;
                }

            case TransactionType.CardID:
                {
                    // Card id transactions use their own code enumeration, so tran_code is
                    // reinterpreted as TranCodeCardID. Deactivated, not-yet-active and expired
                    // rejections all collapse into AccessDenied_Expired.
                    switch ((TranCodeCardID)tranEvent.tran_code)
                    {
                        case TranCodeCardID.Rejected_DeActivated:
                        case TranCodeCardID.Rejected_BeforeActivationDate:
                        case TranCodeCardID.Rejected_AfterExpirationDate:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessDenied_Expired;
                            break;

                        // An invalid time and a reader the card may never use both report as a
                        // schedule error.
                        case TranCodeCardID.Rejected_InvalidTime:
                        case TranCodeCardID.Rejected_NeverAllowedAtThisReader:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.SchedErr;
                            break;

                        case TranCodeCardID.Rejected_InvalidPin:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.InvalidPin;
                            break;

                        case TranCodeCardID.Rejected_APBViolation:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.SiteLockDown;
                            break;

                        // Granted variants follow one pattern here and for duress and full test:
                        // the NotUsed code maps to the preview-mode status and the Used code to
                        // the _Async status.
                        case TranCodeCardID.Granted_APBViolationNotUsed:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.SiteLockDown_PreviewMode;
                            break;

                        case TranCodeCardID.Granted_APBViolationUsed:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.SiteLockDown_Async;
                            break;

                        case TranCodeCardID.Rejected_DuressCodeDetected:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.Duress;
                            break;

                        case TranCodeCardID.Granted_DuressUsed:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.Duress_Async;
                            break;

                        case TranCodeCardID.Granted_DuressNotUsed:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.Duress_PrewieMode;
                            break;

                        case TranCodeCardID.Granted_FullTestNotUsed:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.FullAccessTest;
                            break;

                        case TranCodeCardID.Granted_FullTestUsed:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.FullAccessTest_Async;
                            break;

                        case TranCodeCardID.Rejected_NoSecondCardPresented:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.DualCustody;
                            break;

                        case TranCodeCardID.Rejected_OccupancyLimitReached:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.OccupLockout;
                            break;

                        case TranCodeCardID.Rejected_AreaIsNotEnabled:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.AreaNotAct;
                            break;

                        case TranCodeCardID.Rejected_UseLimit:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.UseLimitLockout;
                            break;

                        // Unlisted codes, including plain grants with no special condition, give
                        // NONE, which is still sent below.
                        default:
                            cardholderStatus = EventStateValue.Cardholder.AccessStatus.ValueIDs.NONE;
                            break;
                    }

                    // Unlike the full card branch, the cardholder object id comes from
                    // Card.GetCardHolderID rather than from a direct card list query.
                    cardholderObjectID = Card.GetCardHolderID(this, tranEvent.arg.c_id.cardholder_id);

                    deviceMap = DeviceMap.GetItem(this, MercuryDeviceType.Door, tranEvent.source_number);

                    if (!deviceMap.IsExist)
                    {
                        deviceMap = DeviceMap.GetItem(this, MercuryDeviceType.Elevator, tranEvent.source_number);
                    }

                    // Uses the same door-then-elevator lookup as the full card branch and always
                    // sends, even for NONE.
                    Event.CardHolder.Send(this, cardholderObjectID, tranEvent.arg.c_id.cardholder_id, deviceMap.DeviceType, deviceMap.ObjectID, Company, cardholderStatus, _communicator, dt);
                    // Example: card 1234, format 2 on Scp 5 gives "Card:1234, CardFormat:2 (5)".
                    // This format carries no facility code.
                    string status = string.Format("Card:{0}, CardFormat:{1} ({2})", tranEvent.arg.c_id.cardholder_id, tranEvent.arg.c_id.format_number, Scp);
                    _DoorLastCardStatusUpdate(deviceMap.ObjectID, status, dt);
                    break;
                }

            case TransactionType.REX:
                // Only codes the door converter maps to something other than None produce an
                // event. The door event passes 0 as the cardholder id.
                doorStatus = EventConvertor.Door.Rex.Convert(tranEvent.tran_code);

                if (doorStatus != EventStateValue.MercuryDoor.DoorStatus.ValueIDs.None)
                {
                    deviceMap = DeviceMap.GetItem(this, MercuryDeviceType.Door, tranEvent.source_number);

                    if (deviceMap.IsExist)
                    {
                        Event.Door.Send(this, deviceMap.ObjectID, 0, Company, doorStatus, _communicator, dt);
                    }
                    else
                    {
                        // For an elevator, the raw code is converted again with the elevator
                        // converter rather than translated from doorStatus.
                        deviceMap = DeviceMap.GetItem(this, MercuryDeviceType.Elevator, tranEvent.source_number);
                        Event.Elevator.Send(this, deviceMap.ObjectID, Company, EventConvertor.Elevator.Rex.Convert(tranEvent.tran_code), _communicator, dt);
                    }
                }
                break;

            case TransactionType.Acr:
                {
                    // Reader mode changes travel as a SecurityMode and use the Door.Send overload
                    // that takes a mode instead of a door status.
                    EventStateValue.MercuryDoor.SecurityMode.ValueIDs status = EventConvertor.Door.Acr.Convert(tranEvent.tran_code);

                    // A code the converter maps to None sends nothing for either device kind.
                    // Otherwise the door-then-elevator fallback matches the REX branch.
                    if (status != EventStateValue.MercuryDoor.SecurityMode.ValueIDs.None)
                    {
                        deviceMap = DeviceMap.GetItem(this, MercuryDeviceType.Door, tranEvent.source_number);

                        if (deviceMap.IsExist)
                        {
                            Event.Door.Send(this, deviceMap.ObjectID, Company, status, _communicator, dt);
                        }
                        else
                        {
                            deviceMap = DeviceMap.GetItem(this, MercuryDeviceType.Elevator, tranEvent.source_number);
                            Event.Elevator.Send(this, deviceMap.ObjectID, Company, EventConvertor.Elevator.Acr.Convert(tranEvent.tran_code), _communicator, dt);
                        }
                    }
                    break;
                }

            case TransactionType.CardBin:
                // Only the power-up code is acted on. It reports the door as StartUp with
                // cardholder 0, and only the door map is consulted.
                if (tranEvent.tran_code == TranCode.Sys_SCPPowerUpDiagnostics)
                {
                    deviceMap = DeviceMap.GetItem(this, MercuryDeviceType.Door, tranEvent.source_number);
                    Event.Door.Send(this, deviceMap.ObjectID, 0, Company, EventStateValue.MercuryDoor.DoorStatus.ValueIDs.StartUp, _communicator, dt);
                }
                break;

            case TransactionType.CardBcd:
            case TransactionType.CoS:
                break;
        }
    }

    /// <summary>
    /// Acr sensor event.
    /// </summary>
    private void _AcrSensor(ref SCPReplyTransaction tranEvent, DateTime dt)
    {
        // Acts only on CoSDoor transactions; any other type returns with no effect. Each
        // recognized code first writes a door open status to the database, then picks a
        // DoorStatus. That status is sent to a door or converted for an elevator.
        DeviceMap deviceMap = new(SqlConn);
        EventStateValue.MercuryDoor.DoorStatus.ValueIDs doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.None;

        if (tranEvent.tran_type == TransactionType.CoSDoor)
        {
            // Logs the raw door and access point fields before any decoding, so the bit values
            // behind each decision below can be traced.
            _logger.LogInformation("CoSDoor: TranCode:{0}, SourceNumber:{1}, DoorStatus:{2}, DoorPrior:{3}, AssessPointStatus:{4}, AccessPointPrior:{5}", tranEvent.tran_code, tranEvent.source_number, tranEvent.arg.door.door_status, tranEvent.arg.door.door_prior, tranEvent.arg.door.ap_status, tranEvent.arg.door.ap_prior);

            // Same door-then-elevator lookup as the card branches. Its DeviceType later decides
            // which event kind is sent.
            deviceMap = DeviceMap.GetItem(this, MercuryDeviceType.Door, tranEvent.source_number);

            if (!deviceMap.IsExist)
            {
                deviceMap = DeviceMap.GetItem(this, MercuryDeviceType.Elevator, tranEvent.source_number);
            }

            // Despite its name, doorClosed holds the whole door_status value. Only masked bits of
            // it and of apStatus drive the decisions below.
            int doorClosed = tranEvent.arg.door.door_status;
            int apStatus = tranEvent.arg.door.ap_status;

            switch (tranEvent.tran_code)
            {
                case TranCode.Sys_SCPPowerUpDiagnostics:
                    // Only the low two bits of ap_status count here. 0 means closed, and 1, 2 or 3
                    // mean opened. Example: ap_status 6 gives 6 & 3 = 2, so the row is written as
                    // Opened and doorStatus is Locked.
                    switch (apStatus & 3)
                    {
                        case 0:
                            _SetDoorOpenStatus(deviceMap.ObjectID, EventStateValue.MercuryDoor.DoorOpenStatus.ValueIDs.Closed, dt);
                            doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Closed; // * For ELEVATOR
                            break;
                        case 1:
                        case 2:
                        case 3:
                            _SetDoorOpenStatus(deviceMap.ObjectID, EventStateValue.MercuryDoor.DoorOpenStatus.ValueIDs.Opened, dt);
                            doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Locked;    // * For ELEVATOR
                            break;

                        default:
                            _logger.LogWarning(string.Format("ControllerThreadRepluTransaction._ReplyTranEvent().CoSDoor.tran_code_1: status {0} is unknown", apStatus & 3));
                            break;
                    }
                    break;

                case TranCode.Sys_HostCommunicationsOnline:
                    // Any nonzero low-two-bit value of ap_status counts as opened.
                    bool AP_OPENED = (apStatus & 3) != 0;

                    // Bit 0 of door_status selects between the error pair and the plain pair.
                    // Example: door_status 1 with ap_status 2 gives CloseError and Locked.
                    // Door_status 0 with ap_status 0 gives Closed and Closed.
                    if ((doorClosed & 1) != 0)      // OPEN/CLOSE-signal is present
                    {
                        if (AP_OPENED)
                        {
                            _SetDoorOpenStatus(deviceMap.ObjectID, EventStateValue.MercuryDoor.DoorOpenStatus.ValueIDs.CloseError, dt);
                            doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Locked;  // * For ELEVATOR
                        }
                        else
                        {
                            _SetDoorOpenStatus(deviceMap.ObjectID, EventStateValue.MercuryDoor.DoorOpenStatus.ValueIDs.OpenError, dt);
                            doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Unlocked;  // * For ELEVATOR
                        }
                    }
                    else
                    {
                        // OPEN/CLOSE-signal is absent
                        if (AP_OPENED)
                        {
                            _SetDoorOpenStatus(deviceMap.ObjectID, EventStateValue.MercuryDoor.DoorOpenStatus.ValueIDs.Opened, dt);
                            doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Open;
                        }
                        else
                        {
                            _SetDoorOpenStatus(deviceMap.ObjectID, EventStateValue.MercuryDoor.DoorOpenStatus.ValueIDs.Closed, dt);
                            doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Closed;// * For ELEVATOR
                        }
                    }
                    break;

                case TranCode.Sys_TransactionCountExceedsThePresetLimit:
                    // Here the whole ap_status is compared without masking. 4 gives AmendError,
                    // and 16 or 20 give ForceOpen. Any other value, such as 5, writes nothing and
                    // leaves doorStatus None, so nothing is sent.
                    switch (apStatus)
                    {
                        case 4 /*APW_APB_VIOLATION_A*/:
                            _SetDoorOpenStatus(deviceMap.ObjectID, EventStateValue.MercuryDoor.DoorOpenStatus.ValueIDs.OpenError, dt);
                            doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.AmendError;
                            break;

                        case 16 /*APW_FORCE_ALARM*/:
                        case 20 /*APW_DURESS_AND_FORCE_ALARM */:
                            _SetDoorOpenStatus(deviceMap.ObjectID, EventStateValue.MercuryDoor.DoorOpenStatus.ValueIDs.OpenError, dt);
                            doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.ForceOpen;
                            break;
                    }
                    break;

                case TranCode.SioComm_Online_Normalconnection:
                    // Online is written for every value. The low three bits of door_status then
                    // pick a communication status. 0, 1 and 7 leave None, so only the database row
                    // changes. Example: door_status 11 gives 11 & 7 = 3, which is
                    // Communication_Online_Emptied.
                    _SetDoorOpenStatus(deviceMap.ObjectID, EventStateValue.MercuryDoor.DoorOpenStatus.ValueIDs.Online, dt);

                    switch (doorClosed & 7)
                    {
                        case 2 /*DPM_MESSAGE_WAS_COMPLETED_BUTCAN_NOT_BE_EXECUTED*/:
                            doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Communication_Online_Execution;
                            break;
                        case 3 /*DPM_MESSAGE_WAS_SUCCESSFULLY_EXECUTED_BUT_QUEUE_WAS_NOT_EMPTIED*/:
                            doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Communication_Online_Emptied;
                            break;
                        case 4 /*DPM_WAS_UNABLE_TO_PARSE_AU_MESSAGE*/:
                            doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Communication_Online_Parse;
                            break;
                        case 5 /*DPM_WAS_ABLE_TO_PARSE_PART_OF_AU_MESSAGE*/:
                            doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Communication_Online_ParsePart;
                            break;
                        case 6 /*DPM_WAS_FUNCTIONALLY_COMPLETE_BUT_FLAG_WAS_SET*/:
                            doorStatus = EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Communication_Online_Hex;
                            break;
                    }
                    break;

                default:
                    // An unrecognized code is only logged. doorStatus stays None and nothing is
                    // written or sent.
                    _logger.LogWarning(string.Format("ControllerThreadRepluTransaction._ReplyTranEvent().CoSDoor: tran_code {0} is unknown", tranEvent.tran_code));
                    break;
            }

            // The event kind follows the resolved map's DeviceType. Elevators receive the door
            // status translated by GetElevatorStatus.
            if (doorStatus != EventStateValue.MercuryDoor.DoorStatus.ValueIDs.None)
            {
                if (deviceMap.DeviceType == MercuryDeviceType.Door)
                {
                    Event.Door.Send(this, deviceMap.ObjectID, 0, Company, doorStatus, _communicator, dt);
                }
                else if (deviceMap.DeviceType == MercuryDeviceType.Elevator)
                {
                    Event.Elevator.Send(this, deviceMap.ObjectID, Company, GetElevatorStatus(doorStatus), _communicator, dt);
                }
            }
        }
    }

    /// <summary>
    /// Translates each door status with a same-named elevator status. Normal, Normal_Async,
    /// Initialized, Duress_Async, Duress_PrewieMode and any value not listed give NONE. Every
    /// status _AcrSensor can produce has a named counterpart here.
    /// </summary>
    private EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs GetElevatorStatus(EventStateValue.MercuryDoor.DoorStatus.ValueIDs val)
    {
        EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs res = EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs.NONE;

        switch (val)
        {
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Locked: res = EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs.Locked; break;
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Closed: res = EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs.Closed; break;
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Open: res = EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs.Open; break;
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Communication_Online_ParsePart: res = EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs.Communication_Online_ParsePart; break;
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Communication_Online_Execution: res = EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs.Communication_Online_Execution; break;
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Communication_Online_Hex: res = EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs.Communication_Online_Hex; break;
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Communication_Online_Parse: res = EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs.Communication_Online_Parse; break;
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Communication_Online_Emptied: res = EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs.Communication_Online_Emptied; break;
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.AmendError: res = EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs.AmendError; break;
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.ForceOpen: res = EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs.ForceOpen; break;
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Unlocked: res = EventStateValue.MercuryElevator.ElevatorStatus.ValueIDs.Unlocked; break;

            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Normal:
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Normal_Async:
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Initialized:
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Duress_Async:
            case EventStateValue.MercuryDoor.DoorStatus.ValueIDs.Duress_PrewieMode:
                break;
        }

        return res;
    }

    /// <summary>
    /// Only Area transactions are handled. Any exception from the lookup or the send is logged with
    /// the region source number and then swallowed, so the caller keeps going.
    /// </summary>
    private void _AreaEvent(ref SCPReplyTransaction tranEvent, DateTime dt)
    {
        try
        {
            if (tranEvent.tran_type == TransactionType.Area)
            {
                // The code is cast straight to the region status enum, so the two numberings must
                // stay aligned.
                EventStateValue.MercuryRegion.RegionStatus.ValueIDs regionStatus = (EventStateValue.MercuryRegion.RegionStatus.ValueIDs)tranEvent.tran_code;
                DeviceMap deviceMap = DeviceMap.GetItem(this, MercuryDeviceType.Region, tranEvent.source_number);
                Event.Region.Send(deviceMap.ObjectID, this, regionStatus, _communicator, dt);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "_ReplyTranEvent().Area: RegionId={0}", tranEvent.source_number);
        }
    }

    private void _SioCommunication(ref SCPReplyTransaction tranEvent, DateTime dt)
    {
        // The status is a direct cast of tran_code. tran_type is checked only for the invalid
        // identification case; the other cases act whatever the type is.
        SioCommTranCode status = (SioCommTranCode)tranEvent.tran_code;

        switch (status)
        {
            case SioCommTranCode.InvalidIdentification:
                // Acts only for SIO communication transactions and a nonzero _oemCode. The
                // controller event goes out before Offline() is called.
                if (tranEvent.tran_type == TransactionType.SioComm && _oemCode != 0)
                {
                    Event.Controller.Send(this, EventStateValue.MercuryController.CommunicationStatus.ValueIDs.InvalidIdentification, _communicator, dt);

                    Offline();
                }
                break;

            case SioCommTranCode.HexLoadReport:
                // A ser_num of -1 triggers a status request for this Scp. A failed Driver.Command
                // throws InvalidOperationException out of this handler, with Channel, Scp and
                // State in the message.
                if (tranEvent.ser_num == -1)
                {
                    SCP_CMND cmnd = default;
                    cmnd.command = CommandType.ScpStatusRequest;
                    cmnd.cu.idrq.scp_number = Scp;

                    if (!Driver.Command(ref cmnd, Scp))
                    {
                        throw new InvalidOperationException(string.Format("Controller command Status Request is failed. Channel {0}, Scp {1}, State {2}.", Channel, Scp, State));
                    }
                }
                break;

            case SioCommTranCode.Timeout:
                // Timeout and Online both go through SetSioCommunicationStatus, which suppresses
                // repeated reports of the same state.
                SetSioCommunicationStatus(tranEvent.source_number, false, dt);
                break;

            case SioCommTranCode.Online:
                SetSioCommunicationStatus(tranEvent.source_number, true, dt);
                break;

            // An overlong command and any unlisted code are ignored.
            case SioCommTranCode.CommandToLong:
                break;
        }
    }

    /// <summary>
    /// Nothing happens when the cached state for this SIO already equals isOnline. A first report
    /// for an unseen SIO always sends. Example: Online for SIO 2 twice sends only once, and a later
    /// Timeout sends offline.
    /// </summary>
    private void SetSioCommunicationStatus(int sioNumber, bool isOnline, DateTime dt)
    {
        bool v;

        if (SioCommunicationStatus.TryGetValue(sioNumber, out v) && isOnline == v)
        {
            return;
        }

        // The cache is updated before the events go out. If a send throws, the new state is
        // already stored and will not be resent for a repeat report.
        SioCommunicationStatus[sioNumber] = isOnline;

        // Every mapped door and every mapped elevator wired to this SIO gets its own online or
        // offline event.
        foreach (DeviceMap deviceMap in DeviceMap.GetItems(this, MercuryDeviceType.Door).Where((d) => d.Sio == sioNumber))
        {
            Event.Door.Send(this, deviceMap.ObjectID, Company, isOnline, _communicator, dt);
        }

        foreach (DeviceMap deviceMap in DeviceMap.GetItems(this, MercuryDeviceType.Elevator).Where((d) => d.Sio == sioNumber))
        {
            Event.Elevator.Send(this, deviceMap.ObjectID, Company, isOnline, _communicator, dt);
        }
    }

    private void _DoorLastCardStatusUpdate(int doorObjectID, string status, DateTime dt)
    {
    }

    private void _SetDoorOpenStatus(int doorObjectID, EventStateValue.MercuryDoor.DoorOpenStatus.ValueIDs value, DateTime dt)
    {
        // Stores the value cast to short as the SensorSupervisory status of a MercuryDoor object,
        // stamped with the event time. _AcrSensor also passes elevator object ids here when the
        // source was mapped to an elevator.
        SqlConn.ObjectStatus_Update(doorObjectID, (EventStateIDs)DoorMercury.SensorSupervisory.ID, ObjectType.MercuryDoor, (short)value, dt);
    }
}
