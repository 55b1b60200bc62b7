/*
 * Enumerations shared by the protocol's PDU classes: message identifiers, door, lock and sensor
 * states, card and credential types, command results and timing modes. Each member has an explicit
 * number, and PDU Build methods cast members straight to bytes. The numbers are therefore what
 * goes on the wire, and renumbering a member changes the encoding. Several enums declare byte or
 * ushort as their base type to match the size of the field they fill; the rest are int-based.
 */
namespace PelvoMex;

/// <summary>
/// Matches HandleState value for value from 0 to 4 and adds UNKNOWN_SIDE_USED as 5. A 5 cast to
/// HandleState is therefore not a named member.
/// </summary>
public enum ActivatorState
{
    UNKNOWN = 0,
    NOT_USED = 1,
    INSIDE_USED = 2,
    OUTSIDE_USED = 3,
    BOTH_USED = 4,
    UNKNOWN_SIDE_USED = 5
}

/// <summary>
/// The numbering is sparse: 2 and 3 have no member, so casting either gives an unnamed value rather
/// than an error. NOT_APPLICABLE at 127 still fits the byte base.
/// </summary>
public enum AccessDecision : byte
{
    DENIED = 0,
    GRANTED = 1,
    ANOTHER_CREDENTIAL_REQUESTED = 4,
    NOT_APPLICABLE = 127,
}

/// <summary>
/// The Description attributes hold display text. The modes run from free (1, 2) through inside-out
/// (3, 4) to restricted (5, 6), and each pair is split into a locked and a security-locked variant.
/// PDUGetSupportedDoorModesResult holds an array of these.
/// </summary>
public enum LanlatoDoorMode
{
    [System.ComponentModel.Description("The door mode is unknown")]
    UNKNOWN = 0,
    [System.ComponentModel.Description("The door allows free access. No credentials need to be checked to allow entry. The door is open.")]
    FREE_OPEN = 1,
    [System.ComponentModel.Description("The door allows free access. No credentials need to be checked to allow entry. The door is unlocked.")]
    FREE_UNLOCKED = 2,
    [System.ComponentModel.Description("Free passage is allowed from inside to outside, but access from outside in is restricted. The door is locked.")]
    INSIDEOUT_LOCKED = 3,
    [System.ComponentModel.Description("Free passage is allowed from inside to outside, but access from outside in is restricted. The door is security locked.")]
    INSIDEOUT_SECURED = 4,
    [System.ComponentModel.Description("The entry is restricted so entry is only allowed if the ACU commands it. The door is locked.")]
    RESTRICTED_LOCKED = 5,
    [System.ComponentModel.Description("The entry is restricted so entry is only allowed if the ACU commands it. The door is security locked.")]
    RESTRICTED_SECURED = 6,
}

/// <summary>
/// BOTH (3) equals INSIDE | OUTSIDE (1 | 2) numerically, but the enum is not marked [Flags], so 3
/// is read as its own member. PDUIndicationCommand writes this value through _WriteEnum.
/// </summary>
public enum LanlatoDoorSide : byte
{
    UNKNOWN = 0,
    INSIDE = 1,
    OUTSIDE = 2,
    BOTH = 3,
}

public enum LanlatoDoorState
{
        UNKNOWN = 0,
        OPEN = 1,
        CLOSED = 2,
}

/// <summary>
/// Byte-sized; 0 is reserved and has no message meaning.
/// </summary>
public enum AuditTrailMessageType : byte
{
    RESERVED = 0,
    NACK = 1,
    AUDIT_TRAIL_ITEM = 2,
    AUDIT_TRAIL_IS_EMPTY = 3,
    AUDIT_TRAIL_ITEMS_ADDED = 4,
    AUDIT_TRAIL_ITEMS_OVERWRITTEN = 5,
}

/// <summary>
/// The high byte selects the card family and the low byte the variant, with low byte 0 naming the
/// family itself. For example, MIFARE_DESFIRE 0x0104 is family 0x01, variant 0x04. ISO14443B_DATA
/// at 0x0800 lists no variants.
/// </summary>
public enum CardTypeAndDetails : ushort
{
    UNKNOWN = 0,

