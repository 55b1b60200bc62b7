using System;

namespace GalleLin.Communicators.MercuryCommunicator
{
    // Codes of the SCP driver protocol, written out as the communicator uses them. The driver
    // stand-in (stubs/MercuryScpDriver) reads the same numbers.

    /// <summary>
    /// Command codes of SCP_CMND.command.
    /// </summary>
    public enum CommandType : int
    {
        enCcNop = 0,
        enCcSystem = 1,
        Shutdown = 2,
        enCcCreateChannel = 3,
        enCcDeleteChannel = 4,
        enCcCreateScpLn = 5,
        enCcDeleteScp = 6,
        AttachSCPToChannel = 7,
        DetachSCPFromChannel = 8,
        ScpSpecification = 10,
        AccessDatabaseSpec = 11,
        DaylightSpecification = 12,
        SetTime = 13,
        SetPassword = 14,
        SCPReset = 15,
        ScpStatusRequest = 16,
        SIOStRq = 17,
        SetTransactionIndex = 18,
        SaveCfgSettings = 19,
        Msp1Cfg = 20,
        InputCfg = 21,
        MonitorPointCfg = 22,
        OutputCfg = 23,
        ControlPointCfg = 24,
        ReaderCfg = 25,
        AccessControlReaderCfg = 26,
        ACRCmnd = 27,
        MomentaryUnlock = 28,
        ForcedOpenMaskCtrl = 29,
        MonitorPointMaskCtrl = 30,
        ControlPointCmnd = 31,
        TimezoneCfg = 32,
        TimezoneCtrlCmnd = 33,
        HolidayCfg = 34,
        CardFormatterCfg = 35,
        AccessLevelCfg = 36,
        CardholderAddI64 = 37,
        CardholderAddI64DT = 38,
        CardholderDeleteI64 = 39,
        FreePass = 40,
        TriggerCfg = 41,
        ProcedureActionCfg = 42,
        TriggerVariableCtrlCmnd = 43,
        AreaCfg = 44,
        AreaCtrl = 45,
        ElevatorAccessLevelCfg = 46,
        SioCfg = 47,
    }

    /// <summary>
    /// Kind of an SCP_REPLY.
    /// </summary>
    public enum ReplyType : int
    {
        Empty = 0,
        ACK = 1,
        NAK = 2,
        CommStatus = 3,
        DirectCommandStatus = 4,
        IDReport = 5,
        TranLogEvent = 6,
        SioStatus = 7,
        UTAGReport = 8,
        TranLogStatus = 9,
        MSP1Status = 10,
        MonitorPointStatus = 11,
        ControlPointStatus = 12,
        ACRStatus = 13,
        TimezoneStatus = 14,
        TriggerVariableStatus = 15,
        Unknown = 16,
    }

    /// <summary>
    /// Result of one command, reported in SCPReplyCmndStatus.
    /// </summary>
    public enum CommandStatus : int
    {
        Failed = 0,
        OK = 1,
        NAK = 2,
    }

    public enum ReplyCommStatus : int
    {
        Unknown = 0,
        Ok = 1,
        Failed = 2,
    }

    public enum ReplyErrorStatus : int
    {
        NoError = 0,
        Timeout = 1,
        SequenceNumber = 2,
        CRCError = 3,
        ReplyTooLong = 4,
        CommandTooLong = 5,
        Deleted = 6,
        Detached = 7,
        Cipher = 8,
    }

    /// <summary>
    /// Channel state as the driver reports it.
    /// </summary>
    public enum DriverState : int
    {
        Offline = 0,
        Online = 1,
    }

    /// <summary>
    /// Level of the driver's own log file.
    /// </summary>
    public enum LogLevel : int
    {
        Trace = 0,
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Fatal = 5,
        LogOff = 6,
    }

    [Flags]
    public enum CommunicationsType : short
    {
        Serial = 0x0001,
        TcpIp = 0x0002,
        AcceptRemote = 0x0004,
        DisableAutoTransaction = 0x0100,
    }

    /// <summary>
    /// Source of a transaction (SCPReplyTransaction.source_type, CC_TRGR.src_type).
    /// </summary>
    public enum SourceType : short
    {
        None = 0,
        ScpLcl = 1,
        SioDiagnostic = 2,
        SioCommunication = 3,
        SioTamper = 4,
        SioPower = 5,
        MonitorPoint = 6,
        ControlPoint = 7,
        Acr = 8,
        AcrSensor = 9,
        AcrTamper = 10,
        Area = 11,
        Timezone = 12,
    }

