/*
 * Gives names to the numeric codes of lock event records and of request record kinds, and most
 * members carry a readable label through a System.ComponentModel Description attribute. Both
 * record enums are byte-backed, and a cast from a byte with no named member still succeeds,
 * producing an unnamed value rather than an error. The two record enums overlap in numbers: codes
 * 44 to 50 carry identical labels in both, while 51 and most lower codes are worded differently.
 * The request enum is int-backed, and several of its positive values coincide with record codes.
 */
using System.ComponentModel;

namespace MobileLockOneCommon.API.Models.LockRecords;

/// <summary>
/// Lock event types as the service reports them; values are sparse, so cast only known codes.
/// </summary>
public enum LockRecordType : byte
{
    /// <summary>
    /// Value 0 is used for codes with no known meaning.
    /// </summary>
    Unknown,

    /// <summary>
    /// Explicit numbering starts at 1 and skips 2 and 3, so Enum.IsDefined is false for those codes
    /// and a cast leaves them unnamed rather than mapping them to Unknown.
    /// </summary>
    [Description("unlock by app")] UnlockByApp = 1,

    [Description("unlock by passcode")] UnlockByPasscode = 4,

    /// <summary>
    /// Here 5 and 6 mean raising and lowering a parking lock, whereas RecordTypeFromLock uses 5 and
    /// 6 for a passcode change and a single passcode removal.
    /// </summary>
    [Description("Rise the lock (for parking lock)")]
    RiseTheLock = 5,

    [Description("Lower the lock (for parking lock)")]
    LowerTheLock = 6,

    [Description("unlock by IC card")] UnlockByICCard = 7,

    [Description("unlock by fingerprint")] UnlockByFingerprint = 8,

    [Description("unlock by wrist strap")] UnlockByWristStrap = 9,

    [Description("unlock by Mechanical key")]
    UnlockByMechanicalKey = 10,

    [Description("lock by app")] LockByApp = 11,

    [Description("unlock by gateway")] UnlockByGateway = 12,

    /// <summary>
    /// Codes 13 to 28 have no member here, although RecordTypeFromLock names every one of them.
    /// </summary>
    [Description("apply some force on the Lock")]
    ApplyForceOnTheLock = 29,

    [Description("Door sensor closed")] DoorSensorClosed = 30,

    [Description("Door sensor open")] DoorSensorOpen = 31,

    [Description("open from inside")] OpenFromInside = 32,

    [Description("lock by fingerprint")] LockByFingerprint = 33,

    [Description("lock by passcode")] LockByPasscode = 34,

    [Description("lock by IC card")] LockByICCard = 35,

    [Description("lock by Mechanical key")]
    LockByMechanicalKey = 36,

    [Description("Remote Control")] RemoteControl = 37,

    /// <summary>
    /// Codes 38 to 41 are skipped here, while RecordTypeFromLock uses them for lock-reverse
    /// failures.
    /// </summary>
    [Description("received new local mail")]
    ReceivedNewLocalMail = 42,

    [Description("received new other cities' mail")]
    ReceivedNewOtherCitiesMail = 43,

    [Description("Tamper alert")] TamperAlert = 44,

    [Description("Auto Lock")] AutoLock = 45,

    [Description("unlock by unlock key")] UnlockByKey = 46,

    [Description("lock by lock key")] LockByKey = 47,

    [Description("System locked (Caused by INVALID Passcode/Fingerprint/Card several times)")]
    SystemLocked = 48,

    [Description("unlock by hotel card")] UnlockByHotelCard = 49,

    [Description("Unlocked due to the high temperature")]
    UnlockedDueToHighTemperature = 50,

    [Description("Try to unlock with a deleted card")]
    TryToUnlockWithDeletedCard = 51,

    [Description("Dead lock with APP")] DeadLockWithApp = 52,
    [Description("Dead lock with passcode")] DeadLockWithPasscode = 53,
    [Description("The car left (for parking lock)")] CarLeft = 54,
    [Description("Unlock with key fob")] UnlockWithKeyFob = 55,
    /// <summary>
    /// Code 56 is not named here, while RecordTypeFromLock uses it for the wireless key pad.
    /// </summary>
    [Description("Unlock with QR code success")] UnlockWithQRCodeSuccess = 57,
    [Description("Unlock with QR code failed, it's expired")] UnlockWithQRCodeFailedExpired = 58,

    [Description("Double locked")] DoubleLocked = 59,