    // Mifare
    MIFARE = 0x0100,
    MIFARE_CLASSIC_1K = 0x0101,
    MIFARE_CLASSIC_4K = 0x0102,
    MIFARE_ULTRALIGHT = 0x0103,
    MIFARE_DESFIRE = 0x0104,
    MIFARE_PLUS = 0x0105,
    // Other contactless cards
    ICLASS = 0x0200,
    LOW_FREQUENCY = 0x0300,    // HID prox, EM Marin, Nedap
    RESERVED = 0x0400,
    PICOPASS = 0x0500,
    // Legic
    LEGIC = 0x0600,
    LEGIC_PRIME = 0x0601,
    LEGIC_ISO15693 = 0x0602,
    LEGIC_ISO14443A = 0x0603,
    LEGIC_ISO14443B = 0x0604,
    LEGIC_INSIDE_SECURE = 0x0605,
    LEGIC_FELICA_SUBSET = 0x0606,
    // SEOS or SIO
    SIO = 0x0700,
    SIO_ISO14443A_SEOS = 0x0701,
    SIO_ISO14443B_SEOS = 0x0702,
    SIO_MIFARE_CLASSIC_SE = 0x0703,
    SIO_MIFARE_DESFIRE_SE = 0x0704,
    ISO14443B_DATA = 0x0800
}

/// <summary>
/// Most members use one high byte per block kind with low byte 0. CUSTOM (0x0010) and DYNAMIC_DATA
/// (0x0201) break that pattern, and the latter shares high byte 0x02 with MIFARE_UID. Code must
/// therefore compare whole values, not just the high byte.
/// </summary>
public enum CredentialBlockType : ushort
{
    UNKNOWN = 0,

    CUSTOM = 0x0010,
    SOURCE_DETAILS = 0x0100,

    MIFARE_UID = 0x0200,

    DYNAMIC_DATA = 0x0201,

    ICLASS_ACCESS_ID = 0x0300,
    ISO14443B_UID = 0x0400,
    ISO15693_UID = 0x0500,
    LEGIC_UID = 0x0600,
    SIO = 0x0700,
    PIN = 0x0800,
    PICOPASS_SERIAL_NUMBER = 0x0900,
}

public enum DeviceGroupInfoNotificationType
{
    EXISTING = 0,
    ADDED = 1,
    REMOVED = 2
}

/// <summary>
/// RESERVED at 4 sits between INT16 and BYTE_ARRAY, so the byte values of the defined types are not
/// contiguous.
/// </summary>
public enum DeviceParameterType : byte
{
    UINTVAR = 0,
    BOOLEAN = 1,
    STRING = 2,
    INT16 = 3,
    RESERVED = 4,
    BYTE_ARRAY = 5
}

public enum DtcSelection
{
    ALL = 0,
    HAS_FAILED = 1,
    NOT_COMPLETED = 2,
    IS_FAILING = 3,
}

public enum ExecuteMode : byte
{
    ASAP = 0,
    IMMEDIATE = 1,
    DOORSEQUENCE = 2
}

public enum HandleState
{
        UNKNOWN = 0,
        NOT_USED = 1,
        INSIDE_USED = 2,
        OUTSIDE_USED = 3,
        BOTH_USED = 4
}

/// <summary>
/// PDUIndicationCommand writes each member as one byte by a direct cast. Values run 0 to 18, with
/// RESERVED1 holding 2.
/// </summary>
public enum Indication : byte
{
    KEYPAD = 0,
    USE_TAG = 1,
    RESERVED1 = 2,
    GRANTED = 3,
    DENIED = 4,
    BACKLIGHT = 5,
    ARMED = 6,
    DISARMED = 7,
    APPL1 = 8,
    APPL2 = 9,
    APPL3 = 10,
    DOOR_HELD = 11,
    DOOR_FORCED = 12,
    USER_ATTENTION = 13,
    FIRE_ALARM = 14,
    BEACON_SIGNAL = 15,
    BURGLARY_ALARM = 16,
    PANIC_ALARM = 17,
    ACKNOWLEDGE = 18
}

public enum KeyCylinderState
{
    UNKNOWN = 0,
    NOT_USED = 1,
    USED = 2,
    USED_POS_0 = 3,
    USED_POS_1 = 4,
    USED_POS_2 = 5,
}

public enum LockState
{
        UNKNOWN = 0,
        UNLOCKED = 1,
        LOCKED = 2,
        SECURED = 3,
        INDETERMINATE = 4,
        JAMMED = 5,
}

/// <summary>
/// PDU ID.
/// </summary>
public enum PDUID : byte
{
    /// <summary>
    /// Each ID is one byte on the wire. A command and its result usually take consecutive numbers,
    /// e.g. GetTimeCommand 43 and GetTimeResult 44. The state groups from 64 up step by four (64,
    /// 68, 72 … 88). This leaves gaps such as 4, 14 and 67 that map to no member.
    /// </summary>
    Unknown = 0,

    HelloRequest = 1,
    HelloResponse = 2,

    DeviceGroupInfoNotification = 3,

    CredentialNotification = 5,
    KeypadNotification = 6,