    /// <summary>
    /// Transaction type; the numbers are those of the code tables in DebugLogHelper.
    /// </summary>
    public enum TransactionType : short
    {
        None = 0x00,
        SioComm = 0x02,
        CardBin = 0x03,
        CardBcd = 0x04,
        CardFull = 0x05,
        CardID = 0x06,
        CoS = 0x07,
        REX = 0x08,
        CoSDoor = 0x09,
        Timezone = 0x0C,
        Acr = 0x0D,
        Area = 0x0F,
    }

    /// <summary>
    /// Transaction code. Its meaning depends on the transaction type (see DebugLogHelper.TranCodeInfo);
    /// the names carry the meaning the communicator reads them with.
    /// </summary>
    public enum TranCode : short
    {
        CoS_None = 0x00,
        Sys_SCPPowerUpDiagnostics = 0x01,
        Sys_HostCommunicationsOffline = 0x02,
        Sys_HostCommunicationsOnline = 0x03,
        Sys_TransactionCountExceedsThePresetLimit = 0x04,
        SioComm_Online_Normalconnection = 0x05,
        SioComm_HexLoadReport_SernumIsAddressLoaded = 0x06,
        CardFull_RequestGranted_FacilityCodeVerifiedNotUsed = 0x07,
        CardFull_RequestGranted_FacilityCodeVerifiedDoorUsed = 0x08,
        CardFull_AccessDenied_Timeout = 0x09,
        CardFull_ReportingThatThisCardIsAboutToGetAccessGranted = 0x0A,
        CardFull_AccessDeniedCountExceeded = 0x0B,
        CardFull_AccessDenied_Denied = 0x0C,
    }

    /// <summary>
    /// Transaction codes of the CardID type (0x06).
    /// </summary>
    public enum TranCodeCardID : short
    {
        Rejected_DeActivated = 0x01,
        Rejected_BeforeActivationDate = 0x02,
        Rejected_AfterExpirationDate = 0x03,
        Rejected_InvalidTime = 0x04,
        Rejected_InvalidPin = 0x05,
        Rejected_APBViolation = 0x06,
        Granted_APBViolationNotUsed = 0x07,
        Granted_APBViolationUsed = 0x08,
        Rejected_DuressCodeDetected = 0x09,
        Granted_DuressUsed = 0x0A,
        Granted_DuressNotUsed = 0x0B,
        Granted_FullTestNotUsed = 0x0C,
        Granted_FullTestUsed = 0x0D,
        Rejected_NeverAllowedAtThisReader = 0x0E,
        Rejected_NoSecondCardPresented = 0x0F,
        Rejected_OccupancyLimitReached = 0x10,
        Rejected_AreaIsNotEnabled = 0x11,
        Rejected_UseLimit = 0x12,
    }

    /// <summary>
    /// Transaction codes of the SioComm type (0x02).
    /// </summary>
    public enum SioCommTranCode : short
    {
        Timeout = 0x02,
        InvalidIdentification = 0x03,
        CommandToLong = 0x04,
        Online = 0x05,
        HexLoadReport = 0x06,
    }

    /// <summary>
    /// Change-of-state codes a trigger reacts to (CC_TRGR.code_map).
    /// </summary>
    public enum CodeMap : short
    {
        CoS_Disconnected = 0x01,
        CoS_Unknown = 0x02,
        CoS_Secure = 0x03,
        CoS_Alarm = 0x04,
        CoS_Fault = 0x05,
        CoS_ExitProggess = 0x06,
        CoS_EntryProgress = 0x07,
        CardID_RequestGrantedFullTestUsed = 0x0D,
    }

    /// <summary>
    /// Link status of an SIO (SCPReplySrSio.com_status).
    /// </summary>
    public enum ConnectionStatus : short
    {
        Secure = 0x03,
    }

    /// <summary>
    /// Status bits of a cabinet tamper input.
    /// </summary>
    public enum StsCabinetTamper : int
    {
        Normal = 0x00,
        OpenNow = 0x01,
        OpenLatched = 0x02,
        ShortNow = 0x03,
        ShortLatched = 0x04,
        Mask = 0x07,
    }

    /// <summary>
    /// Status bits of a power-fault input.
    /// </summary>
    public enum StsPowerTamper : int
    {
        Normal = 0x00,
        OpenNow = 0x01,
        OpenLatched = 0x02,
        ShortNow = 0x03,
        ShortLatched = 0x04,
        Mask = 0x07,
    }

    /// <summary>
    /// Status bits of the SCP's local monitor input.
    /// </summary>
    public enum StsLocal : int
    {
        Normal = 0x00,
        Open = 0x01,
        ShortNow = 0x03,
        ShortLatched = 0x04,
        Mask = 0x07,
    }