    [Description("Cancel double lock")] CancelDoubleLock = 60,

    [Description("Lock with QR code success")]
    LockWithQRCodeSuccess = 61,

    [Description("Lock with QR code failed, the lock is double locked")]
    LockWithQRCodeFailedDoubleLocked = 62,

    [Description("Auto unlock at passage mode")]
    AutoUnlockAtPassageMode = 63,

    [Description("Door unclosed alarm")] DoorUnclosedAlarm = 64,

    [Description("Failed to unlock")] FailedToUnlock = 65,

    [Description("Failed to lock")] FailedToLock = 66,

    [Description("Face unlock success")] FaceUnlockSuccess = 67,

    [Description("Face unlock failed - door locked from inside")]
    FaceUnlockFailedDoorLocked = 68,

    [Description("Lock with face")] LockWithFace = 69,

    [Description("Face unlock failed - expired or ineffective")]
    FaceUnlockFailedExpiredOrIneffective = 71,

    /// <summary>
    /// The jump from 71 to 75 leaves 72 to 74 unnamed, and 70 is skipped above; RecordTypeFromLock
    /// uses 74 for a CPU card unlock failure.
    /// </summary>
    [Description("Unlocked by App granting")]
    UnlockedByAppGranting = 75,

    [Description("Unlocked by remote granting")]
    UnlockedByRemoteGranting = 76,

    [Description("Authenticated with App")]
    AuthenticatedWithApp = 77,

    [Description("Authenticated with passcode")]
    AuthenticatedWithPasscode = 78,

    [Description("Authenticated with fingerprint")]
    AuthenticatedWithFingerprint = 79,

    [Description("Authenticated with card")]
    AuthenticatedWithCard = 80,

    [Description("Authenticated with face")]
    AuthenticatedWithFace = 81,

    [Description("Authenticated with wireless key")]
    AuthenticatedWithWirelessKey = 82,

    [Description("Authenticated with palm vein")]
    AuthenticatedWithPalmVein = 83,

    /// <summary>
    /// Codes 84 and 85 share one description, so the names are numbered to stay distinct.
    /// </summary>
    [Description("Palm vein unlock success")]
    PalmVeinUnlockSuccess1 = 84,

    /// <summary>
    /// Searching by label alone cannot tell this member from PalmVeinUnlockSuccess1, since both
    /// carry the same text.
    /// </summary>
    [Description("Palm vein unlock success")]
    PalmVeinUnlockSuccess2 = 85,

    [Description("Lock with palm vein")]
    LockWithPalmVein = 86,

    /// <summary>
    /// At 88 this is the highest code, well inside the byte range, and 87 has no member.
    /// </summary>
    [Description("Palm vein unlock failed - expired or ineffective")]
    PalmVeinUnlockFailedExpiredOrIneffective = 88
}

