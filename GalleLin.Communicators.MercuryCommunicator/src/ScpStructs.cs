/*
 * Defines value types that copy the driver's command and reply records byte for byte. To build a
 * command, set SCP_CMND.command, then fill the one member of the overlapped SCP_CMND_UNION that
 * the UnionField attributes pair with that code. A reply is read the same way: check
 * SCP_REPLY.type before reading SCP_REPLY.u, and note that a transaction reply nests one more
 * tagged union. All records except ScpVersion and CC_ALVL_TZ use Pack = 4, so no field is aligned
 * past 4 bytes and a long can follow a short after only 2 padding bytes. Reordering, adding or
 * retyping a field shifts every later offset.
 */
using System;
using System.Runtime.InteropServices;
using GalleLin.Common.Mercury;

namespace GalleLin.Communicators.MercuryCommunicator
{
    // Command and reply records of the SCP driver, laid out as the driver reads and writes them:
    // a 4-byte code followed by a union of the records. Fields are the ones the communicator sets
    // or reads. The driver stand-in (stubs/MercuryScpDriver) reads the same layout.

    /// <summary>
    /// One command to the driver: the command code and the record for that code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct SCP_CMND
    {
        /// <summary>
        /// Because the code takes 4 bytes, the union that follows begins at offset 4. Reading a
        /// member that does not match this code reinterprets the bytes of another record.
        /// </summary>
        public CommandType command;
        /// <summary>
        /// UnionSwitch names the sibling field, as a string, whose value selects the union member.
        /// If command is renamed, this string no longer matches any field.
        /// </summary>
        [UnionSwitch("command")]
        public SCP_CMND_UNION cu;
    }

