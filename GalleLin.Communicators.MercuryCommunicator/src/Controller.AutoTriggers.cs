/*
 * Programs and clears the controller's self-running triggers and procedures: IO-link rules from
 * the database, automatic output schedules, and reader mode changes tied to timezones. Each kind
 * owns a fixed band of trigger and procedure numbers (0–31, 32–63 and 64–127), and each _Clear
 * method empties the same band its _Download counterpart fills. A download writes only as many
 * slots as its rows need and leaves higher slots in the band as they were, so the matching clear
 * is what removes leftovers. Download loops read rows through SqlConn, map database IDs to
 * controller device numbers through DeviceMap, and send each setting as an SCP_CMND through
 * Driver.Command; a failed command throws, which ends that loop with a log entry. Small nested
 * types follow: a duress setting, a controller command status, and a tracker that forgets sent
 * commands older than 60 seconds.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Services;

namespace GalleLin.Communicators.MercuryCommunicator;

internal sealed partial class Controller
{
    /// <summary>
    /// Turns each IO link row, joined to its output row, into trigger and procedure rules in slots
    /// 0–31. Links with IsActivationTrigger on get CoS_Alarm and CoS_Secure rules, and all other
    /// links get CoS_Fault rules. Both paths stop the whole loop once 32 slots are used. cpNumber
    /// and nTriggerNumber start at 0 and always rise together, so they are equal for every rule.
    /// </summary>
    private void _DownloadIOLinkTriggers()
    {
        // Holds the control point command for the current rule. Each branch below sets it before
        // use; On is the fallback for unknown pulse types and the command for every Secure and
        // Repair rule.
        var CP_CommandTypes = CPCommandType.On;

        var cpNumber = (short)0;
        var nTriggerNumber = (short)0;
        try
        {
            // Both lists are read fresh for this controller's ID. The LINQ Join pairs each link
            // with the output whose ID equals its OutputID, so a link whose output is not in the
            // list produces no rule.
            var links = SqlConn.MercuryInputOutputLinks_GetList(ID);
            var outputs = SqlConn.MercuryOutputs_GetList(null, ID);

            foreach (var link in links.Join(outputs, l => l.OutputID, o => o.ID, (link, output) => new
                     {
                         link = link,
                         output = output
                     }))
            {
                var inputID = link.link.InputID;
                var outputID = link.link.OutputID;
                // IsActivationTrigger chooses between the activation path and the fault path that
                // follows it; Action and PulseType pick the rules and the command within each
                // path.
                var activation = Converter.ToEnum<Flag>(link.link.IsActivationTrigger);
                var action = Converter.ToEnum<OutputAction>(link.link.Action);
                var pulseType = Converter.ToEnum<PulseType>(link.output.PulseType);
                var pulseDuration = link.output.PulseDuration;
                var repeatPulseDuration = link.output.RepeatPulseDuration;
                // DeviceMap turns database IDs into controller device numbers, and those numbers
                // are cast to short when sent.
                var inputDevice = DeviceMap.GetItem(this, inputID, MercuryDeviceType.Input);
                var outputDevice = DeviceMap.GetItem(this, outputID, MercuryDeviceType.Output);

                // Activation path. Alarm and AlarmSecure write one CoS_Alarm rule carrying the
                // pulse command, and AlarmSecure adds a CoS_Secure rule with On. Repair writes one
                // CoS_Alarm rule with On, and any other action writes nothing.
                if (activation == Flag.On)
                {
                    if (action == OutputAction.Alarm || action == OutputAction.AlarmSecure)
                    {
                        // Maps the pulse type to a control point command: OnOff gives CP_PULSEON,
                        // OffOn gives CP_PULSEOFF, OffOnRepeat gives CP_REPEATPULSEOFF, and
                        // anything else is logged and falls back to a plain On.
                        switch (pulseType)
                        {
                            case PulseType.OnOff:
                                CP_CommandTypes = CPCommandType.CP_PULSEON;
                                break;
                            case PulseType.OffOn:
                                CP_CommandTypes = CPCommandType.CP_PULSEOFF;
                                break;
                            case PulseType.OffOnRepeat:
                                CP_CommandTypes = CPCommandType.CP_REPEATPULSEOFF;
                                break;
                            default:
                                _logger.LogError("trigger. unknown pulse flag");
                                CP_CommandTypes = CPCommandType.On;
                                break;
                        }

                        //Actives
                        _SetTriggerSpecMonitor(CodeMap.CoS_Alarm, (short)inputDevice.DeviceNumber, cpNumber, nTriggerNumber);
                        // Each rule takes one slot from each counter. pulseDuration is sent as the
                        // on time and repeatPulseDuration as the off time.
                        cpNumber++;
                        _SetTriggerActionMonitor(nTriggerNumber, (short)outputDevice.DeviceNumber, CP_CommandTypes, (short)pulseDuration, (short)repeatPulseDuration);
                        nTriggerNumber++;
                        // Checked after every rule, so the rule in slot 31 is written and nothing
                        // follows it. An AlarmSecure link whose alarm rule lands in slot 31 ends
                        // the loop before its Secure rule is written.
                        if (cpNumber >= 32 || nTriggerNumber >= 32)
                        {
                            break;
                        }

                        if (action == OutputAction.AlarmSecure)
                        {
                            // The Secure rule sends plain On whatever the pulse type, to the same
                            // output with the same durations.
                            CP_CommandTypes = CPCommandType.On;
                            _SetTriggerSpecMonitor(CodeMap.CoS_Secure, (short)inputDevice.DeviceNumber, cpNumber, nTriggerNumber);
                            cpNumber++;
                            _SetTriggerActionMonitor(nTriggerNumber, (short)outputDevice.DeviceNumber, CP_CommandTypes,
                                (short)pulseDuration, (short)repeatPulseDuration);
                            nTriggerNumber++;
                            if (cpNumber >= 32 || nTriggerNumber >= 32)
                            {
                                break;
                            }
                        }
                    }
                    else if (action == OutputAction.Repair)
                    {
                        CP_CommandTypes = CPCommandType.On;
                        _SetTriggerSpecMonitor(CodeMap.CoS_Alarm, (short)inputDevice.DeviceNumber, cpNumber, nTriggerNumber);
                        cpNumber++;
                        _SetTriggerActionMonitor(nTriggerNumber, (short)outputDevice.DeviceNumber, CP_CommandTypes, (short)pulseDuration, (short)repeatPulseDuration);
                        nTriggerNumber++;
                        if (cpNumber >= 32 || nTriggerNumber >= 32)
                        {
                            _logger.LogError("IOLinkTriggers Num > 32");
                            break;
                        }
                    }

                    // Without this continue, an activation link would also fall into the fault
                    // path below and get extra CoS_Fault rules.
                    continue;
                }

                // Fault rules here check the 32 limit after each rule, as the activation path does.
                if (action == OutputAction.Alarm || action == OutputAction.AlarmSecure)
                {
                    // Worked example: a non-activation AlarmSecure link with OffOnRepeat, with
                    // both counters at 4, gets a CoS_Fault rule with CP_REPEATPULSEOFF in slot 4
                    // and a CoS_Secure rule with On in slot 5, leaving both counters at 6.
                    switch (pulseType)
                    {
                        case PulseType.OnOff:
                            CP_CommandTypes = CPCommandType.CP_PULSEON;
                            break;
                        case PulseType.OffOn:
                            CP_CommandTypes = CPCommandType.CP_PULSEOFF;
                            break;
                        case PulseType.OffOnRepeat:
                            CP_CommandTypes = CPCommandType.CP_REPEATPULSEOFF;
                            break;
                        default:
                            _logger.LogError("trigger. unknown pulse flag");
                            CP_CommandTypes = CPCommandType.On;
                            break;
                    }

                    // Deactives
                    _SetTriggerSpecMonitor(CodeMap.CoS_Fault, (short)inputDevice.DeviceNumber, cpNumber, nTriggerNumber);
                    cpNumber++;
                    _SetTriggerActionMonitor(nTriggerNumber, (short)outputDevice.DeviceNumber, CP_CommandTypes,
                        (short)pulseDuration, (short)repeatPulseDuration);
                    nTriggerNumber++;
                    if (cpNumber >= 32 || nTriggerNumber >= 32)
                    {
                        _logger.LogError("IOLinkTriggers Num > 32");
                        break;
                    }

                    if (action == OutputAction.AlarmSecure)
                    {
                        CP_CommandTypes = CPCommandType.On;
                        _SetTriggerSpecMonitor(CodeMap.CoS_Secure, (short)inputDevice.DeviceNumber, cpNumber, nTriggerNumber);
                        cpNumber++;
                        _SetTriggerActionMonitor(nTriggerNumber, (short)outputDevice.DeviceNumber, CP_CommandTypes,
                            (short)pulseDuration, (short)repeatPulseDuration);
                        nTriggerNumber++;
                        if (cpNumber >= 32 || nTriggerNumber >= 32)
                        {
                            _logger.LogError("IOLinkTriggers Num > 32");
                            break;
                        }
                    }
                }
                else
                {
                    // Only Repair remains here; any other action writes no rule and leaves both
                    // counters unchanged.
                    if (action != OutputAction.Repair)
                    {
                        continue;
                    }

                    CP_CommandTypes = CPCommandType.On;
                    _SetTriggerSpecMonitor(CodeMap.CoS_Fault, (short)inputDevice.DeviceNumber, cpNumber, nTriggerNumber);
                    cpNumber++;
                    _SetTriggerActionMonitor(nTriggerNumber, (short)outputDevice.DeviceNumber, CP_CommandTypes, (short)pulseDuration, (short)repeatPulseDuration);
                    nTriggerNumber++;
                    if (cpNumber >= 32 || nTriggerNumber >= 32)
                    {
                        _logger.LogError("IOLinkTriggers Num > 32");
                        break;
                    }
                }
            }
        }
        catch (InvalidOperationException ex)
        {
            // A failed driver command in a helper throws InvalidOperationException, which lands
            // here and ends the loop. Rules already written stay in place, and later links are not
            // written.
            _logger.LogWarning(ex, "Trigger._ClearIOLinkTriggers(): ");
        }
        catch (Exception ex)
        {
            // Any other exception type also ends the download, logged as an error.
            _logger.LogError(ex, "Trigger._DownloadIOLinkTriggers(): ");
        }
    }

    /// <summary>
    /// Empties slots 0–31, the band _DownloadIOLinkTriggers writes. It first detaches each trigger
    /// by setting it to no command, procedure -1 and no source, then deletes all actions of
    /// procedures 0–31. The first failing command throws into the catch, so every slot after it
    /// keeps its old content.
    /// </summary>
    private void _ClearIOLinkTriggers()
    {
        try
        {
            var iCmnd = default(SCP_CMND);
            for (var i = 0; i < 32; i++)
            {
                // Reset on every pass so no field from the previous slot carries over into this
                // one.
                iCmnd = default(SCP_CMND);
                iCmnd.command = CommandType.TriggerCfg;
                iCmnd.cu.trgr.scp_number = Scp;
                iCmnd.cu.trgr.trgr_number = (short)i;
                iCmnd.cu.trgr.command = ProcedureCommand.None;
                iCmnd.cu.trgr.proc_num = -1;
                iCmnd.cu.trgr.src_type = SourceType.None;
                iCmnd.cu.trgr.src_number = -1;
                iCmnd.cu.trgr.tran_type = TransactionType.None;
                if (!Driver.Command(ref iCmnd, Scp))
                {
                    throw new InvalidOperationException("trigger rem");
                }
            }

            // The action command is built once; the loop changes only proc_number and sets
            // DeleteAll again each time.
            iCmnd = default(SCP_CMND);
            iCmnd.command = CommandType.ProcedureActionCfg;
            iCmnd.cu.actn.scp_number = Scp;
            for (var j = 0; j < 32; j++)
            {
                iCmnd.cu.actn.proc_number = (short)j;
                iCmnd.cu.actn.action_type = ActionType.DeleteAll;
                if (!Driver.Command(ref iCmnd, Scp))
                {
                    throw new InvalidOperationException("proc rem");
                }
            }
        }
        catch (InvalidOperationException ex)
        {
            _logger.LogWarning(ex, "Trigger._ClearIOLinkTriggers(): ");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Trigger._ClearIOLinkTriggers(): ");
        }
    }

    /// <summary>
    /// Builds one ProcedureActionCfg command that makes procedure nProcNum send nControlMode to
    /// control point cpNum, with OnTime and OffTime as the pulse times. RepeatCount defaults to 0,
    /// and no call in this code passes it. A false return from Driver.Command becomes an
    /// InvalidOperationException, which the caller's catch handles.
    /// </summary>
    private void _SetTriggerActionMonitor(short nProcNum, short cpNum, CPCommandType nControlMode, short OnTime, short OffTime, short RepeatCount = 0)
    {
        var cmnd = default(SCP_CMND);
        cmnd.command = CommandType.ProcedureActionCfg;
        cmnd.cu.actn.scp_number = Scp;
        cmnd.cu.actn.proc_number = nProcNum;
        cmnd.cu.actn.action_type = ActionType.ControlPointCommand;
        cmnd.cu.actn.arg.cp_ctl.scp_number = 0;
        cmnd.cu.actn.arg.cp_ctl.cp_number = cpNum;
        cmnd.cu.actn.arg.cp_ctl.command = nControlMode;
        cmnd.cu.actn.arg.cp_ctl.on_time = OnTime;
        cmnd.cu.actn.arg.cp_ctl.off_time = OffTime;
        cmnd.cu.actn.arg.cp_ctl.repeat = RepeatCount;
        if (!Driver.Command(ref cmnd, Scp))
        {
            throw new InvalidOperationException("_SetTriggerActionMonitor(): Download io proc");
        }
    }

    /// <summary>
    /// Runs the same two-phase clear as _ClearIOLinkTriggers, over slots 32–63, the band
    /// _DownloadOutputAutoTriggers writes.
    /// </summary>
    private void _ClearOutputAutoTriggers()
    {
        try
        {
            var iCmnd = default(SCP_CMND);
            for (var i = 32; i < 64; i++)
            {
                iCmnd = default(SCP_CMND);
                iCmnd.command = CommandType.TriggerCfg;
                iCmnd.cu.trgr.scp_number = Scp;
                iCmnd.cu.trgr.trgr_number = (short)i;
                iCmnd.cu.trgr.command = ProcedureCommand.None;
                iCmnd.cu.trgr.proc_num = -1;
                iCmnd.cu.trgr.src_type = SourceType.None;
                iCmnd.cu.trgr.src_number = -1;
                iCmnd.cu.trgr.tran_type = TransactionType.None;
                if (!Driver.Command(ref iCmnd, Scp))
                {
                    throw new InvalidOperationException("trigger rem");
                }
            }

            iCmnd = default(SCP_CMND);
            iCmnd.command = CommandType.ProcedureActionCfg;
            iCmnd.cu.actn.scp_number = Scp;
            for (var j = 32; j < 64; j++)
            {
                iCmnd.cu.actn.proc_number = (short)j;
                iCmnd.cu.actn.action_type = ActionType.DeleteAll;
                if (!Driver.Command(ref iCmnd, Scp))
                {
                    throw new InvalidOperationException("proc rem");
                }
            }
        }
        catch (InvalidOperationException ex)
        {
            _logger.LogWarning(ex, "Trigger._ClearIOLinkTriggers(): ");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Trigger._ClearOutputAutoTriggers(): ");
        }
    }

    /// <summary>
    /// Gives each output with a nonzero AutoOnTimePeriodID two procedures tied to its timezone: a
    /// mode-1 procedure that sends the pulse command and a mode-0 procedure that sends On. Both
    /// counters start at 32 and rise by two per output. The check after each pair therefore stops
    /// exactly at 64: the 16th scheduled output uses slots 62 and 63, and no later output is
    /// written.
    /// </summary>
    private void _DownloadOutputAutoTriggers()
    {
        // Starts as On and is changed only by the three pulse types tested below.
        var CP_CommandTypes = CPCommandType.On;

        //Control point numbering starts at 32
        var nCPNum = (short)32;
        var nTriggerNumber = (short)32;
        try
        {
            foreach (var output in SqlConn.MercuryOutputs_GetList(null, ID))
            {
                var autoOnTimePeriodID = output.AutoOnTimePeriodID;
                // Zero means the output has no automatic schedule, so it takes no slots and the
                // counters stay where they are.
                if (autoOnTimePeriodID == 0)
                {
                    continue;
                }

                var pulseType = Converter.ToEnum<PulseType>(output.PulseType);
                var pulseDuration = output.PulseDuration;
                var repeatPulseDuration = output.RepeatPulseDuration;
                var outputDevice = DeviceMap.GetItem(this, output.ID, MercuryDeviceType.Output);
                // The variable is reused here: after this line it holds the timezone's controller
                // device number, not the database ID.
                autoOnTimePeriodID = DeviceMap.GetItem(this, autoOnTimePeriodID, MercuryDeviceType.AccessLevelTimezone).DeviceNumber;
                if (pulseType == PulseType.OnOff)
                {
                    CP_CommandTypes = CPCommandType.CP_PULSEON;
                }
                else if (pulseType == PulseType.OffOn)
                {
                    CP_CommandTypes = CPCommandType.CP_PULSEOFF;
                }
                else if (pulseType == PulseType.OffOnRepeat)
                {
                    CP_CommandTypes = CPCommandType.CP_REPEATPULSEOFF;
                }

                //Active procedure
                _SetTriggerSpecControl(1, autoOnTimePeriodID, nCPNum, nTriggerNumber);
                nCPNum++;
                // The pulse durations are passed as OnTime and OffTime, as in the IO link path.
                _SetTriggerActionControl(1, nTriggerNumber, outputDevice.DeviceNumber, CP_CommandTypes, (short)pulseDuration, (short)repeatPulseDuration);
                nTriggerNumber++;

                //Deactive procedure
                _SetTriggerSpecControl(0, autoOnTimePeriodID, nCPNum, nTriggerNumber);
                nCPNum++;
                // The deactive procedure sends plain On, with the same durations as the active
                // one.
                _SetTriggerActionControl(0, nTriggerNumber, outputDevice.DeviceNumber, CPCommandType.On, (short)pulseDuration, (short)repeatPulseDuration);
                nTriggerNumber++;
                // Worked example: the first scheduled output uses 32 for its active pair and 33
                // for its deactive pair, which leaves both counters at 34.
                if (nCPNum >= 64 || nTriggerNumber >= 64)
                {
                    _logger.LogError("OutputAutoTriggers Num > 64");
                    break;
                }
            }
        }
        catch (InvalidOperationException ex)
        {
            _logger.LogWarning(ex, "Trigger._DownloadOutputAutoTriggers(): ");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Trigger._DownloadOutputAutoTriggers(): ");
        }
    }

    /// <summary>
    /// Builds the same ProcedureActionCfg control point command as _SetTriggerActionMonitor, but
    /// takes the procedure and control point numbers as int and casts them to short.
    /// </summary>
    private void _SetTriggerActionControl(int nMode, int nProcNum, int nCPNum, CPCommandType cpCommand, short OnTime, short OffTime, short RepeatCount = 0)
    {
        var cmnd = default(SCP_CMND);
        cmnd.command = CommandType.ProcedureActionCfg;
        cmnd.cu.actn.scp_number = Scp;
        cmnd.cu.actn.proc_number = (short)nProcNum;
        cmnd.cu.actn.action_type = ActionType.ControlPointCommand;
        cmnd.cu.actn.arg.cp_ctl.scp_number = 0;
        cmnd.cu.actn.arg.cp_ctl.cp_number = (short)nCPNum;
        cmnd.cu.actn.arg.cp_ctl.command = cpCommand;
        cmnd.cu.actn.arg.cp_ctl.on_time = OnTime;
        cmnd.cu.actn.arg.cp_ctl.off_time = OffTime;
        cmnd.cu.actn.arg.cp_ctl.repeat = RepeatCount;
        if (!Driver.Command(ref cmnd, Scp))
        {
            throw new InvalidOperationException("_SetTriggerActionControl(): Download io proc");
        }
    }

    /// <summary>
    /// Runs a two-phase clear over slots 64–127, the band _DownloadReaderAutoTriggers fills. The
    /// trigger loop detects failure as a false return from the two-argument Driver.Command. The
    /// procedure loop uses the overload that takes scp and parentTag, where failure shows as a null
    /// result.
    /// </summary>
    private void _ClearAutoReaderTriggers(short scp, Tag parentTag)
    {
        try
        {
            var iCmnd = default(SCP_CMND);
            for (var i = 64; i < 128; i++)
            {
                iCmnd = default(SCP_CMND);
                iCmnd.command = CommandType.TriggerCfg;
                iCmnd.cu.trgr.scp_number = Scp;
                iCmnd.cu.trgr.trgr_number = (short)i;
                iCmnd.cu.trgr.command = ProcedureCommand.None;
                iCmnd.cu.trgr.proc_num = -1;
                iCmnd.cu.trgr.src_type = SourceType.None;
                iCmnd.cu.trgr.src_number = -1;
                iCmnd.cu.trgr.tran_type = TransactionType.None;
                if (!Driver.Command(ref iCmnd, Scp))
                {
                    throw new InvalidOperationException("reader trigger rem");
                }
            }

            iCmnd = default(SCP_CMND);
            iCmnd.command = CommandType.ProcedureActionCfg;
            iCmnd.cu.actn.scp_number = Scp;
            for (var j = 64; j < 128; j++)
            {
                iCmnd.cu.actn.proc_number = (short)j;
                iCmnd.cu.actn.action_type = ActionType.DeleteAll;
                if (Driver.Command(ref iCmnd, scp, parentTag) == null)
                {
                    throw new InvalidOperationException("proc rem");
                }
            }
        }
        catch (InvalidOperationException ex)
        {
            _logger.LogWarning(ex, "Trigger._ClearIOLinkTriggers(): ");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Trigger._ClearAutoReaderTriggers(): ");
        }
    }

    /// <summary>
    /// Adds an ACRModeControl action to procedure nProcNum that switches reader acrNumber to
    /// acrMode. A null result from the driver throws, which the caller's catch handles.
    /// </summary>
    private void _SetTriggerActionReader(short nProcNum, short acrNumber, ACRMode acrMode, short scp, Tag parentTag)
    {
        var cmnd = default(SCP_CMND);
        cmnd.command = CommandType.ProcedureActionCfg;
        cmnd.cu.actn.scp_number = Scp;
        cmnd.cu.actn.proc_number = nProcNum;
        cmnd.cu.actn.action_type = ActionType.ACRModeControl;
        cmnd.cu.actn.arg.acr_mode.scp_number = 0;
        cmnd.cu.actn.arg.acr_mode.acr_number = acrNumber;
        cmnd.cu.actn.arg.acr_mode.acr_mode = acrMode;
        if (Driver.Command(ref cmnd, scp, parentTag) == null)
        {
            throw new InvalidOperationException("SetTriggerActionReader(): Download io proc");
        }
    }

    /// <summary>
    /// Sends a direct TriggerVariableCtrlCmnd with set_clear 0, clearing trigger variable var at
    /// once instead of adding a procedure action.
    /// </summary>
    private void _ClearTriggerVariable(int var, short scp, Tag parentTag)
    {
        var cmnd = default(SCP_CMND);
        cmnd.command = CommandType.TriggerVariableCtrlCmnd;
        cmnd.cu.tv_ctl.scp_number = Scp;
        cmnd.cu.tv_ctl.tv_number = (short)var;
        cmnd.cu.tv_ctl.set_clear = 0;
        if (Driver.Command(ref cmnd, scp, parentTag) == null)
        {
            throw new InvalidOperationException("_ClearTriggerVariable(): Download io proc");
        }
    }

    /// <summary>
    /// Adds an action to procedure nProcNum that writes value into trigger variable var when the
    /// procedure runs. The reader download passes 1 for the unlock procedure and 0 for the restore
    /// procedure.
    /// </summary>
    private void _SetTriggerActionVariable(short nProcNum, int var, short value, short scp, Tag parentTag)
    {
        var cmnd = default(SCP_CMND);
        cmnd.command = CommandType.ProcedureActionCfg;
        cmnd.cu.actn.scp_number = Scp;
        cmnd.cu.actn.proc_number = nProcNum;
        cmnd.cu.actn.action_type = ActionType.TriggerVariableCommand;
        cmnd.cu.actn.arg.tv_ctl.scp_number = 0;
        cmnd.cu.actn.arg.tv_ctl.tv_number = (short)var;
        cmnd.cu.actn.arg.tv_ctl.set_clear = value;
        if (Driver.Command(ref cmnd, scp, parentTag) == null)
        {
            throw new InvalidOperationException("_SetTriggerToggle(): Download io proc");
        }
    }

    /// <summary>
    /// For each door, writes reader procedures in slots 64–127 for an automatic unlock timezone or
    /// else a toggle timezone, plus an optional PIN timezone. Each procedure either unlocks the
    /// reader or sets it to the mode read from reader.Mode. The toggle path uses two or three
    /// triggers but only two procedures, so the two counters can drift apart. Each block checks for
    /// room before it writes, and any exception ends the loop.
    /// </summary>
    private void _DownloadReaderAutoTriggers(short scp, Tag parentTag)
    {
        var doors = new Doors(this);
        ACRMode readerMode = ACRMode.None;
        ACRMode unlockMode = ACRMode.Unlock;
        short procNumber = 64;
        short triggerNumber = 64;
        // Trigger variable numbers start at 1 and advance only after a door's toggle triggers are
        // written, so each toggling door gets its own variable.
        var toggleVariable = 1;
        try
        {
            foreach (var door in doors.Fields)
            {
                var readerDevice = DeviceMap.GetItem(this, door.ID, MercuryDeviceType.Reader);
                var reader = new Reader(this, door.InReaderID);
                // The two schedules exclude each other: a nonzero AutoUnlockTimePeriodID wins, and
                // the door's toggle period is then ignored.
                if (door.AutoUnlockTimePeriodID != 0)
                {
                    var unlockZone = DeviceMap.GetItem(this, door.AutoUnlockTimePeriodID, MercuryDeviceType.AccessLevelTimezone);
                    // A zone whose device number is 2 gets no triggers here.
                    if (unlockZone.DeviceNumber != 2)
                    {
                        // This block needs two triggers and two procedures, so 126 is the last
                        // allowed start; a door starting at 126 uses slots 126 and 127.
                        if (triggerNumber > 126 || procNumber > 126)
                        {
                            _logger.LogError("ReaderAutoTriggers Num > 128");
                            break;
                        }

                        // Captured before the unlock is written, so the restore procedure returns
                        // the reader to this mode.
                        readerMode = reader.Mode;
                        _SetTriggerActionReader(procNumber, (short)readerDevice.DeviceNumber, unlockMode, scp, parentTag);
                        // With FirstPersonInID on, the unlock trigger uses FIRSTMANIN instead of
                        // ONACTIVETZ. The restore trigger uses ONINACTIVETZ in both cases.
                        if (door.FirstPersonInID == Flag.On)
                        {
                            _SetTriggerSpecReader(TriggerMode.FIRSTMANIN, unlockZone.DeviceNumber, (short)readerDevice.DeviceNumber, triggerNumber, procNumber, 1, scp, parentTag);
                        }
                        else
                        {
                            _SetTriggerSpecReader(TriggerMode.ONACTIVETZ, unlockZone.DeviceNumber, (short)readerDevice.DeviceNumber, triggerNumber, procNumber, 1, scp, parentTag);
                        }

                        // Worked example: with both counters at 64, the unlock procedure and its
                        // trigger take 64, the restore procedure and its trigger take 65, and both
                        // counters end at 66.
                        triggerNumber++;
                        procNumber++;
                        _SetTriggerActionReader(procNumber, (short)readerDevice.DeviceNumber, readerMode, scp, parentTag);
                        _SetTriggerSpecReader(TriggerMode.ONINACTIVETZ, unlockZone.DeviceNumber, (short)readerDevice.DeviceNumber, triggerNumber, procNumber, 1, scp, parentTag);
                        triggerNumber++;
                        procNumber++;
                        // Asks the controller to refresh the timezone after its triggers are
                        // written. The return value of this command is not used, so it does not
                        // stop the loop.
                        var iCmnd = default(SCP_CMND);
                        iCmnd.command = CommandType.TimezoneCtrlCmnd;
                        iCmnd.cu.tz_ctl.scp_number = Scp;
                        iCmnd.cu.tz_ctl.tz_number = (short)unlockZone.DeviceNumber;
                        iCmnd.cu.tz_ctl.command = TzCommand.Refresh;
                        Driver.Command(ref iCmnd, Scp, parentTag);
                    }
                }
                else if (door.ToggleTimePeriodID != 0)
                {
                    // Cleared before the zone check, so the variable is cleared even when the zone
                    // is 2 and no triggers follow. toggleVariable is not advanced in that case,
                    // and the next toggling door uses the same number.
                    _ClearTriggerVariable(toggleVariable, scp, parentTag);
                    var toggleZone = DeviceMap.GetItem(this, door.ToggleTimePeriodID, MercuryDeviceType.AccessLevelTimezone);
                    if (toggleZone.DeviceNumber != 2)
                    {
                        // This block may use three triggers, so triggers must start no later than
                        // 125 to end at 127. It uses only two procedures, so 126 remains the
                        // procedure limit.
                        if (triggerNumber > 125 || procNumber > 126)
                        {
                            _logger.LogError("ReaderAutoTriggers Num > 128");
                            break;
                        }

                        readerMode = reader.Mode;
                        // The first toggle trigger gets the variable negated and runs the unlock
                        // procedure, which unlocks the reader and sets the variable to 1.
                        _SetTriggerToggle(-toggleVariable, toggleZone.DeviceNumber, readerDevice.DeviceNumber, triggerNumber, procNumber, 1, scp, parentTag);
                        triggerNumber++;
                        _SetTriggerActionReader(procNumber, (short)readerDevice.DeviceNumber, unlockMode, scp, parentTag);
                        _SetTriggerActionVariable(procNumber, toggleVariable, 1, scp, parentTag);
                        procNumber++;
                        // The second toggle trigger gets the variable as a positive number. Like
                        // the optional ONINACTIVETZ trigger, it points at the next procedure,
                        // which restores readerMode and sets the variable back to 0.
                        _SetTriggerToggle(toggleVariable, toggleZone.DeviceNumber, readerDevice.DeviceNumber, triggerNumber, procNumber, 1, scp, parentTag);
                        triggerNumber++;
                        // In this branch the ID is already nonzero, and an ID of -1 leaves out
                        // this trigger. Worked example: from 64/64 with the ID not -1, triggers
                        // 64–66 and procedures 64–65 are used, ending at trigger 67 and procedure
                        // 66.
                        if (door.ToggleTimePeriodID != -1)
                        {
                            _SetTriggerSpecReader(TriggerMode.ONINACTIVETZ, toggleZone.DeviceNumber, (short)readerDevice.DeviceNumber, triggerNumber, procNumber, 1, scp, parentTag);
                            triggerNumber++;
                        }

                        _SetTriggerActionReader(procNumber, (short)readerDevice.DeviceNumber, readerMode, scp, parentTag);
                        _SetTriggerActionVariable(procNumber, toggleVariable, 0, scp, parentTag);
                        procNumber++;
                        toggleVariable++;
                        var iCmnd = default(SCP_CMND);
                        iCmnd.command = CommandType.TimezoneCtrlCmnd;
                        iCmnd.cu.tz_ctl.scp_number = Scp;
                        iCmnd.cu.tz_ctl.tz_number = (short)toggleZone.DeviceNumber;
                        iCmnd.cu.tz_ctl.command = TzCommand.Refresh;
                        Driver.Command(ref iCmnd, Scp, parentTag);
                    }
                }

                // Runs for every door whose reader has a positive PinTimePeriodID, after either
                // branch above, so one door can take slots from both blocks.
                if (reader.PinTimePeriodID > 0)
                {
                    readerMode = reader.Mode;
                    var pinZone = DeviceMap.GetItem(this, reader.PinTimePeriodID, MercuryDeviceType.AccessLevelTimezone);
                    if (pinZone.DeviceNumber != 2)
                    {
                        if (triggerNumber > 126 || procNumber > 126)
                        {
                            _logger.LogError("ReaderAutoTriggers Num > 128");
                            break;
                        }

                        // The procedures for the start and the end of the timezone both set the
                        // reader to the readerMode read above.
                        _SetTriggerSpecReader(TriggerMode.ONACTIVETZ, pinZone.DeviceNumber, (short)readerDevice.DeviceNumber, triggerNumber, procNumber, 1, scp, parentTag);
                        triggerNumber++;
                        _SetTriggerActionReader(procNumber, (short)readerDevice.DeviceNumber, readerMode, scp, parentTag);
                        procNumber++;
                        _SetTriggerSpecReader(TriggerMode.ONINACTIVETZ, pinZone.DeviceNumber, (short)readerDevice.DeviceNumber, triggerNumber, procNumber, 1, scp, parentTag);
                        triggerNumber++;
                        _SetTriggerActionReader(procNumber, (short)readerDevice.DeviceNumber, readerMode, scp, parentTag);
                        procNumber++;
                    }
                }

                // Checked once per door after up to six slots have been used; each block above also
                // checks for room before writing, so no slot past 127 is used.
                if (triggerNumber >= 128 || procNumber >= 128)
                {
                    _logger.LogError("ReaderAutoTriggers Num > 128");
                    break;
                }
            }
        }
        catch (InvalidOperationException ex)
        {
            _logger.LogWarning(ex, "Trigger._ClearIOLinkTriggers(): ");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Trigger._DownloadReaderAutoTriggers(): ");
        }
    }

    /// <summary>
    /// Pairs a DuressType with a byte value. Disabled is the enum's zero member, so a new instance
    /// starts as Disabled with a Value of 0.
    /// </summary>
    private class DuressPin
    {
        public DuressType Type;

        public byte Value;

        public enum DuressType
        {
            Disabled,
            Add,
            Append
        }
    }

    /// <summary>
    /// Holds a status and a flag. The parameterless constructor and Clear both give Idle and false,
    /// because Idle is the enum's zero value.
    /// </summary>
    private sealed class CntrlrCmndStatus
    {
        public enum CmndStatus
        {
            Idle,
            Online,
            Offline,
            Download,
            Reset,
            DownloadSio,
            Connecting,
            /// <summary>
            /// None is an alias of Idle, so a status of None tests equal to Idle.
            /// </summary>
            None = Idle
        }

        public CmndStatus Status;

        public bool BeOffline;

        public CntrlrCmndStatus()
        {
        }

        public CntrlrCmndStatus(CmndStatus status, bool beOffline)
        {
            Status = status;
            BeOffline = beOffline;
        }

        public void Clear()
        {
            Status = CmndStatus.Idle;
            BeOffline = false;
        }
    }

    private partial class SendedCommands
    {
        /// <summary>
        /// ControllerID and ControllerName serve only to label the log lines OnTimer writes.
        /// </summary>
        public int ControllerID;

        public string ControllerName;

        /// <summary>
        /// Replaced by Start and released by Stop; while it is set, it calls OnTimer every 10
        /// seconds.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// Stores the command under _sync together with the time it was added, which is the age
        /// OnTimer checks.
        /// </summary>
        public void Add(HardwareCommands cmd)
        {
            lock (_sync)
            {
                _commands.Add(cmd, DateTime.Now);
            }
        }

        /// <summary>
        /// Drops the command's entry under _sync, so OnTimer will no longer report it.
        /// </summary>
        public void Remove(HardwareCommands cmd)
        {
            lock (_sync)
            {
                _commands.Remove(cmd);
            }
        }

        /// <summary>
        /// Only download-type commands are ever reported present; any other command returns false
        /// without a lookup. For download commands, FirstOrDefault yields the enum's zero value
        /// when no key matches, so a nonzero result means cmd is stored.
        /// </summary>
        public bool IsExsist(HardwareCommands cmd)
        {
            lock (_sync)
            {
                if (!IsDownloadCommand(cmd))
                {
                    return false;
                }

                return _commands.Keys.FirstOrDefault(val => val == cmd) != 0;
            }
        }

        /// <summary>
        /// Download, ClearDownload, ClearAll and Reset count as download commands.
        /// </summary>
        private bool IsDownloadCommand(HardwareCommands cmd)
        {
            if (cmd == HardwareCommands.Download || cmd == HardwareCommands.ClearDownload || cmd == HardwareCommands.ClearAll || cmd == HardwareCommands.Reset)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Calls Stop first, so calling Start twice still leaves a single timer. The first tick
        /// comes after 10 seconds, and then one every 10 seconds.
        /// </summary>
        public void Start()
        {
            Stop();
            _timer = new Timer(OnTimer, null, 10000, 10000);
        }

        /// <summary>
        /// Does nothing when no timer exists; otherwise it disposes the timer and clears the field.
        /// </summary>
        public void Stop()
        {
            lock (_sync)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        /// <summary>
        /// Worked example: a command added at 0 s is first older than 60 s at a tick between 60 and
        /// 70 s later, when it is removed and logged as unanswered. The expired keys are copied to
        /// a list first so the removals do not run while the query is still reading _commands.
        /// Exceptions are caught and logged so they do not leave the timer callback.
        /// </summary>
        private void OnTimer(object state)
        {
            lock (_sync)
            {
                try
                {
                    List<HardwareCommands> list = _commands.Where(val => (DateTime.Now - val.Value).TotalSeconds > 60.0)
                        .Select(val => val.Key).ToList();
                    foreach (HardwareCommands item in list)
                    {
                        _commands.Remove(item);
                        _logger.LogError("ControllerCommandStatus.SendingCommands.OnTimer(): No answer Command:{0} Controller ID:{1} Name:{2}", item.ToString(), ControllerID, ControllerName);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "ControllerCommandStatus.SendingCommands.OnTimer(): Controller ID:{0} Name:{1}", ControllerID, ControllerName);
                }
            }
        }
    }
}