    RestartCommand = 7,

    IndicationCommand = 8,
    IndicationResult = 9,

    GetSupportedDoorModesCommand = 10,
    GetSupportedDoorModesResult = 11,

    DoorOpeningCommand = 12,
    DoorOpeningResult = 13,

    SetDoorModeCommand = 15,
    SetDoorModeResult = 16,

    StatusRequest = 17,
    StatusResponse = 18,

    GetDeviceParameterCommand = 19,
    GetDeviceParameterResult = 20,

    DtcNotification = 21,

    GetDtcStatusCommand = 22,
    GetDtcStatusResult = 23,

    ClearDtcCommand = 24,
    ClearDtcResult = 25,

    GetDeviceListCommand = 26,
    GetDeviceListResult = 27,

    GetAuditTrailCommand = 30,
    GetAuditTrailResult = 31,
    AuditTrailNotification = 32,

    TimeNotification = 40,
    SetTimeCommand = 41,
    SetTimeResult = 42,
    GetTimeCommand = 43,
    GetTimeResult = 44,

    SetDeviceParameterCommand = 50,
    SetDeviceParameterResult = 51,

    DeviceParameterNotification = 52,

    SetCredentialCommand = 55,
    SetCredentialResult = 56,
    DeleteCredentialCommand = 57,
    DeleteCredentialResult = 58,
    CredentialManagementNotification = 59,

    GetDoorStateCommand = 64,
    DoorStateResult = 65,
    DoorStateNotification = 66,

    GetLockStateCommand = 68,
    LockStateResult = 69,
    LockStateNotification = 70,

    GetKeyCylinderStateCommand =72,
    KeyCylinderStateResult=73,
    KeyCylinderStateNotification=74,

    GetHandleStateCommand = 76,
    HandleStateResult = 77,
    HandleStateNotification = 78,

    GetTamperStateCommand = 80,
    TamperStateResult = 81,
    TamperStateNotification = 82,

    GetActivatorStateCommand = 84,
    ActivatorStateResult = 85,
    ActivatorStateNotification = 86,

    GetDoorModeCommand = 88,
    GetDoorModeResult = 89,
    DoorModeNotification = 90,
}

public enum ProductClass : int
{
    UNKNOWN = 0,
    ALARM_LIGHT = 1,
    DOOR_AUTOMATICS = 2,
    DOOR_AUTOMATICS_MOTION_SENSOR = 3,
    ELECTRIC_STRIKE = 4,
    GATEWAY = 5,
    IO_MODULE = 6,
    KEYPAD = 7,
    KEYPAD_READER = 8,
    LOCK = 9,
    MAGNETIC_DOOR_HOLDER = 10,
    MAGNETIC_LOCK = 11,
    MOTION_SENSOR = 12,
    MOTORLOCK_CONTROLLER = 13,
    PANIC_BAR = 14,
    PUSHBUTTON_DISABLED = 15,
    PUSHBUTTON_EMERGENCY = 16,
    PUSHBUTTON_EXIT = 17,
    READER = 18,
    SECURITY_LOCK = 19,
    HYBRID_LOCK = 20,
    ELMECH_LOCKING_INTERFACE = 21,
    ESCAPE_ROUTE = 22
}

/// <summary>
/// 0 is reserved. PDUGetAuditTrailCommand defaults to START_NEW_READ_SEQUENCE and writes it as the
/// last payload byte.
/// </summary>
public enum ReadSequence : byte
{
    RESERVED = 0,
    [System.ComponentModel.Description("Start new read sequence")]
    START_NEW_READ_SEQUENCE = 1,
    [System.ComponentModel.Description("Continue read sequence")]
    CONTINUE_READ_SEQUENCE = 2,
}

/// <summary>
/// PDUStatusResponse casts this int enum to a byte, which every member from 0 to 9 fits. The Result
/// properties of the result PDUs use the same type.
/// </summary>
public enum Status
{
    UNKNOWN = 0,
    OK = 1,
    OK_PENDING = 2,
    FAIL = 3,
    UNAVAILABLE = 4,
    FAIL_TYPE_ERROR = 5,
    FAIL_ENUM_ERROR = 6,
    FAIL_UNKNOWN_ID = 7,
    FAIL_FORM_OR_LEN = 8,
    FAIL_PERMISSION = 9,
}

public enum TamperState
{
        UNKNOWN = 0,
        NO_TAMPER = 1,
        TAMPER = 2,
}

/// <summary>
/// Byte-sized, with DEFAULT at 0.
/// </summary>
public enum TimingMode : byte
{
    DEFAULT = 0,
    TIME = 1,
    INFINITE = 2
}