    /// <summary>
    /// The command records; the one named by SCP_CMND.command is meaningful.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 4)]
    public struct SCP_CMND_UNION
    {
        /// <summary>
        /// Every member sits at offset 0, so all members share the same bytes and writing one
        /// overwrites the others. The union is as large as its largest member. A default SCP_CMND
        /// is all zero bytes, so any field of the chosen record that is not set stays zero.
        /// </summary>
        [FieldOffset(0), UnionField(CommandType.enCcSystem)] public CC_SYS system;
        /// <summary>
        /// Two UnionField attributes map both the create-channel and delete-channel codes to this
        /// one CC_CHANNEL record.
        /// </summary>
        [FieldOffset(0), UnionField(CommandType.enCcCreateChannel), UnionField(CommandType.enCcDeleteChannel)] public CC_CHANNEL channel;
        [FieldOffset(0), UnionField(CommandType.enCcCreateScpLn)] public CC_NEWSCP_LN newscp_ln;
        [FieldOffset(0), UnionField(CommandType.enCcDeleteScp)] public CC_DELETESCP deletescp;
        /// <summary>
        /// attach and detach are both CC_ATTACHSCP at offset 0, so they are the same 6 bytes under
        /// two names.
        /// </summary>
        [FieldOffset(0), UnionField(CommandType.AttachSCPToChannel)] public CC_ATTACHSCP attach;
        [FieldOffset(0), UnionField(CommandType.DetachSCPFromChannel)] public CC_ATTACHSCP detach;
        [FieldOffset(0), UnionField(CommandType.ScpSpecification)] public CC_SCP_SCP scp_scp;
        [FieldOffset(0), UnionField(CommandType.AccessDatabaseSpec)] public CC_SCP_ADBS scp_adbs;
        [FieldOffset(0), UnionField(CommandType.DaylightSpecification)] public CC_SCP_DST scp_dst;
        /// <summary>
        /// SetTime, SCPReset, ScpStatusRequest and SaveCfgSettings all carry a CC_SCP_NUMBER, so
        /// time, reset, idrq and configsave alias one short at offset 0.
        /// </summary>
        [FieldOffset(0), UnionField(CommandType.SetTime)] public CC_SCP_NUMBER time;
        [FieldOffset(0), UnionField(CommandType.SetPassword)] public CC_PSWD pswd;
        [FieldOffset(0), UnionField(CommandType.SCPReset)] public CC_SCP_NUMBER reset;
        [FieldOffset(0), UnionField(CommandType.ScpStatusRequest)] public CC_SCP_NUMBER idrq;
        [FieldOffset(0), UnionField(CommandType.SIOStRq)] public CC_SIO_SRQ sio_srq;
        [FieldOffset(0), UnionField(CommandType.SetTransactionIndex)] public CC_TRAN_IDX tran_idx;
        [FieldOffset(0), UnionField(CommandType.SaveCfgSettings)] public CC_SCP_NUMBER configsave;
        [FieldOffset(0), UnionField(CommandType.Msp1Cfg)] public CC_MSP1 msp1;
        [FieldOffset(0), UnionField(CommandType.InputCfg)] public CC_IP ip;
        [FieldOffset(0), UnionField(CommandType.MonitorPointCfg)] public CC_MP mp;
        [FieldOffset(0), UnionField(CommandType.OutputCfg)] public CC_OP op;
        [FieldOffset(0), UnionField(CommandType.ControlPointCfg)] public CC_CP cp;
        [FieldOffset(0), UnionField(CommandType.ReaderCfg)] public CC_RDR rdr;
        [FieldOffset(0), UnionField(CommandType.AccessControlReaderCfg)] public CC_ACR acr;
        [FieldOffset(0), UnionField(CommandType.ACRCmnd)] public CC_ACR_MODE acr_mode;
        [FieldOffset(0), UnionField(CommandType.MomentaryUnlock)] public CC_UNLOCK unlock;
        [FieldOffset(0), UnionField(CommandType.ForcedOpenMaskCtrl)] public CC_MASK_CTL fo_mask;
        [FieldOffset(0), UnionField(CommandType.MonitorPointMaskCtrl)] public CC_MP_MASK mp_mask;
        [FieldOffset(0), UnionField(CommandType.ControlPointCmnd)] public CC_CP_CTL cp_ctl;
        [FieldOffset(0), UnionField(CommandType.TimezoneCfg)] public CC_SCP_TZ scp_timezone;
        [FieldOffset(0), UnionField(CommandType.TimezoneCtrlCmnd)] public CC_TZ_CTL tz_ctl;
        [FieldOffset(0), UnionField(CommandType.HolidayCfg)] public CC_SCP_HOLIDAY scp_holiday;
        [FieldOffset(0), UnionField(CommandType.CardFormatterCfg)] public CC_SCP_CFMT scp_cfmt;
        [FieldOffset(0), UnionField(CommandType.AccessLevelCfg)] public CC_ALVL alvl;
        [FieldOffset(0), UnionField(CommandType.CardholderAddI64)] public CC_ADBC_I64 adbcI64;
        [FieldOffset(0), UnionField(CommandType.CardholderAddI64DT)] public CC_ADBC_I64DT adbcI64dt;
        [FieldOffset(0), UnionField(CommandType.CardholderDeleteI64)] public CC_CARD_DELI64 crd_deli64;
        [FieldOffset(0), UnionField(CommandType.FreePass)] public CC_APB_FREE apb_free;
        [FieldOffset(0), UnionField(CommandType.TriggerCfg)] public CC_TRGR trgr;
        [FieldOffset(0), UnionField(CommandType.ProcedureActionCfg)] public CC_ACTN actn;
        [FieldOffset(0), UnionField(CommandType.TriggerVariableCtrlCmnd)] public CC_TV_CTL tv_ctl;
        [FieldOffset(0), UnionField(CommandType.AreaCfg)] public CC_AREA area;
        [FieldOffset(0), UnionField(CommandType.AreaCtrl)] public CC_AREA_CTL area_ctl;
        [FieldOffset(0), UnionField(CommandType.ElevatorAccessLevelCfg)] public CC_ELALVL elalvl;
        [FieldOffset(0), UnionField(CommandType.SioCfg)] public CC_SIO sio;
    }

    /// <summary>
    /// Five shorts with no padding, giving 10 bytes with 2-byte alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_SYS
    {
        public short nPorts;
        public short nScps;
        public short nTimezones;
        public short nHolidays;
        public short bDirectMode;
    }

