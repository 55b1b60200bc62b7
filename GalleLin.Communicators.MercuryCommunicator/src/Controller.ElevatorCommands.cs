/*
 * Runs elevator and floor commands for one controller and tracks one controller-level command,
 * such as a download, reset or online/offline change, with a time limit. Each elevator or floor
 * command first reports an "executing" event. It then builds an Elevator, takes the tag returned
 * by its method from _RootCmndTag and attaches the grant and reject statuses for that command. Any
 * exception becomes an error event and is logged only while the controller is online. The
 * controller-level command is tracked under _syncControllerCommand: start stores the status,
 * resets _evv and arms a 120-second one-shot timer, and either completion or the timer's failure
 * path reports, clears the status, drops the timer and sets _evv.
 */
using System;

using System.Threading;
using System.Net.Sockets;

using ClHelpers;

using Microsoft.Extensions.Logging;

using System.Linq;

using GalleLin.Common;
using static GalleLin.Common.EventStateValue;
using static GalleLin.Common.EventStateValue.MercuryController;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon.Interfaces;

using ElevatorControlStatus = GalleLin.Common.EventStateValue.MercuryElevator.ControlStatus;
using FloorControlStatus = GalleLin.Common.EventStateValue.MercuryFloor.ControlStatus;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary> информация о контроллере </summary>
    internal sealed partial class Controller
    {
        /// <summary>
        /// Dispatches one elevator command by CommandID; parentTag is used only by the download
        /// branch. stateTag stays null until an elevator call returns, so the catch blocks clear a
        /// tag only if one was already obtained.
        /// </summary>
        private void _ElevatorCmnd(CommandMessage cmndMsg, Tag parentTag)
        {
            Tag stateTag = null;
            switch (cmndMsg.CommandID)
            {
                //----------------------------
                //             LIFT
                //----------------------------
                case HardwareCommands.Elevator_Normal:
                {
                    try
                    {
                        // The executing event carries the requesting SenderID, while every error
                        // event in this method passes -1 instead.
                        Event.Elevator.Send(this, cmndMsg.ObjectID, Company, ElevatorControlStatus.ValueIDs.LiftNormalExecuting, _communicator, DateTime.Now, cmndMsg.SenderID);

                        // Here the message's ObjectID is used directly as the elevator identifier;
                        // the floor commands below take it from the database row instead.
                        var elevator = new Elevator(this, cmndMsg.ObjectID);

                        stateTag = elevator.Normal(_RootCmndTag);

                        // The tag carries both outcomes: the Ok status for a granted reply and the
                        // Error status for a rejected one.
                        stateTag.GrantMsg = new ElevatorControlStatus(ElevatorControlStatus.ValueIDs.LiftNormalOk);
                        stateTag.RejectMsg = new ElevatorControlStatus(ElevatorControlStatus.ValueIDs.LiftNormalError);
                    }
                    catch (Exception exc)
                    {
                        // Reached when building the elevator, issuing the command or setting the
                        // tag messages throws, so a failed send is reported as LiftNormalError
                        // rather than left as executing.
                        Event.Elevator.Send(this, cmndMsg.ObjectID, Company, ElevatorControlStatus.ValueIDs.LiftNormalError, _communicator, DateTime.Now, -1);

                        // Errors are logged only while online, so failures on an offline
                        // controller still raise the error event but leave no log entry.
                        if (this.State == ControllerState.Online)
                            _logger.LogError(exc, "ControllerThreadCommand._ElevatorCmnd.ElevatorNormal: ");

                        stateTag?.Clear();
                    }

                    break;
                }
                // Same sequence as the normal case, with the lock status IDs and Elevator.Lock.
                case HardwareCommands.Elevator_Lock:
                {
                    try
                    {
                        Event.Elevator.Send(this, cmndMsg.ObjectID, Company, ElevatorControlStatus.ValueIDs.LiftLockExecuting, _communicator, DateTime.Now, cmndMsg.SenderID);

                        var elevator = new Elevator(this, cmndMsg.ObjectID);

                        stateTag = elevator.Lock(_RootCmndTag);

                        stateTag.GrantMsg = new ElevatorControlStatus(ElevatorControlStatus.ValueIDs.LiftLockOk);
                        stateTag.RejectMsg = new ElevatorControlStatus(ElevatorControlStatus.ValueIDs.LiftLockError);
                    }
                    catch (Exception exc)
                    {
                        Event.Elevator.Send(this, cmndMsg.ObjectID, Company, ElevatorControlStatus.ValueIDs.LiftLockError, _communicator, DateTime.Now, -1);

                        if (this.State == ControllerState.Online)
                            _logger.LogError(exc, "ControllerThreadCommand._ElevatorCmnd.ElevatorLock: ");

                        stateTag?.Clear();
                    }

                    break;
                }
                // Same sequence, with the lock-out status IDs and Elevator.LockOut.
                case HardwareCommands.Elevator_LockOut:
                {
                    try
                    {
                        Event.Elevator.Send(this, cmndMsg.ObjectID, Company, ElevatorControlStatus.ValueIDs.LiftLockOutExecuting, _communicator, DateTime.Now, cmndMsg.SenderID);

                        var elevator = new Elevator(this, cmndMsg.ObjectID);

                        stateTag = elevator.LockOut(_RootCmndTag);

                        stateTag.GrantMsg = new ElevatorControlStatus(ElevatorControlStatus.ValueIDs.LiftLockOutOk);
                        stateTag.RejectMsg = new ElevatorControlStatus(ElevatorControlStatus.ValueIDs.LiftLockOutError);
                    }
                    catch (Exception exc)
                    {
                        Event.Elevator.Send(this, cmndMsg.ObjectID, Company, ElevatorControlStatus.ValueIDs.LiftLockOutError, _communicator, DateTime.Now, -1);

                        if (this.State == ControllerState.Online)
                            _logger.LogError(exc, "ControllerThreadCommand._ElevatorCmnd.ElevatorLockOut: ");

                        stateTag?.Clear();
                    }

                    break;
                }
                // Same sequence, with the unlock status IDs and Elevator.Unlock.
                case HardwareCommands.Elevator_Unlock:
                {
                    try
                    {
                        Event.Elevator.Send(this, cmndMsg.ObjectID, Company, ElevatorControlStatus.ValueIDs.LiftUnlockExecuting, _communicator, DateTime.Now, cmndMsg.SenderID);

                        var elevator = new Elevator(this, cmndMsg.ObjectID);

                        stateTag = elevator.Unlock(_RootCmndTag);

                        stateTag.GrantMsg = new ElevatorControlStatus(ElevatorControlStatus.ValueIDs.LiftUnlockOk);
                        stateTag.RejectMsg = new ElevatorControlStatus(ElevatorControlStatus.ValueIDs.LiftUnlockError);
                    }
                    catch (Exception exc)
                    {
                        Event.Elevator.Send(this, cmndMsg.ObjectID, Company, ElevatorControlStatus.ValueIDs.LiftUnlockError, _communicator, DateTime.Now, -1);

                        if (this.State == ControllerState.Online)
                            _logger.LogError(exc, "ControllerThreadCommand._ElevatorCmnd.ElevatorUnlock: ");

                        stateTag?.Clear();
                    }

                    break;
                }
                case HardwareCommands.Elevator_Momentary:
                {
                    try
                    {
                        Event.Elevator.Send(this, cmndMsg.ObjectID, Company, ElevatorControlStatus.ValueIDs.LiftMomentaryUnlockExecuting, _communicator, DateTime.Now, cmndMsg.SenderID);

                        var elevator = new Elevator(this, cmndMsg.ObjectID);

                        // For a whole-elevator momentary unlock, both the object ID and the floor
                        // are passed as 0. The floor commands pass real values through the same
                        // method.
                        stateTag = elevator.MomentaryUnlock(_RootCmndTag, 0, 0);

                        stateTag.GrantMsg = new ElevatorControlStatus(ElevatorControlStatus.ValueIDs.LiftMomentaryUnlockOk);
                        stateTag.RejectMsg = new ElevatorControlStatus(ElevatorControlStatus.ValueIDs.LiftMomentaryUnlockError);
                    }
                    catch (Exception exc)
                    {
                        Event.Elevator.Send(this, cmndMsg.ObjectID, Company, ElevatorControlStatus.ValueIDs.LiftMomentaryUnlockError, _communicator, DateTime.Now, -1);

                        if (this.State == ControllerState.Online)
                            _logger.LogError(exc, "ControllerThreadCommand._DoorCmnd.DoorMomentaryUnlock: ");

                        stateTag?.Clear();
                    }
                    break;
                }
                // All four download commands share one call. Only DownloadDb sets
                // readerFullDownload, so for example Download or DownloadDbOnly passes false and
                // DownloadDb passes true.
                case HardwareCommands.Download:
                case HardwareCommands.DownloadConfig:
                case HardwareCommands.DownloadDbOnly:
                case HardwareCommands.DownloadDb:
                {
                    var readerFullDownload = cmndMsg.CommandID == HardwareCommands.DownloadDb;
                    // Hands the download to Device.Hardware.Download under parentTag rather than
                    // _RootCmndTag, for the Omnicard device type, with the requester's SenderID.
                    Device.Hardware.Download(this, MercuryDeviceType.Omnicard, parentTag, readerFullDownload, true, cmndMsg.SenderID);
                    break;
                }
                //----------------------------
                default:
                {
                    // An unrecognised CommandID gets a controller-level ControllerCommandError
                    // event, not an elevator event, because there is no elevator status to pair it
                    // with.
                    Event.Controller.Send(this, ControlStatus.ValueIDs.ControllerCommandError, _communicator, DateTime.Now, -1);
                    _logger.LogError($"ControllerThreadCommand._ElevatorCmnd.default: Unknown command {cmndMsg.CommandID}");
                    break;
                }
            }
        }

        /// <summary>
        /// Dispatches floor commands. Each one resolves the floor's database row to get the
        /// elevator number and floor, then issues a momentary unlock for that floor. The FENRIVEX
        /// and LPR variants add a card and access-time check first.
        /// </summary>
        private void _FloorCmnd(CommandMessage cmndMsg, Tag parentTag)
        {
            Tag stateTag = null;
            switch (cmndMsg.CommandID)
            {
                //----------------------------
                //        ACCESS FLOOR
                //----------------------------
                case HardwareCommands.FloorMomentaryUnlock:
                {
                    try
                    {
                        // The row is looked up by the message's ObjectID. Only the first match is
                        // used, and no match throws "Unknown floor", which ends up as the message
                        // text of the error event.
                        var mercuryFloor = SqlConn.MercuryFloors_GetList(cmndMsg.ObjectID).FirstOrDefault();
                        if (mercuryFloor is null)
                            throw new Exception("Unknown floor");

                        var elvtNum = mercuryFloor.ElevatorID;
                        var floor = mercuryFloor.Floor;
                        // The executing event is sent only after the floor is found. An unknown
                        // floor therefore produces an error event without a preceding executing
                        // event.
                        Event.Floor.Send(this, cmndMsg.ObjectID, Company, FloorControlStatus.ValueIDs.AccessFloorExecuting, _communicator, DateTime.Now, cmndMsg.SenderID);

                        var elevator = new Elevator(this, elvtNum);

                        // The unlock targets the elevator from the floor row and is tagged with
                        // the floor's object ID and floor number.
                        stateTag = elevator.MomentaryUnlock(_RootCmndTag, cmndMsg.ObjectID, floor);

                        stateTag.GrantMsg = new FloorControlStatus(FloorControlStatus.ValueIDs.AccessFloorOk);
                        stateTag.RejectMsg = new FloorControlStatus(FloorControlStatus.ValueIDs.AccessFloorError);
                    }
                    catch (Exception exc)
                    {
                        // Unlike the elevator errors, floor errors pass exc.Message along. The
                        // reason text, such as "Unknown floor", "Card is inactive" or "Invalid
                        // time", travels with the event.
                        Event.Floor.Send(this, cmndMsg.ObjectID, Company, FloorControlStatus.ValueIDs.AccessFloorError, _communicator, DateTime.Now, -1, exc.Message);

                        if (this.State == ControllerState.Online)
                            _logger.LogError(exc, "ControllerThreadCommand._FloorCmnd.MomentaryUnlock: ");

                        stateTag?.Clear();
                    }
                    break;
                }
                //----------------------------
                //       FENRIVEX ACCESS FLOOR
                //----------------------------
                case HardwareCommands.FenrivexFloorMomentaryUnlock:
                {
                    try
                    {
                        // Same floor lookup as the plain floor unlock; a missing row throws before
                        // any FENRIVEX event is sent.
                        var mercuryFloor = SqlConn.MercuryFloors_GetList(cmndMsg.ObjectID).FirstOrDefault();
                        if (mercuryFloor == null)
                            throw  new Exception("Unknown floor");

                        var elvtNum = mercuryFloor.ElevatorID;
                        var floor = mercuryFloor.Floor;
                        Event.Floor.Send(this, cmndMsg.ObjectID, Company, FloorControlStatus.ValueIDs.AccessFloorFenrivexExecuting, _communicator, DateTime.Now, cmndMsg.SenderID);
                        // The card ID and PIN must be in the additional parameters; a missing key
                        // throws and is reported as an FENRIVEX error.
                        var cardID = (int)cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.CardID];
                        var pin = (int)cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.Pin];

                        // данные по карточке из БД
                        var card = SqlConn.Cards_GetList(ID: cardID).FirstOrDefault();
                        long cardNumber = -1;
                        if (card != null)
                        {
                            cardNumber = card.EncodedCardNumber;
                            // check valid
                            var nowTime = DateTime.Now;
                            // A card passes only if it is active and now falls in [ActivationDate,
                            // ExpirationDate). For example, with expiration at 10:00, a request at
                            // 09:59 passes and one at exactly 10:00 is rejected as inactive.
                            if (!card.Active ||
                                !(card.ActivationDate <= nowTime && nowTime < card.ExpirationDate))
                                throw new Exception("Card is inactive");
                        }
                        // check access
                        var controllerTime = LocalTimeToControllerTime(cmndMsg.Time);
                        // Returns the access-level time-period rows that link this card to this
                        // floor object for the given object and hardware type.
                        var trueTimePeriods = SqlConn.Cards_GetAclTimePeriodList(cardID, cmndMsg.ObjectID, cmndMsg.ObjectType, cmndMsg.HardwareType, AccessLevelObjectType.Floor, controllerTime);
                        // Access is granted if at least one returned row is active at
                        // controllerTime for this hardware type and tenant. Any(_ => true) behaves
                        // the same as Any().
                        if (trueTimePeriods.Where(row => ControllerManager.Instance.TimePeriodManager.IsActive(row, cmndMsg.HardwareType, controllerTime, this.TenantID)).Any(_ => true))
                        {
                            var elevator = new Elevator(this, elvtNum);

                            stateTag = elevator.MomentaryUnlock(_RootCmndTag, cmndMsg.ObjectID, floor);
                            // The encoded card number, or -1 when the card row was missing, is
                            // stored on the tag alongside the unlock.
                            stateTag.CardNumber = cardNumber;

                            stateTag.GrantMsg = new FloorControlStatus(FloorControlStatus.ValueIDs.AccessFloorFenrivexOk);
                            stateTag.RejectMsg = new FloorControlStatus(FloorControlStatus.ValueIDs.AccessFloorFenrivexError);
                        }
                        else
                        {
                            // The failure reason comes from the row count: no rows at all means
                            // "Unknown card", while rows that exist but are all inactive means
                            // "Invalid time". For example, 2 rows with none active gives "Invalid
                            // time".
                            throw new Exception(trueTimePeriods.Count == 0 ? "Unknown card" : "Invalid time");
                        }
                    }
                    catch (Exception exc)
                    {
                        // Every failure in this branch becomes AccessFloorFenrivexError with the
                        // exception text. This covers an unknown floor, a missing parameter, an
                        // inactive card and denied access.
                        Event.Floor.Send(this, cmndMsg.ObjectID, Company, FloorControlStatus.ValueIDs.AccessFloorFenrivexError, _communicator, DateTime.Now, -1, exc.Message);

                        if (this.State == ControllerState.Online)
                            _logger.LogError(exc, "ControllerThreadCommand._FloorCmnd.FenrivexMomentaryUnlock: ");

                        stateTag?.Clear();
                    }
                    break;
                }
                //----------------------------
                //        LPR FLOOR
                //----------------------------
                case HardwareCommands.LprFloorMomentaryUnlock:
                {
                    try
                    {
                        // Same flow as the FENRIVEX case: floor lookup, card validity, then access
                        // time, with LPR event IDs.
                        var mercuryFloor = SqlConn.MercuryFloors_GetList(cmndMsg.ObjectID).FirstOrDefault();
                        if (mercuryFloor == null)
                            throw new Exception("Unknown floor");

                        var elvtNum = mercuryFloor.ElevatorID;
                        var floor = mercuryFloor.Floor;
                        Event.Floor.Send(this, cmndMsg.ObjectID, Company, FloorControlStatus.ValueIDs.AccessFloorLprExecuting, _communicator, DateTime.Now, cmndMsg.SenderID);

                        // параметры команды
                        var cardID = (int)cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.CardID];
                        // Both parameters are cast to int, so a missing key or a value of another
                        // type throws and is reported as an LPR error.
                        var pin = (int)cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.Pin];

                        // данные по карточке из БД
                        var card = SqlConn.Cards_GetList(ID: cardID).FirstOrDefault();
                        // As in the FENRIVEX case, a missing card leaves -1 and skips the active
                        // and date checks.
                        long cardNumber = -1;
                        if (card != null)
                        {
                            cardNumber = card.EncodedCardNumber;
                            // check valid
                            var nowTime = DateTime.Now;
                            // The same half-open validity window applies: activation inclusive,
                            // expiration exclusive.
                            if (!card.Active ||
                                !(card.ActivationDate <= nowTime && nowTime < card.ExpirationDate))
                                throw new Exception("Card is inactive");
                        }

                        // check access
                        var controllerTime = LocalTimeToControllerTime(cmndMsg.Time);
                        var trueTimePeriods = SqlConn.Cards_GetAclTimePeriodList(cardID, cmndMsg.ObjectID, cmndMsg.ObjectType, cmndMsg.HardwareType, AccessLevelObjectType.Floor, controllerTime);

                        // Grants when any returned period is active for this hardware type and
                        // tenant at the converted command time.
                        if (trueTimePeriods.Where(row => ControllerManager.Instance.TimePeriodManager.IsActive(row, cmndMsg.HardwareType, controllerTime, this.TenantID)).Any())
                        {
                            var elevator = new Elevator(this, elvtNum);

                            stateTag = elevator.MomentaryUnlock(_RootCmndTag, cmndMsg.ObjectID, floor);
                            // Records the card number on the tag together with the LPR grant and
                            // reject statuses set below.
                            stateTag.CardNumber = cardNumber;

                            stateTag.GrantMsg = new FloorControlStatus(FloorControlStatus.ValueIDs.AccessFloorLprOk);
                            stateTag.RejectMsg = new FloorControlStatus(FloorControlStatus.ValueIDs.AccessFloorLprError);
                        }
                        else
                        {
                            // No rows means "Unknown card"; rows that are all inactive mean
                            // "Invalid time".
                            throw new Exception(trueTimePeriods.Count == 0 ? "Unknown card" : "Invalid time");
                        }
                    }
                    catch (Exception exc)
                    {
                        // Reports the LPR error with the reason text; stateTag is cleared only if
                        // the unlock had already returned it.
                        Event.Floor.Send(this, cmndMsg.ObjectID, Company, FloorControlStatus.ValueIDs.AccessFloorLprError, _communicator, DateTime.Now, -1, exc.Message);

                        if (this.State == ControllerState.Online)
                            _logger.LogError(exc, "ControllerThreadCommand._FloorCmnd.LprMomentaryUnlock: ");

                        stateTag?.Clear();
                    }
                    break;
                }
                //----------------------------
                default:
                {
                    // Unknown floor commands are reported the same way as unknown elevator
                    // commands: a controller-level ControllerCommandError event with sender -1.
                    Event.Controller.Send(this, ControlStatus.ValueIDs.ControllerCommandError, _communicator, DateTime.Now, -1);
                    _logger.LogError($"ControllerThreadCommand._ElevatorCmnd.default: Unknown command {cmndMsg.CommandID}");
                    break;
                }
            }
        }

        /// <summary>
        /// A command is accepted only while the controller is Online; any other state rejects it.
        /// </summary>
        private bool _ValidCommand(CommandMessage cmndMsg)
        {
            if (this.State == ControllerState.Online)
                return true;
            
            return false;
        }

        /// <summary>
        /// Begins tracking one controller-level command. The status is stored, _evv is reset so
        /// waiters block, and a one-shot timer is armed to call the failure path if no completion
        /// arrives in time.
        /// </summary>
        private void _StartControllerCommand(CntrlrCmndStatus status)
        {
            lock (_syncControllerCommand)
            {
                try
                {
                    _cmndStatus = status;
                    _evv.Reset();
                    // The due time is 120 * 1000 ms, which is 120 seconds. The Timeout.Infinite
                    // period makes the timer fire at most once.
                    _timerCommandStatus = new Timer(OnTimerDownloadingStatus, null, 120 * 1000, Timeout.Infinite);
                }
                catch (Exception exc)
                {
                    _logger.LogError(exc, "ControllerDownloadingStatus._SetDownloadingStatus: " + exc.Message);
                    // If setup throws, the tracked command is forced back to Idle and any timer is
                    // disposed. _evv stays reset in that case.
                    _cmndStatus.Status = CntrlrCmndStatus.CmndStatus.Idle;
                    if (_timerCommandStatus != null)
                    {
                        _timerCommandStatus.Dispose();
                        _timerCommandStatus = null;
                    }
                }
            }
        }

        /// <summary>
        /// Finishes the tracked command successfully. It sends the matching event, applies side
        /// effects for Reset, Online and Offline, then clears the status and disposes the timer so
        /// the timeout cannot also fire a failure.
        /// </summary>
        private void _CompleteControllerCommand()
        {
            lock (_syncControllerCommand)
            {
                try
                {
                    switch (_cmndStatus.Status)
                    {
                        case CntrlrCmndStatus.CmndStatus.Download:
                            Event.Controller.Send(this, DownloadStatus.ValueIDs.Completed, _communicator, DateTime.Now);
                            break;
                        case CntrlrCmndStatus.CmndStatus.Reset:
                            // A completed reset clears this controller's device map and its card
                            // data in the database before announcing Executed_Reset.
                            DeviceMap.Reset(this);
                            Card.Reset(SqlConn, this.ID);
                            Event.Controller.Send(this, ControlStatus.ValueIDs.Executed_Reset, _communicator, DateTime.Now);
                            break;
                        case CntrlrCmndStatus.CmndStatus.Online:
                            // The state is changed before the event is sent, so _ValidCommand
                            // already reflects the new state when listeners react.
                            this.State = ControllerState.Online;
                            Event.Controller.Send(this, ControlStatus.ValueIDs.Executed_Online, _communicator, DateTime.Now);
                            break;
                        case CntrlrCmndStatus.CmndStatus.Offline:
                            this.State = ControllerState.Offline;
                            Event.Controller.Send(this, ControlStatus.ValueIDs.Executed_Offline, _communicator, DateTime.Now);
                            break;
                        // Idle, DownloadSio and Connecting finish silently, with no event, but are
                        // still cleared below.
                        case CntrlrCmndStatus.CmndStatus.Idle:
                        case CntrlrCmndStatus.CmndStatus.DownloadSio:
                        case CntrlrCmndStatus.CmndStatus.Connecting:
                            break;
                        default:
                            _logger.LogError($"ControllerDownloadingStatus._CompleteControllerCommand.default: _downloadingStatus {_cmndStatus} is unknown");
                            break;
                    }
                    _cmndStatus.Clear();
                    if (_timerCommandStatus != null)
                    {
                        _timerCommandStatus.Dispose();
                        _timerCommandStatus = null;
                    }
                }
                finally
                {
                    // The set is in finally, so anyone waiting on _evv is released even if sending
                    // an event or a reset step throws; the exception still leaves this method.
                    _evv.Set();
                }
            }
        }

        /// <summary>
        /// Failure counterpart of completion. It sends the Failed event for the tracked command
        /// type without changing State or resetting data, then clears the status, disposes the
        /// timer and releases _evv.
        /// </summary>
        private void _FailedControllerCommand()
        {
            lock (_syncControllerCommand)
            {
                try
                {
                    switch (_cmndStatus.Status)
                    {
                        case CntrlrCmndStatus.CmndStatus.Download:
                            Event.Controller.Send(this, DownloadStatus.ValueIDs.Failed, _communicator, DateTime.Now);
                            break;
                        case CntrlrCmndStatus.CmndStatus.Reset:
                            Event.Controller.Send(this, ControlStatus.ValueIDs.Failed_Reset, _communicator, DateTime.Now);
                            break;
                        case CntrlrCmndStatus.CmndStatus.Online:
                            Event.Controller.Send(this, ControlStatus.ValueIDs.Failed_Online, _communicator, DateTime.Now);
                            break;
                        case CntrlrCmndStatus.CmndStatus.Offline:
                            Event.Controller.Send(this, ControlStatus.ValueIDs.Failed_Offline, _communicator, DateTime.Now);
                            break;
                        case CntrlrCmndStatus.CmndStatus.Idle:
                        case CntrlrCmndStatus.CmndStatus.DownloadSio:
                        case CntrlrCmndStatus.CmndStatus.Connecting:
                            break;
                        default:
                            _logger.LogError($"ControllerDownloadingStatus.OnTimerDownloadingStatus.default: _downloadingStatus {_cmndStatus} is unknown");
                            break;
                    }
                    _cmndStatus.Clear();
                    if (_timerCommandStatus != null)
                    {
                        _timerCommandStatus.Dispose();
                        _timerCommandStatus = null;
                    }
                }
                finally
                {
                    // Released in finally for the same reason as in completion: waiters must not
                    // stay blocked after a failure.
                    _evv.Set();
                }
            }
        }

        /// <summary>
        /// Timer callback that runs 120 seconds after a start if no completion disposed the timer
        /// first, and treats the command as failed.
        /// </summary>
        private void OnTimerDownloadingStatus(object state)
        {
            try
            {
                // Taking the lock here and again inside _FailedControllerCommand is allowed
                // because Monitor locks are re-entrant on the same thread.
                lock (_syncControllerCommand)
                {
                    _FailedControllerCommand();
                }
            }
            catch (Exception exc)
            {
                // Exceptions are caught and logged because an unhandled exception in a thread-pool
                // timer callback would end the process.
                _logger.LogError(exc, "ControllerCommandStatus.OnTimer(): ");
            }
        }
    }
}
