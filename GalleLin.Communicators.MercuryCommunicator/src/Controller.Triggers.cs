using System;

namespace GalleLin.Communicators.MercuryCommunicator;

internal sealed partial class Controller
{
    /// <summary>
    /// Trigger that runs procedure procNumber when monitor point mpNumber reports the change of
    /// state codeMap. Throws when the driver rejects it; callers catch it.
    /// </summary>
    private void _SetTriggerSpecMonitor(CodeMap codeMap, short mpNumber, short procNumber, short trgrNumber)
    {
        var cmnd = default(SCP_CMND);
        cmnd.command = CommandType.TriggerCfg;
        cmnd.cu.trgr.scp_number = Scp;
        cmnd.cu.trgr.trgr_number = trgrNumber;
        cmnd.cu.trgr.command = ProcedureCommand.Execute;
        cmnd.cu.trgr.proc_num = procNumber;
        cmnd.cu.trgr.src_type = SourceType.MonitorPoint;
        cmnd.cu.trgr.src_number = mpNumber;
        cmnd.cu.trgr.tran_type = TransactionType.CoS;
        cmnd.cu.trgr.code_map = codeMap;
        if (!Driver.Command(ref cmnd, Scp))
        {
            throw new InvalidOperationException("_SetTriggerSpecMonitor(): Download io trigger");
        }
    }

    /// <summary>
    /// Trigger that runs procedure procNumber when time zone tzNumber becomes active (nMode 1) or
    /// inactive (nMode 0).
    /// </summary>
    private void _SetTriggerSpecControl(int nMode, int tzNumber, short procNumber, short trgrNumber)
    {
        var cmnd = _TimezoneTrigger(nMode == 1 ? TriggerMode.ONACTIVETZ : TriggerMode.ONINACTIVETZ, tzNumber, trgrNumber, procNumber, ProcedureCommand.Execute);
        if (!Driver.Command(ref cmnd, Scp))
        {
            throw new InvalidOperationException("_SetTriggerSpecControl(): Download output trigger");
        }
    }

    /// <summary>
    /// Trigger of a reader rule: on time zone tzNumber becoming active or inactive, or, for
    /// FIRSTMANIN, on the first access granted at reader acrNumber while the time zone is active.
    /// </summary>
    private void _SetTriggerSpecReader(TriggerMode mode, int tzNumber, short acrNumber, short trgrNumber, short procNumber, int procCommand, short scp, Tag parentTag)
    {
        var cmnd = _TimezoneTrigger(mode, tzNumber, trgrNumber, procNumber, (ProcedureCommand)procCommand);
        if (mode == TriggerMode.FIRSTMANIN)
        {
            cmnd.cu.trgr.src_type = SourceType.Acr;
            cmnd.cu.trgr.src_number = acrNumber;
            cmnd.cu.trgr.tran_type = TransactionType.CardID;
            cmnd.cu.trgr.code_map = CodeMap.CardID_RequestGrantedFullTestUsed;
        }
        if (Driver.Command(ref cmnd, scp, parentTag) == null)
        {
            throw new InvalidOperationException("_SetTriggerSpecReader(): Download reader trigger");
        }
    }

    /// <summary>
    /// Trigger of a toggle rule: access granted at reader acrNumber while time zone tzNumber is
    /// active, and trigger variable |variable| set (variable positive) or cleared (negative).
    /// </summary>
    private void _SetTriggerToggle(int variable, int tzNumber, int acrNumber, short trgrNumber, short procNumber, int procCommand, short scp, Tag parentTag)
    {
        var cmnd = default(SCP_CMND);
        cmnd.command = CommandType.TriggerCfg;
        cmnd.cu.trgr.scp_number = Scp;
        cmnd.cu.trgr.trgr_number = trgrNumber;
        cmnd.cu.trgr.command = (ProcedureCommand)procCommand;
        cmnd.cu.trgr.proc_num = procNumber;
        cmnd.cu.trgr.src_type = SourceType.Acr;
        cmnd.cu.trgr.src_number = (short)acrNumber;
        cmnd.cu.trgr.tran_type = TransactionType.CardID;
        cmnd.cu.trgr.code_map = CodeMap.CardID_RequestGrantedFullTestUsed;
        cmnd.cu.trgr.timezone = (short)tzNumber;
        cmnd.cu.trgr.var_number = (short)variable;
        if (Driver.Command(ref cmnd, scp, parentTag) == null)
        {
            throw new InvalidOperationException("_SetTriggerToggle(): Download toggle trigger");
        }
    }

    /// <summary>
    /// Trigger record for a time zone that becomes active (ONACTIVETZ) or inactive (otherwise).
    /// </summary>
    private SCP_CMND _TimezoneTrigger(TriggerMode mode, int tzNumber, short trgrNumber, short procNumber, ProcedureCommand procCommand)
    {
        var cmnd = default(SCP_CMND);
        cmnd.command = CommandType.TriggerCfg;
        cmnd.cu.trgr.scp_number = Scp;
        cmnd.cu.trgr.trgr_number = trgrNumber;
        cmnd.cu.trgr.command = procCommand;
        cmnd.cu.trgr.proc_num = procNumber;
        cmnd.cu.trgr.src_type = SourceType.Timezone;
        cmnd.cu.trgr.src_number = (short)tzNumber;
        cmnd.cu.trgr.tran_type = TransactionType.Timezone;
        // Under the time zone transaction type, code 2 reports "became active" and code 1 "became
        // inactive" (DebugLogHelper.CodeMapInfo).
        cmnd.cu.trgr.code_map = mode == TriggerMode.ONACTIVETZ ? CodeMap.CoS_Unknown : CodeMap.CoS_Disconnected;
        cmnd.cu.trgr.timezone = (short)tzNumber;
        return cmnd;
    }
}