    /// <summary>
    /// An enum field takes the size of its underlying type, so the offsets of cPort and of the ints
    /// after it follow CommunicationsType's base type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_CHANNEL
    {
        public short nChannelId;
        public CommunicationsType cType;
        public short cPort;
        public int baud_rate;
        public int timer1;
        public int timer2;
        public short cRTSMode;
    }

    /// <summary>
    /// Fixed buffers are inline bytes, not references: cCommString occupies 32 bytes and
    /// cPswdString 16 inside the record. Indexing a fixed buffer is not bounds-checked, so any copy
    /// into these buffers has to stop at those lengths.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct CC_NEWSCP_LN
    {
        public short nSCPId;
        public short address;
        public CommunicationsType CommAccess;
        public short e_max;
        public int poll_delay;
        public int offline_time;
        public fixed byte cCommString[32];
        public fixed byte cPswdString[16];
    }

    /// <summary>
    /// A single short, 2 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_DELETESCP
    {
        public short nSCPid;
    }

    /// <summary>
    /// Three shorts, 6 bytes. The attach and detach union members both use this record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_ATTACHSCP
    {
        public short nSCPId;
        public short nChannelId;
        public short nToAltPort;
    }

    /// <summary>
    /// Records that only name the SCP (set time, reset, status request, save settings).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_SCP_NUMBER
    {
        public short scp_number;
    }

    /// <summary>
    /// Offsets under Pack = 4 are: number 0, nMsp1Port 2, nTransactions 4, the shorts nSio through
    /// nDstID at 8 to 22, gmt_offset 24, nTz 28, nHol 30, nMpg 32 and nTranLimit 34, for 36 bytes.
    /// Each int already falls on a 4-byte boundary, so no padding appears.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_SCP_SCP
    {
        public short number;
        public short nMsp1Port;
        public int nTransactions;
        public short nSio;
        public short nMp;
        public short nCp;
        public short nAcr;
        public short nAlvl;
        public short nTrgr;
        public short nProc;
        public short nDstID;
        public int gmt_offset;
        public short nTz;
        public short nHol;
        public short nMpg;
        public short nTranLimit;
    }

    /// <summary>
    /// After two shorts, nCards lands at offset 4. The twelve shorts after it fill bytes 8 to 31,
    /// giving 32 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_SCP_ADBS
    {
        public short nScpID;
        public short nAlvl;
        public int nCards;
        public short nPinDigits;
        public short bIssueCode;
        public short bApbLocation;
        public short bActDate;
        public short bDeactDate;
        public short bVacationDate;
        public short bUpgradeDate;
        public short bUserLevel;
        public short bUseLimit;
        public short bSupportTimedApb;
        public short nTz;
        public short nHostResponseTimeout;
    }

    /// <summary>
    /// Thirteen shorts with no padding, 26 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_SCP_DST
    {
        public short nScpID;
        public short nSYear;
        public short nSMonth;
        public short nSDay;
        public short nSHh;
        public short nSMm;
        public short nSSs;
        public short nEYear;
        public short nEMonth;
        public short nEDay;
        public short nEHh;
        public short nEMm;
        public short nESs;
    }

    /// <summary>
    /// A byte buffer needs no alignment, so password starts at offset 2, right after scp_number,
    /// and the record is 18 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct CC_PSWD
    {
        public short scp_number;
        public fixed byte password[16];
    }

    /// <summary>
    /// Three shorts, 6 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_SIO_SRQ
    {
        public short scp_number;
        public short first;
        public short count;
    }

    /// <summary>
    /// Pack = 4 places tran_index at offset 4, leaving 2 padding bytes after scp_number, for 8
    /// bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_TRAN_IDX
    {
        public short scp_number;
        public int tran_index;
    }

    /// <summary>
    /// The three shorts fill bytes 0 to 5 and 2 padding bytes follow, so baud_rate sits at 8 and
    /// reply_time at 12. The size then rounds up to 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_MSP1
    {
        public short scp_number;
        public short msp1_number;
        public short port_number;
        public int baud_rate;
        public short reply_time;
    }

