/*
 * Dispatches command messages aimed at a controller's inputs and outputs. Each one becomes either
 * a bulk hardware download or a request tag for a single device, chained under parentTag.
 * Single-device cases first announce the command with the sender's ID and build the device from
 * cmndMsg.ObjectID. They then take the tag returned by the device call and stamp it with the
 * company and with grant and reject status messages. On any exception they send the matching
 * Failed event with sender -1, log only while the controller is Online, and clear the tag if one
 * was returned. Download cases rebuild devices first, then clear and re-download the trigger sets
 * in that order.
 */
using System;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using ControllerStatus = GalleLin.Common.EventStateValue.MercuryController.ControlStatus;
using InputStatus = GalleLin.Common.EventStateValue.MercuryInput.ControlStatus;
using OutputStatus = GalleLin.Common.EventStateValue.MercuryOutput.ControlStatus;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed partial class Controller
    {
        #region Command messages handling...

        /// <summary>
        /// The Input commands
        /// </summary>
        private void _InputCmnd(CommandMessage cmndMsg, Tag parentTag)
        {
            // Starts null so the catch blocks can tell whether the device call returned a tag
            // before the exception; only a returned tag is cleared.
            Tag tag = null;

            // CommandID selects either a download covering all Input hardware or an action on the
            // single input named by cmndMsg.ObjectID.
            switch (cmndMsg.CommandID)
            {
                // Download_All passes bFull: true; the configuration-type commands below run the
                // same steps with bFull: false.
                case HardwareCommands.Download_All:
                    // Parse the device status, create and populate sub-devices
                    Device.Hardware.Download(this, MercuryDeviceType.Input, parentTag, bFull: true, true, cmndMsg.SenderID);
                    // The IO link triggers are cleared and then downloaded again, both after the
                    // Input hardware download has run.
                    _ClearIOLinkTriggers();
                    _DownloadIOLinkTriggers();
                    break;
                // These three command IDs share one path: a non-full download of Input hardware
                // followed by the same trigger reset.
                case HardwareCommands.Download_Configuration:
                case HardwareCommands.Download_Time_Schedule:
                case HardwareCommands.Reset_Configuration:
                    // Parse the device configuration, create and populate sub-devices
                    Device.Hardware.Download(this, MercuryDeviceType.Input, parentTag, bFull: false, true, cmndMsg.SenderID);
                    _ClearIOLinkTriggers();
                    _DownloadIOLinkTriggers();
                    break;
                // The Command_Online event goes out before any device work, so a failure later in
                // the try produces both Command_Online and Failed_Online for the same input.
                case HardwareCommands.Input_Online:
                    try
                    {
                        // Notify the system
                        Event.Input.Send(this, cmndMsg.ObjectID, Company, InputStatus.ValueIDs.Command_Online, _communicator, DateTime.Now, cmndMsg.SenderID);
                        // Request the Input to go online
                        Input input = new(this, cmndMsg.ObjectID);
                        // The map entry is fetched before the download so its DownloadComplete can
                        // be attached as the tag's commit action; if this lookup throws, no tag
                        // exists yet and nothing is cleared.
                        DeviceMap map = DeviceMap.GetItem(this, cmndMsg.ObjectID, MercuryDeviceType.Input, true);
                        // The input builds its own download request under parentTag and returns
                        // the tag that the lines below finish filling in.
                        tag = input.Download(parentTag);
                        tag.CompanyID = this.Company;
                        tag.GrantMsg = new InputStatus(InputStatus.ValueIDs.Executed_Online);
                        tag.RejectMsg = new InputStatus(InputStatus.ValueIDs.Failed_Online);
                        // Attaches the map entry's DownloadComplete as the tag's commit action; it
                        // is not called here.
                        tag.AddCommit = map.DownloadComplete;
                    }
                    catch (Exception ex)
                    {
                        // The failure event carries -1 as the sender instead of cmndMsg.SenderID.
                        Event.Input.Send(this, cmndMsg.ObjectID, Company, InputStatus.ValueIDs.Failed_Online, _communicator, DateTime.Now, -1);
                        // Logging is skipped unless the controller is Online, but the Failed event
                        // above is sent in every state.
                        if (State == ControllerState.Online)
                        {
                            _logger.LogError(ex, "ControllerThreadCommand._InputCmnd.Input_Online: ");
                        }
                        // Clears only a tag that the device call actually returned, undoing
                        // whatever had been built under it.
                        if (tag != null) tag.Clear();
                    }
                    break;
                // Takes a different route from Online: the static Input.Remove builds the tag from
                // the input's address channel, Sio, address number and input number.
                case HardwareCommands.Input_Offline:
                    try
                    {
                        // Notify the system
                        Event.Input.Send(this, cmndMsg.ObjectID, Company, InputStatus.ValueIDs.Command_Offline, _communicator, DateTime.Now, cmndMsg.SenderID);
                        // Request the Input to go offline
                        Input input = new(this, cmndMsg.ObjectID);
                        DeviceMap map = DeviceMap.GetItem(this, cmndMsg.ObjectID, MercuryDeviceType.Input, true);
                        DeviceAddress address = input.Address;
                        tag = Input.Remove(this, address.Channel, input.Sio, address.Number, parentTag, input.Number);
                        // Input.Remove gets no object ID or device type, so both are set on the
                        // tag here.
                        tag.ObjectID = input.ID;
                        tag.DeviceType = MercuryDeviceType.Input;
                        tag.CompanyID = Company;
                        tag.GrantMsg = new InputStatus(InputStatus.ValueIDs.Executed_Offline);
                        tag.RejectMsg = new InputStatus(InputStatus.ValueIDs.Failed_Offline);
                        // The commit action is the map entry's Remove, where Online uses
                        // DownloadComplete.
                        tag.AddCommit = map.Remove;
                    }
                    catch (Exception ex)
                    {
                        Event.Input.Send(this, cmndMsg.ObjectID, Company, InputStatus.ValueIDs.Failed_Offline, _communicator, DateTime.Now, -1);
                        if (State == ControllerState.Online)
                        {
                            _logger.LogError(ex, "ControllerThreadCommand._InputCmnd.Input_Offline: ");
                        }
                        if (tag != null) tag.Clear();
                    }
                    break;
                // Shunt does no DeviceMap lookup and sets no AddCommit; the tag carries only the
                // company and the grant and reject messages.
                case HardwareCommands.Input_Shunt:
                    try
                    {
                        // Notify the system
                        Event.Input.Send(this, cmndMsg.ObjectID, Company, InputStatus.ValueIDs.Command_Shunt, _communicator, DateTime.Now, cmndMsg.SenderID);
                        // Request the Input to be shunted
                        Input input = new(this, cmndMsg.ObjectID);
                        tag = input.Shunt(parentTag);
                        tag.CompanyID = this.Company;
                        tag.GrantMsg = new InputStatus(InputStatus.ValueIDs.Executed_Shunt);
                        tag.RejectMsg = new InputStatus(InputStatus.ValueIDs.Failed_Shunt);
                    }
                    catch (Exception ex)
                    {
                        Event.Input.Send(this, cmndMsg.ObjectID, Company, InputStatus.ValueIDs.Failed_Shunt, _communicator, DateTime.Now, -1);
                        if (State == ControllerState.Online)
                        {
                            _logger.LogError(ex, "ControllerThreadCommand._InputCmnd.Input_Shunt: ");
                        }
                        if (tag != null) tag.Clear();
                    }
                    break;
                // Mirrors Input_Shunt, using UnShunt and the ClearShunt status values.
                case HardwareCommands.Input_Clear_Shunt:
                    try
                    {
                        // Notify the system
                        Event.Input.Send(this, cmndMsg.ObjectID, Company, InputStatus.ValueIDs.Command_ClearShunt, _communicator, DateTime.Now, cmndMsg.SenderID);
                        // Request the Input to be un-shunted
                        Input input = new(this, cmndMsg.ObjectID);
                        tag = input.UnShunt(parentTag);
                        tag.CompanyID = this.Company;
                        tag.GrantMsg = new InputStatus(InputStatus.ValueIDs.Executed_ClearShunt);
                        tag.RejectMsg = new InputStatus(InputStatus.ValueIDs.Failed_ClearShunt);
                    }
                    catch (Exception ex)
                    {
                        Event.Input.Send(this, cmndMsg.ObjectID, Company, InputStatus.ValueIDs.Failed_ClearShunt, _communicator, DateTime.Now, -1);
                        if (State == ControllerState.Online)
                        {
                            _logger.LogError(ex, "ControllerThreadCommand._InputCmnd.Input_UnShunt: ");
                        }
                        if (tag != null) tag.Clear();
                    }
                    break;
                // Unknown command IDs produce a controller-level Command_Message_Error carrying
                // the sender's ID, and the error is logged whatever the controller state.
                default:
                    // Notify the Framework
                    Event.Controller.Send(this, ControllerStatus.ValueIDs.Command_Message_Error, _communicator, DateTime.Now, cmndMsg.SenderID);
                    // Trace the Error
                    _logger.LogError($"ControllerThreadCommand._InputCmnd.default: Unknown command {cmndMsg.CommandID}");
                    break;
            }
        }

        /// <summary>
        /// The Output commands
        /// </summary>
        private void _OutputCmnd(CommandMessage cmndMsg, Tag parentTag)
        {
            // As in _InputCmnd, stays null until a device call returns, so a failure before that
            // point has nothing to clear.
            Tag tag = null;

            switch (cmndMsg.CommandID)
            {
                // For outputs, Download_All also resets the output auto triggers, before the IO
                // link triggers.
                case HardwareCommands.Download_All:
                    // Parse the device status, create and populate sub-devices
                    Device.Hardware.Download(this, MercuryDeviceType.Output, parentTag, bFull: true, true, cmndMsg.SenderID);
                    // Both trigger sets are cleared and re-downloaded after the Output hardware
                    // download, auto triggers first.
                    _ClearOutputAutoTriggers();
                    _DownloadOutputAutoTriggers();
                    _ClearIOLinkTriggers();
                    _DownloadIOLinkTriggers();
                    break;
                // These configuration-type commands first download the Sio devices through
                // Device.System, with both flags false, then do a non-full Output hardware
                // download.
                case HardwareCommands.Download_Configuration:
                case HardwareCommands.Download_Time_Schedule:
                case HardwareCommands.Reset_Configuration:
                    // Parse the device status, create and populate sub-devices
                    Device.System.Download(this, MercuryDeviceType.Sio, parentTag, false, false, cmndMsg.SenderID);
                    Device.Hardware.Download(this, MercuryDeviceType.Output, parentTag, bFull: false, true, cmndMsg.SenderID);
                    _ClearOutputAutoTriggers();
                    _DownloadOutputAutoTriggers();
                    _ClearIOLinkTriggers();
                    _DownloadIOLinkTriggers();
                    break;

                #region Output state commands...
                // Normal is requested by downloading the output again with output.Download; no
                // separate state call is made.
                case HardwareCommands.Output_Normal:
                    try
                    {
                        // Notify the system
                        Event.Output.Send(this, cmndMsg.ObjectID, Company, OutputStatus.ValueIDs.Command_Normal, _communicator, DateTime.Now, cmndMsg.SenderID);
                        // Request the Output to switch to its normal state
                        Output output = new(this, cmndMsg.ObjectID);
                        tag = output.Download(parentTag);
                        tag.CompanyID = this.Company;
                        // Each output case sets ObjectID and DeviceType on the returned tag
                        // itself, taking the ID straight from the message.
                        tag.ObjectID = cmndMsg.ObjectID;
                        tag.DeviceType = MercuryDeviceType.Output;
                        tag.GrantMsg = new OutputStatus(OutputStatus.ValueIDs.Executed_Normal);
                        tag.RejectMsg = new OutputStatus(OutputStatus.ValueIDs.Failed_Normal);
                    }
                    catch (Exception ex)
                    {
                        Event.Output.Send(this, cmndMsg.ObjectID, Company, OutputStatus.ValueIDs.Failed_Normal, _communicator, DateTime.Now, -1);
                        if (State == ControllerState.Online)
                        {
                            _logger.LogError(ex, "ControllerThreadCommand._OutputCmnd.Output_Normal: ");
                        }
                        if (tag != null) tag.Clear();
                    }
                    break;
                // Same pattern as Output_Normal, using output.Activate and the Activate status
                // values.
                case HardwareCommands.Output_Activate:
                    try
                    {
                        // Notify the system
                        Event.Output.Send(this, cmndMsg.ObjectID, Company, OutputStatus.ValueIDs.Command_Activate, _communicator, DateTime.Now, cmndMsg.SenderID);
                        // Request the Output to be activated
                        Output output = new(this, cmndMsg.ObjectID);
                        tag = output.Activate(parentTag);
                        tag.CompanyID = this.Company;
                        tag.ObjectID = cmndMsg.ObjectID;
                        tag.DeviceType = MercuryDeviceType.Output;
                        tag.GrantMsg = new OutputStatus(OutputStatus.ValueIDs.Executed_Activate);
                        tag.RejectMsg = new OutputStatus(OutputStatus.ValueIDs.Failed_Activate);
                    }
                    catch (Exception ex)
                    {
                        Event.Output.Send(this, cmndMsg.ObjectID, Company, OutputStatus.ValueIDs.Failed_Activate, _communicator, DateTime.Now, -1);
                        if (State == ControllerState.Online)
                        {
                            _logger.LogError(ex, "ControllerThreadCommand._OutputCmnd.Output_Activate: ");
                        }
                        if (tag != null) tag.Clear();
                    }
                    break;
                // Same pattern, using output.DeActivate and the Deactivate status values.
                case HardwareCommands.Output_DeActivate:
                    try
                    {
                        // Notify the system
                        Event.Output.Send(this, cmndMsg.ObjectID, Company, OutputStatus.ValueIDs.Command_Deactivate, _communicator, DateTime.Now, cmndMsg.SenderID);
                        // Request the Output to be deactivated
                        Output output = new(this, cmndMsg.ObjectID);
                        tag = output.DeActivate(parentTag);
                        tag.CompanyID = this.Company;
                        tag.ObjectID = cmndMsg.ObjectID;
                        tag.DeviceType = MercuryDeviceType.Output;
                        tag.GrantMsg = new OutputStatus(OutputStatus.ValueIDs.Executed_Deactivate);
                        tag.RejectMsg = new OutputStatus(OutputStatus.ValueIDs.Failed_Deactivate);
                    }
                    catch (Exception ex)
                    {
                        Event.Output.Send(this, cmndMsg.ObjectID, Company, OutputStatus.ValueIDs.Failed_Deactivate, _communicator, DateTime.Now, -1);
                        if (State == ControllerState.Online)
                        {
                            _logger.LogError(ex, "ControllerThreadCommand._OutputCmnd.Output_DeActivate: ");
                        }
                        if (tag != null) tag.Clear();
                    }
                    break;
                // Same pattern, using output.Pulse and the Pulse status values.
                case HardwareCommands.Output_Pulse:
                    try
                    {
                        // Notify the system
                        Event.Output.Send(this, cmndMsg.ObjectID, Company, OutputStatus.ValueIDs.Command_Pulse, _communicator, DateTime.Now, cmndMsg.SenderID);
                        // Request the Output to be pulsed
                        Output output = new(this, cmndMsg.ObjectID);
                        tag = output.Pulse(parentTag);
                        tag.CompanyID = this.Company;
                        tag.ObjectID = cmndMsg.ObjectID;
                        tag.DeviceType = MercuryDeviceType.Output;
                        tag.GrantMsg = new OutputStatus(OutputStatus.ValueIDs.Executed_Pulse);
                        tag.RejectMsg = new OutputStatus(OutputStatus.ValueIDs.Failed_Pulse);
                    }
                    catch (Exception ex)
                    {
                        Event.Output.Send(this, cmndMsg.ObjectID, Company, OutputStatus.ValueIDs.Failed_Pulse, _communicator, DateTime.Now, -1);
                        if (State == ControllerState.Online)
                        {
                            _logger.LogError(ex, "ControllerThreadCommand._OutputCmnd.Output_Pulse: ");
                        }
                        if (tag != null) tag.Clear();
                    }
                    break;
                #endregion

                // Mirrors the Input default: an unrecognised CommandID raises
                // Command_Message_Error with the sender's ID and is logged unconditionally.
                default:
                    // Notify the Framework
                    Event.Controller.Send(this, ControllerStatus.ValueIDs.Command_Message_Error, _communicator, DateTime.Now, cmndMsg.SenderID);
                    // Trace the Error
                    _logger.LogError($"ControllerThreadCommand._OutputCmnd.default: Unknown command {cmndMsg.CommandID}");
                    break;
            }
        }
        #endregion
    }
}