    /// <summary>
    /// Status bits of a monitor point input.
    /// </summary>
    public enum StsXInput : int
    {
        Normal = 0x00,
        Open = 0x01,
        ShortNow = 0x03,
        ShortLatched = 0x04,
        ExceedsPresetLimit = 0x05,
        Mask = 0x07,
    }

    /// <summary>
    /// Card record flags (CC_ADBC_I64.flags).
    /// </summary>
    [Flags]
    public enum CardHolderState : short
    {
        None = 0x00,
        Active = 0x01,
        OneFree = 0x02,
    }

    /// <summary>
    /// Reader data format flags (CC_RDR.dt_fmt).
    /// </summary>
    [Flags]
    public enum CardDataFormat : short
    {
        None = 0x00,
        D1D0 = 0x01,
        ZTRIM = 0x02,
        T2FMT = 0x04,
        BIDIR = 0x08,
        NRTHRN = 0x10,
        CASIF2F = 0x20,
    }

    public enum KeyPadMode : short
    {
        NONE = 0,
        MR20 = 1,
        MR20NT = 2,
        HID = 3,
        INDALA = 4,
        OEMX1 = 5,
    }

    public enum LedDriverMode : short
    {
        None = 0,
        BICOLOR = 1,
    }

    /// <summary>
    /// Reader role in a paired door (CC_ACR.access_cfg).
    /// </summary>
    public enum AccessCfg : short
    {
        Single = 0,
        Master = 1,
        Slave = 2,
    }

    public enum AlternateReader : short
    {
        None = 0,
    }

    public enum Spare : short
    {
        None = 0,
    }

    public enum StrikeMode : short
    {
        Close = 1,
        Open = 2,
    }

    /// <summary>
    /// Input circuit type (CC_IP.icvt_num).
    /// </summary>
    public enum InputIcvtNum : short
    {
        NormallyClosed = 0,
        NormallyOpen = 1,
    }

    /// <summary>
    /// Log function code of a monitor point (CC_MP.lf_code).
    /// </summary>
    public enum LfCode : short
    {
        MPLG_0 = 0,
        MPLG_2 = 2,
    }

    /// <summary>
    /// Monitor point mode (CC_MP.mode).
    /// </summary>
    public enum MPCMode : short
    {
        Normal = 0,
        NonLatching = 1,
        Latching = 2,
    }

    /// <summary>
    /// Time zone mode (CC_SCP_TZ.mode).
    /// </summary>
    public enum TzMode : short
    {
        Off = 0,
        On = 1,
        Scan = 2,
    }

    public enum TzCommand : short
    {
        Refresh = 4,
    }

    public enum ProcedureCommand : short
    {
        None = 0,
        Execute = 1,
    }

    /// <summary>
    /// Action of a procedure (CC_ACTN.action_type).
    /// </summary>
    public enum ActionType : short
    {
        DeleteAll = 0,
        ControlPointCommand = 2,
        ACRModeControl = 7,
        TriggerVariableCommand = 15,
    }

    /// <summary>
    /// Day and holiday bits of a time zone interval (CC_TZ_INTERVAL.i_days).
    /// </summary>
    [Flags]
    public enum MercDaysType : short
    {
        None = 0x0000,
        Sunday = 0x0001,
        Monday = 0x0002,
        Tuesday = 0x0004,
        Wednesday = 0x0008,
        Thursday = 0x0010,
        Friday = 0x0020,
        Saturday = 0x0040,
        Monday_Friday = Monday | Tuesday | Wednesday | Thursday | Friday,
        AllDays = Sunday | Monday_Friday | Saturday,
        Holiday1 = 0x0100,
        Holiday2 = 0x0200,
        Holiday3 = 0x0400,
        Holiday4 = 0x0800,
    }

    /// <summary>
    /// Holiday list bits of a holiday (CC_SCP_HOLIDAY.type_mask).
    /// </summary>
    [Flags]
    public enum MercHolidayMask : short
    {
        None = 0x00,
        List1 = 0x01,
        List2 = 0x02,
        List3 = 0x04,
        List4 = 0x08,
    }

    /// <summary>
    /// Area settings (CC_AREA.flags).
    /// </summary>
    [Flags]
    public enum AreaFlags : short
    {
        None = 0x00,
        Enabled = 0x01,
        UpperEvent = 0x02,
        LowerEvent = 0x04,
    }

    /// <summary>
    /// Area control (CC_AREA_CTL.command).
    /// </summary>
    public enum AreaCommand : short
    {
        SetOccupancy = 1,
        SetMaxOccupancy = 2,
    }

    /// <summary>
    /// Anti-passback processing of a reader (CC_ACR.apb_mode).
    /// </summary>
    public enum APBProcessingMode : short
    {
        None = 0,
        Check = 1,
        Any = 2,
        DLY_R = 3,
        DLY_A = 4,
    }
}