    /// <summary>
    /// icvt_num takes the size of InputIcvtNum's underlying type, so the offsets of debounce and
    /// hold_time move if that enum's base type changes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_IP
    {
        public short scp_number;
        public short sio_number;
        public short input;
        public InputIcvtNum icvt_num;
        public short debounce;
        public short hold_time;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_MP
    {
        public short scp_number;
        public short mp_number;
        public short sio_number;
        public short ip_number;
        public LfCode lf_code;
        public MPCMode mode;
        public short delay_entry;
        public short delay_exit;
    }

    /// <summary>
    /// Four shorts, 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_OP
    {
        public short scp_number;
        public short sio_number;
        public short output;
        public short mode;
    }

    /// <summary>
    /// Five shorts, 10 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_CP
    {
        public short scp_number;
        public short cp_number;
        public short sio_number;
        public short op_number;
        public short dflt_pulse;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_RDR
    {
        public short scp_number;
        public short sio_number;
        public short reader;
        public CardDataFormat dt_fmt;
        public KeyPadMode keypad_mode;
        public LedDriverMode led_drive_mode;
    }

    /// <summary>
    /// lastModified is the only field declared int and it comes first, at offset 0. Every later
    /// field is a short or an enum, so from access_cfg onward the offsets depend on the enums'
    /// underlying types.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_ACR
    {
        public int lastModified;
        public short scp_number;
        public short acr_number;
        public AccessCfg access_cfg;
        public short pair_acr_number;
        public short rdr_sio;
        public short rdr_number;
        public short strk_sio;
        public short strk_number;
        public short strike_t_min;
        public short strike_t_max;
        public StrikeMode strike_mode;
        public short door_sio;
        public short door_number;
        public short dc_held;
        public short rex0_sio;
        public short rex0_number;
        public short rex1_sio;
        public short rex1_number;
        public short altrdr_sio;
        public short altrdr_number;
        public AlternateReader altrdr_spec;
        public short cd_format;
        public APBProcessingMode apb_mode;
        public short apb_in;
        public short apb_to;
        public Spare spare;
        public ACRFlags actl_flags;
        public OfflineReaderMode offline_mode;
        public ACRMode default_mode;
        public short default_led_mode;
        public short pre_alarm;
        public short apb_delay;
        public short strk_t2;
        public short dc_held2;
    }

    /// <summary>
    /// This record is also nested in CC_ACTN_ARG for the ACRModeControl action, so changing it
    /// changes both the ACRCmnd command and procedure actions.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_ACR_MODE
    {
        public short scp_number;
        public short acr_number;
        public ACRMode acr_mode;
    }

    /// <summary>
    /// Three shorts, 6 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_UNLOCK
    {
        public short scp_number;
        public short acr_number;
        public short floor;
    }

    /// <summary>
    /// Three shorts, 6 bytes, the same shape as CC_MP_MASK below.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_MASK_CTL
    {
        public short scp_number;
        public short acr_number;
        public short set_clear;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_MP_MASK
    {
        public short scp_number;
        public short mp_number;
        public short set_clear;
    }

    /// <summary>
    /// This record is also nested in CC_ACTN_ARG as the ControlPointCommand action, so a
    /// control-point action carries its own scp_number and cp_number.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_CP_CTL
    {
        public short scp_number;
        public short cp_number;
        public CPCommandType command;
        public short on_time;
        public short off_time;
        public short repeat;
    }

    /// <summary>
    /// One interval of a time zone: days and holiday bits, start and end in minutes of the day.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_TZ_INTERVAL
    {
        public MercDaysType i_days;
        /// <summary>
        /// In minutes of the day, 08:30 is 8 * 60 + 30 = 510. A short holds the 1440 minutes of a
        /// day with room to spare.
        /// </summary>
        public short i_start;
        public short i_end;
    }

    /// <summary>
    /// The twelve intervals are separate named fields, not an array, so they lie inline one after
    /// another and have no index. Code that fills interval k must pick the field by name.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_SCP_TZ
    {
        public short nScpID;
        public short number;
        public TzMode mode;
        public short intervals;
        public CC_TZ_INTERVAL i1;
        public CC_TZ_INTERVAL i2;
        public CC_TZ_INTERVAL i3;
        public CC_TZ_INTERVAL i4;
        public CC_TZ_INTERVAL i5;
        public CC_TZ_INTERVAL i6;
        public CC_TZ_INTERVAL i7;
        public CC_TZ_INTERVAL i8;
        public CC_TZ_INTERVAL i9;
        public CC_TZ_INTERVAL i10;
        public CC_TZ_INTERVAL i11;
        public CC_TZ_INTERVAL i12;
    }

    /// <summary>
    /// Two shorts, then a TzCommand whose size follows that enum's underlying type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_TZ_CTL
    {
        public short scp_number;
        public short tz_number;
        public TzCommand command;
    }

    /// <summary>
    /// Six shorts fill bytes 0 to 11, so type_mask starts at offset 12.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_SCP_HOLIDAY
    {
        public short nScpID;
        public short number;
        public short year;
        public short month;
        public short day;
        public short extend;
        public MercHolidayMask type_mask;
    }

    /// <summary>
    /// Twelve shorts, 24 bytes. CC_CFMT_MT2 below has nine shorts, 18 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_CFMT_SENSOR
    {
        public short flags;
        public short bits;
        public short pe_ln;
        public short pe_loc;
        public short po_ln;
        public short po_loc;
        public short fc_ln;
        public short fc_loc;
        public short ch_ln;
        public short ch_loc;
        public short ic_ln;
        public short ic_loc;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_CFMT_MT2
    {
        public short flags;
        public short min_digits;
        public short max_digits;
        public short fc_ln;
        public short fc_loc;
        public short ch_ln;
        public short ch_loc;
        public short ic_ln;
        public short ic_loc;
    }

    /// <summary>
    /// Both members start at offset 0, so the union is 24 bytes, the size of sensor. After mt2_acs
    /// is written, the last 6 bytes keep whatever sensor left there. Unlike the other unions here,
    /// no UnionSwitch or UnionField attribute ties a member to a field.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 4)]
    public struct CC_CFMT_ARG
    {
        [FieldOffset(0)] public CC_CFMT_SENSOR sensor;
        [FieldOffset(0)] public CC_CFMT_MT2 mt2_acs;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_SCP_CFMT
    {
        public short nScpID;
        public short number;
        public GalleLin.Common.CardFormatType function_id;
        public int facility;
        public int offset;
        public CC_CFMT_ARG arg;
    }

    /// <summary>
    /// Time zone numbers of an access level, one per ACR. tz is an inline array of 64 shorts,
    /// reached through its first element.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_ALVL
    {
        /// <summary>
        /// scp_number is at 0, alvl_number at 2 and tz at 4 (2-byte aligned), giving a 132-byte
        /// record.
        /// </summary>
        public short scp_number;
        public short alvl_number;
        public CC_ALVL_TZ tz;
    }

    /// <summary>
    /// Size = 64 * sizeof(short) reserves 128 bytes even though only FixedElementField is declared.
    /// Element i is read or written through a pointer to FixedElementField plus i, which is valid
    /// for i from 0 to 63.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 64 * sizeof(short))]
    public struct CC_ALVL_TZ
    {
        public short FixedElementField;
    }

    /// <summary>
    /// Card record with activation and deactivation dates (days since 1900-01-01).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct CC_ADBC_I64
    {
        public int lastModified;
        public short scp_number;
        public CardHolderState flags;
        public long card_number;
        public short issue_code;
        /// <summary>
        /// pin (16 bytes) and alvl (32 shorts, 64 bytes) are both inline fixed buffers with no
        /// bounds checks.
        /// </summary>
        public fixed byte pin[16];
        public fixed short alvl[32];
        public short apb_loc;
        public int act_date;
        public int dact_date;
    }

    /// <summary>
    /// Pack = 4 places cardholder_id at offset 4 after 2 padding bytes, for 12 bytes. With default
    /// packing the long would sit at 8 and the record would be 16 bytes, so the Pack setting fixes
    /// this size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_CARD_DELI64
    {
        public short scp_number;
        public long cardholder_id;
    }

    /// <summary>
    /// The short is at 0, then 2 padding bytes, the int at 4 and apb_area at 8, and the size rounds
    /// up to 12.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_APB_FREE
    {
        public short scp_number;
        public int cardholder_id;
        public short apb_area;
    }

    /// <summary>
    /// Every field from command onward alternates shorts with enums, so the offsets depend on the
    /// underlying types of ProcedureCommand, SourceType, TransactionType and CodeMap.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_TRGR
    {
        public short scp_number;
        public short trgr_number;
        public ProcedureCommand command;
        public short proc_num;
        public SourceType src_type;
        public short src_number;
        public TransactionType tran_type;
        public CodeMap code_map;
        public short timezone;
        public short var_number;
    }

    /// <summary>
    /// Its members are the same records used for the ControlPointCmnd, ACRCmnd and
    /// TriggerVariableCtrlCmnd commands, but they are tagged here by ActionType values instead of
    /// CommandType.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 4)]
    public struct CC_ACTN_ARG
    {
        [FieldOffset(0), UnionField(ActionType.ControlPointCommand)] public CC_CP_CTL cp_ctl;
        [FieldOffset(0), UnionField(ActionType.ACRModeControl)] public CC_ACR_MODE acr_mode;
        [FieldOffset(0), UnionField(ActionType.TriggerVariableCommand)] public CC_TV_CTL tv_ctl;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_ACTN
    {
        public short scp_number;
        public short proc_number;
        public ActionType action_type;
        /// <summary>
        /// action_type selects the arg member, the same way command does in SCP_CMND.
        /// </summary>
        [UnionSwitch("action_type")]
        public CC_ACTN_ARG arg;
    }

    /// <summary>
    /// Three shorts, 6 bytes. It serves both as the TriggerVariableCtrlCmnd command and as a
    /// procedure action.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_TV_CTL
    {
        public short scp_number;
        public short tv_number;
        public short set_clear;
    }

    /// <summary>
    /// Time zone per floor of an elevator access level.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct CC_ELALVL
    {
        /// <summary>
        /// number is at 2 and tz holds 128 shorts (256 bytes) from offset 4, giving 260 bytes.
        /// </summary>
        public short scp_number;
        public short number;
        public fixed short tz[128];
    }

    /// <summary>
    /// An SIO module of the SCP: its number (sio + 32 * channel), model, bus address and port.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_SIO
    {
        public short scp_number;
        /// <summary>
        /// For example, SIO 3 on channel 1 is 3 + 32 * 1 = 35. Going back, 35 / 32 = 1 gives the
        /// channel and 35 % 32 = 3 gives the SIO.
        /// </summary>
        public short sio_number;
        public short model;
        public short address;
        public short port;
        public short enable;
    }

    /// <summary>
    /// Five shorts fill bytes 0 to 9, then flags follows at the size of AreaFlags' underlying type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_AREA
    {
        public short scp_number;
        public short area_number;
        public short occ_max;
        public short occ_up;
        public short occ_down;
        public AreaFlags flags;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct CC_AREA_CTL
    {
        public short scp_number;
        public short area_number;
        public AreaCommand command;
        public short value;
    }

    /// <summary>
    /// One reply of the driver: its kind, the SCP it comes from and the record for that kind.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct SCP_REPLY
    {
        /// <summary>
        /// type selects the one member of u that holds meaningful data, so check it before reading
        /// u.
        /// </summary>
        public ReplyType type;
        /// <summary>
        /// This is held as an int, whereas the command records hold SCP numbers in shorts.
        /// </summary>
        public int nSCPNumber;
        [UnionSwitch("type")]
        public SCP_REPLY_UNION u;
    }

    /// <summary>
    /// As in the command union, every member sits at offset 0, so reading the wrong one
    /// reinterprets the bytes of another reply.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 4)]
    public struct SCP_REPLY_UNION
    {
        [FieldOffset(0), UnionField(ReplyType.DirectCommandStatus)] public SCPReplyCmndStatus cmnd_sts;
        [FieldOffset(0), UnionField(ReplyType.CommStatus)] public SCPReplyCommStatus comm;
        [FieldOffset(0), UnionField(ReplyType.TranLogEvent)] public SCPReplyTransaction tran;
        [FieldOffset(0), UnionField(ReplyType.IDReport)] public SCPReplyIDReport id;
        [FieldOffset(0), UnionField(ReplyType.SioStatus)] public SCPReplySrSio sts_sio;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct SCPReplyCmndStatus
    {
        public CommandStatus status;
        public int sequence_number;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct SCPReplyCommStatus
    {
        public ReplyCommStatus status;
        public ReplyErrorStatus error_code;
    }

    /// <summary>
    /// Four shorts fill bytes 0 to 7, serial_number is at 8, the eight ints run through byte 39,
    /// and six shorts fill 40 to 51, for 52 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct SCPReplyIDReport
    {
        public short scp_id;
        public short device_ver;
        public short sft_rev_major;
        public short sft_rev_minor;
        public int serial_number;
        public int ram_size;
        public int ram_free;
        public int e_sec;
        public int db_max;
        public int db_active;
        public int adb_max;
        public int adb_active;
        public short bio1_max;
        public short bio1_active;
        public short bio2_max;
        public short bio2_active;
        public short nOemCode;
        public short firmware_advisory;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct SCPReplySrSio
    {
        public short number;
        public short com_status;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct SCPReplyTransaction
    {
        /// <summary>
        /// ser_num is at 0 and time at 4. From source_type onward the offsets follow the enums'
        /// underlying types.
        /// </summary>
        public int ser_num;
        public int time;
        public SourceType source_type;
        public short source_number;
        public TransactionType tran_type;
        public TranCode tran_code;
        /// <summary>
        /// tran_type selects arg, so a transaction reply nests two tagged unions: SCP_REPLY.type
        /// selects tran, then tran_type selects its argument.
        /// </summary>
        [UnionSwitch("tran_type")]
        public SCPReplyTransactionArg arg;
    }

    [StructLayout(LayoutKind.Explicit, Pack = 4)]
    public struct SCPReplyTransactionArg
    {
        [FieldOffset(0), UnionField(TransactionType.CardFull)] public TranCardFull c_full;
        [FieldOffset(0), UnionField(TransactionType.CardID)] public TranCardID c_id;
        [FieldOffset(0), UnionField(TransactionType.CoS)] public TranCoS cos;
        [FieldOffset(0), UnionField(TransactionType.CoSDoor)] public TranCoSDoor door;
    }

    /// <summary>
    /// Under Pack = 4, format_number is at 0, facility_code at 4 after 2 padding bytes, and
    /// cardholder_id at 8, for 16 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TranCardFull
    {
        public short format_number;
        public int facility_code;
        public long cardholder_id;
    }

    /// <summary>
    /// format_number is at 0, followed by 2 padding bytes and cardholder_id at 4, for 12 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TranCardID
    {
        public short format_number;
        public long cardholder_id;
    }

    /// <summary>
    /// Two shorts, 4 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TranCoS
    {
        public short status;
        public short old_sts;
    }

    /// <summary>
    /// Four shorts, 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TranCoSDoor
    {
        public short door_status;
        public short door_prior;
        public short ap_status;
        public short ap_prior;
    }

    /// <summary>
    /// Version of the driver library.
    /// </summary>
    public struct ScpVersion
    {
        /// <summary>
        /// There is no StructLayout attribute, but C# structs default to sequential layout, so the
        /// four ints sit at 0, 4, 8 and 12.
        /// </summary>
        public int ProductMajor;
        public int ProductMinor;
        public int BuildNumber;
        public int RevisionNumber;
    }
}