/// <summary>
/// Event codes as recorded by the lock itself; the same number can differ in meaning from
/// LockRecordType, e.g. 30.
/// </summary>
public enum RecordTypeFromLock : byte
{
    /// <summary>
    /// Unknown gets 0 implicitly, so default(RecordTypeFromLock) is Unknown, and it carries no
    /// Description.
    /// </summary>
    Unknown,
    [Description("Mobile Unlock")] MobileUnlock = 1,
    [Description("Keyboard Password Unlock")] KeyboardPasswordUnlock = 4,
    [Description("Keyboard Modify Password")] KeyboardModifyPassword = 5,
    [Description("Keyboard Remove Single Password")] KeyboardRemoveSinglePassword = 6,
    [Description("Error Password Unlock")] ErrorPasswordUnlock = 7,
    [Description("Keyboard Remove All Passwords")] KeyboardRemoveAllPasswords = 8,
    [Description("Keyboard Password Kicked")] KeyboardPasswordKicked = 9,
    [Description("Use Delete Code")] UseDeleteCode = 10,
    [Description("Passcode Expired")] PasscodeExpired = 11,
    [Description("Space Insufficient")] SpaceInsufficient = 12,
    [Description("Passcode In BlackList")] PasscodeInBlackList = 13,
    [Description("Door Reboot")] DoorReboot = 14,
    [Description("Add IC")] AddIC = 15,
    [Description("Clear IC Succeed")] ClearICSucceed = 16,
    [Description("IC Unlock Succeed")] IcUnlockSucceed = 17,
    [Description("Delete IC Succeed")] DeleteICSucceed = 18,
    /// <summary>
    /// Has no Description attribute, unlike its neighbours, so description lookups find none here.
    /// </summary>
    BongUnlockSucceed = 19,
    [Description("FR Unlock Succeed")] FrUnlockSucceed = 20,
    [Description("Add FR")] AddFR = 21,
    [Description("FR Unlock Failed")] FrUnlockFailed = 22,
    [Description("Delete FR Succeed")] DeleteFRSucceed = 23,
    [Description("Clear FR Succeed")] ClearFRSucceed = 24,
    [Description("IC Unlock Failed")] IcUnlockFailed = 25,
    [Description("BLE Lock")] BleLock = 26,
    [Description("Key Unlock")] KeyUnlock = 27,
    [Description("Gateway Unlock")] GatewayUnlock = 28,
    [Description("Illegal Unlock")] IllegalUnlock = 29,
    [Description("Door Sensor Lock")] DoorSensorLock = 30,
    [Description("Door Sensor Unlock")] DoorSensorUnlock = 31,
    [Description("Door Go Out")] DoorGoOut = 32,
    [Description("FR Lock")] FrLock = 33,
    [Description("Passcode Lock")] PasscodeLock = 34,
    [Description("IC Lock")] ICLock = 35,
    [Description("Key Lock")] KeyLock = 36,
    [Description("Remote Control Key")] RemoteControlKey = 37,
    [Description("Passcode Unlock Failed Lock Reverse")] PasscodeUnlockFailedLockReverse = 38,
    [Description("IC Unlock Failed Lock Reverse")] IcUnlockFailedLockReverse = 39,
    [Description("FR Unlock Failed Lock Reverse")] FrUnlockFailedLockReverse = 40,
    [Description("App Unlock Failed Lock Reverse")] AppUnlockFailedLockReverse = 41,
    /// <summary>
    /// Codes 44 to 50 repeat the LockRecordType labels word for word, while 42 and 43 have no
    /// member in this enum.
    /// </summary>
    [Description("Tamper alert")] TamperAlert = 44,
    [Description("Auto Lock")] AutoLock = 45,
    [Description("unlock by unlock key")] UnlockByKey = 46,
    [Description("lock by lock key")] LockByKey = 47,
    [Description("System locked (Caused by INVALID Passcode/Fingerprint/Card several times)")] SystemLocked = 48,
    [Description("unlock by hotel card")] UnlockByHotelCard = 49,
    [Description("Unlocked due to the high temperature")] UnlockedDueToHighTemperature = 50,
    /// <summary>
    /// Code 51 differs from LockRecordType, which labels it as an unlock attempt with a deleted
    /// card.
    /// </summary>
    [Description("IC Unlock Failed Blacklist")] IcUnlockFailedBlacklist = 51,
    [Description("Wireless Key Fob")] WirelessKeyFob = 55,
    [Description("Wireless Key Pad")] WirelessKeyPad = 56,
    /// <summary>
    /// 74 follows 56 here, leaving 57 to 73 unnamed, and the two members after it take their
    /// implicit numbers from this value.
    /// </summary>
    [Description("CPU Card Unlock Failed")] CPUCardUnlockFailed = 74,
    // Named by the scheduler's FENRIVEX lock-record handling (GalleLin.Services.Scheduler's FENRIVEXActions._NormalizeEvent);
    // no file gives their codes.
    OpenLock_SetPassword,
    /// <summary>
    /// With no explicit values, these two continue from the 74 above, so OpenLock_SetPassword is 75
    /// and this member is 76, the numbers LockRecordType gives to app and remote granting unlocks.
    /// </summary>
    OpenLock_ResetPassword,
}

/// <summary>
/// Record kinds used in requests; negative values sit beside the positive codes, so this is not a
/// byte enum.
/// </summary>
public enum RequestRecordType
{
    /// <summary>
    /// -5 and -4 lie below every record code, so they match no member of either byte-backed record
    /// enum.
    /// </summary>
    Face = -5,
    QRcode = -4,
    /// <summary>
    /// Codes 4, 7 and 8 equal the LockRecordType codes for unlocking by passcode, IC card and
    /// fingerprint.
    /// </summary>
    KeyboardPassword = 4,
    ICcard = 7,
    Ringerprint = 8,
    /// <summary>
    /// Code 55 is a key fob event in both record enums.
    /// </summary>
    Remote = 55
}
