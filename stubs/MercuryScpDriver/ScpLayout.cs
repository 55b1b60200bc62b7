// Stand-in for the record layout of the Mercury SCP driver (its C header): the command and reply codes
// and the byte offsets of the fields the stand-in reads or writes. The communicator (GalleLin.Communicators.MercuryCommunicator, ScpStructs.cs
// and ScpEnums.cs) lays its records out the same way.
namespace MercuryScpDriver
{
    internal static class ScpLayout
    {
        // SCP_CMND: int command, then the command record.
        public const int CommandCode = 0;
        public const int CommandRecord = 4;

        // Command codes read by the stand-in.
        public const int CmdSystem = 1;
        public const int CmdShutdown = 2;
        public const int CmdCreateChannel = 3;
        public const int CmdDeleteChannel = 4;
        public const int CmdCreateScp = 5;
        public const int CmdDeleteScp = 6;
        public const int CmdAttachScp = 7;
        public const int CmdDetachScp = 8;
        public const int CmdScpSpecification = 10;
        public const int CmdAccessDatabaseSpec = 11;
        public const int CmdScpStatusRequest = 16;
        public const int CmdAcrMode = 27;
        public const int CmdControlPoint = 31;
        public const int CmdCardAdd = 37;
        public const int CmdCardAddDT = 38;
        public const int CmdCardDelete = 39;

        // Record offsets (from the start of the record).
        public const int ChannelId = 0;            // CC_CHANNEL.nChannelId
        public const int ChannelType = 2;          // CC_CHANNEL.cType
        public const int NewScpId = 0;             // CC_NEWSCP_LN.nSCPId
        public const int NewScpAddress = 2;        // CC_NEWSCP_LN.address
        public const int NewScpCommString = 16;    // CC_NEWSCP_LN.cCommString[32]
        public const int DeleteScpId = 0;          // CC_DELETESCP.nSCPid
        public const int AttachScpId = 0;          // CC_ATTACHSCP.nSCPId
        public const int AttachChannelId = 2;      // CC_ATTACHSCP.nChannelId
        public const int ScpSpecGmtOffset = 24;    // CC_SCP_SCP.gmt_offset
        public const int AdbsCards = 4;            // CC_SCP_ADBS.nCards
        public const int AcrModeAcr = 2;           // CC_ACR_MODE.acr_number
        public const int AcrModeMode = 4;          // CC_ACR_MODE.acr_mode
        public const int CpCtlCp = 2;              // CC_CP_CTL.cp_number
        public const int CpCtlCommand = 4;         // CC_CP_CTL.command
        public const int CardAddFlags = 6;         // CC_ADBC_I64(DT).flags
        public const int CardAddNumber = 8;        // CC_ADBC_I64(DT).card_number
        public const int CardDeleteNumber = 4;     // CC_CARD_DELI64.cardholder_id

        // SCP_REPLY: int type, int nSCPNumber, then the reply record.
        public const int ReplyType = 0;
        public const int ReplyScp = 4;
        public const int ReplyRecord = 8;
        public const int ReplySize = 128;

        public const int ReplyCommStatus = 3;
        public const int ReplyCommandStatus = 4;
        public const int ReplyIdReport = 5;
        public const int ReplyTransaction = 6;

        // SCPReplyCmndStatus: int status, int sequence_number. CommandStatus: Failed 0, OK 1, NAK 2.
        public const int StatusFailed = 0;
        public const int StatusOk = 1;
        public const int StatusNak = 2;
        // SCPReplyCommStatus: int status, int error_code. Ok 1, Failed 2; error Detached 7, Deleted 6.
        public const int CommOk = 1;
        public const int CommFailed = 2;
        public const int CommNoError = 0;
        public const int CommDeleted = 6;
        public const int CommDetached = 7;

        // SCPReplyIDReport offsets.
        public const int IdScpId = 0;
        public const int IdDeviceVer = 2;
        public const int IdSerialNumber = 8;
        public const int IdESec = 20;
        public const int IdDbMax = 24;
        public const int IdDbActive = 28;

        // SCPReplyTransaction offsets and the codes the stand-in reports.
        public const int TranSerNum = 0;
        public const int TranTime = 4;
        public const int TranSourceType = 8;
        public const int TranSourceNumber = 10;
        public const int TranType = 12;
        public const int TranCode = 14;
        public const int TranArg = 16;             // TranCoS.status for CoS
        public const short SourceControlPoint = 7;
        public const short SourceAcr = 8;
        public const short TranTypeCoS = 0x07;
        public const short TranTypeAcr = 0x0D;
        public const short CoSSecure = 0x03;       // relay released
        public const short CoSActive = 0x04;       // relay energised
        // CC_CP_CTL.command values that release the relay (CPCommandType Off and Deactivate); the
        // others energise or pulse it.
        public const short ControlPointOff = 1;
        public const short ControlPointDeactivate = 10;
    }
}
