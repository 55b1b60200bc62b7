/*
 * Defines the event values of MobileLockOne hardware in two outer classes, each tagged with
 * HardwareType.MobileLockOne. MobileLockOneConfig covers communication and synchronization, and
 * MobileLockOneLock covers per-lock control, download and audit events. Every nested class derives
 * from BaseEventValue and has one constructor taking its ValueIDs value, which also fixes StateID
 * to the matching EventStateIDs member, so each value carries the kind its number belongs to. Most
 * members carry Description text, and the zero member Undefined is described as Unknown
 * throughout. LockAudit alone pins its numbers explicitly; the other enums count up from zero by
 * position.
 */
using System;
using System.ComponentModel;


namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        [Serializable]
        [HardwareType(HardwareType.MobileLockOne)]
        public class MobileLockOneConfig
        {
            public MobileLockOneConfig()
            { }

            [Serializable]
            public class CommunicationStatus : BaseEventValue
            {
                /// <summary>
                /// Failed is 3 and InProgress 4, after the Online 1 and Offline 2 shared with the
                /// Mercury communication enums.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined,
                    [Description("On line")]
                    Online,
                    [Description("Off line")]
                    Offline,
                    [Description("Failed")]
                    Failed,
                    [Description("In progress")]
                    InProgress
                };

                /// <summary>
                /// No parameterless constructor is declared, so each value is created with a
                /// ValueIDs member, and StateID is fixed here rather than passed in.
                /// </summary>
                public CommunicationStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MobileLockOneCommunicationStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class SynchronizationStatus : BaseEventValue
            {
                /// <summary>
                /// SyncStarted is 1 and SyncFinished 2, the gateway members take 3 to 6 and the
                /// lock members 7 to 10.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined,
                    [Description("Synchronization started")]
                    SyncStarted,
                    [Description("Synchronization has been finished")]
                    SyncFinished,
                    /// <summary>
                    /// Texts containing {0} are composite format strings that need one argument
                    /// before display; shown without formatting, the placeholder appears as
                    /// written.
                    /// </summary>
                    [Description("Gateway '{0}' added")]
                    GatewayAdded,
                    [Description("Gateway '{0}' updated")]
                    GatewayUpdated,
                    [Description("Gateway '{0}' removed")]
                    GatewayRemoved,
                    [Description("Getting gateways failed: {0}")]
                    GatewaysSyncFailed,
                    [Description("Lock '{0}' added")]
                    LockAdded,
                    [Description("Lock '{0}' updated")]
                    LockUpdated,
                    [Description("Lock '{0}' removed")]
                    LockRemoved,
                    [Description("Getting locks failed: {0}")]
                    LocksSyncFailed
                };

                public SynchronizationStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MobileLockOneSynchronizationStatus;
                    ValueID = valueID;
                }
            }
        }

        /// <summary>
        /// Groups the per-lock values; like MobileLockOneConfig, it only nests value classes and
        /// declares an empty constructor.
        /// </summary>
        [Serializable]
        [HardwareType(HardwareType.MobileLockOne)]
        public class MobileLockOneLock
        {
            public MobileLockOneLock()
            { }

            [Serializable]
            public class ControlStatus : BaseEventValue
            {
                /// <summary>
                /// The Unlock triple takes 1 to 3, then OpeningRequestSent is 4 and
                /// OpeningRequested 5. These last two carry no Description, so only their names
                /// serve as text.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined,
                    [Description("Command unlock")]
                    Command_Unlock,
                    [Description("Command unlock executed")]
                    Executed_Unlock,
                    [Description("Command unlock failed")]
                    Failed_Unlock,
                    OpeningRequestSent,
                    OpeningRequested,
                };

                public ControlStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MobileLockOneLockControlStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class DownloadStatus : BaseEventValue
            {
                /// <summary>
                /// The three downloads come as Starting, Completed, Failed triples: cards 1 to 3,
                /// EKeys 6 to 8 and passcodes 9 to 11. The two Unsupported members sit at 4 and 5,
                /// and DuplicatePasscode at 12. Numbers are implicit, so inserting anywhere above
                /// shifts every later member.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined,
                    [Description("Cards downloading")]
                    Starting_DownloadCards,
                    [Description("Cards downloaded")]
                    Completed_DownloadCards,
                    [Description("Cards download failed")]
                    Failed_DownloadCards,
                    [Description("Unsupported multiple time periods")]
                    UnsupportedMultipleTimePeriods,
                    [Description("Unsupported multiple access levels")]
                    UnsupportedMultipleAccessLevels,

                    [Description("EKeys downloading")]
                    Starting_DownloadEKeys,
                    [Description("EKeys downloaded")]
                    Completed_DownloadEKeys,
                    [Description("EKeys download failed")]
                    Failed_DownloadEKeys,

                    [Description("Passcodes downloading")]
                    Starting_DownloadPasscodes,
                    [Description("Passcodes downloaded")]
                    Completed_DownloadPasscodes,
                    [Description("Passcodes download failed")]
                    Failed_DownloadPasscodes,
                    [Description("Duplicate passcode")]
                    DuplicatePasscode,
                    /// <summary>
                    /// From DownloadError at 13 to Success at 24 the members are single states with
                    /// no Description text.
                    /// </summary>
                    DownloadError,
                    EKeysDownloaded,
                    EKeysDownloading,
                    Error,
                    Failure,
                    InProgress,
                    PasscodeCardGrouIDsStarted,
                    PasscodeCardGroupIDsDone,
                    PasscodeCardGroupIDsDuplicityPasscode,
                    PasscodeCardGroupIDsError,
                    Skipped_Not_MLO,
                    Success,
                };


                /// <summary>
                /// StateID MobileLockOneLockDownloadStatus separates these numbers from
                /// ControlStatus and LockAudit, which reuse the same small values.
                /// </summary>
                public DownloadStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MobileLockOneLockDownloadStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class LockAudit : BaseEventValue
            {
                /// <summary>
                /// Each member after Undefined has an explicit number, so its place in the list
                /// does not set its value and adding a member shifts nothing; Undefined stays at
                /// the implicit 0, the enum's default. The numbering leaves gaps at 2, 3, 42, 43,
                /// 52 to 54 and 57 to 73. C# still lets such a number be cast to ValueIDs, giving
                /// an unnamed value whose ToString is its digits and for which Enum.IsDefined
                /// returns false.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined,
                    [Description("Mobile Unlock")]
                    MobileUnlock = 1,
                    [Description("Keyboard Password Unlock")]
                    KeyboardPasswordUnlock = 4,
                    [Description("Keyboard Modify Password")]
                    KeyboardModifyPassword = 5,
                    [Description("Keyboard Remove Single Password")]
                    KeyboardRemoveSinglePassword = 6,
                    [Description("Error Password Unlock")]
                    ErrorPasswordUnlock = 7,
                    [Description("Keyboard Remove All Passwords")]
                    KeyboardRemoveAllPasswords = 8,
                    [Description("Keyboard Password Kicked")]
                    KeyboardPasswordKicked = 9,
                    [Description("Use Delete Code")]
                    UseDeleteCode = 10,
                    [Description("Passcode Expired")]
                    PasscodeExpired = 11,
                    [Description("Space Insufficient")]
                    SpaceInsufficient = 12,
                    [Description("Passcode In BlackList")]
                    PasscodeInBlackList = 13,
                    [Description("Door Reboot")]
                    DoorReboot = 14,
                    [Description("Add IC")]
                    AddIC = 15,
                    [Description("Clear IC Succeed")]
                    ClearICSucceed = 16,
                    [Description("IC Unlock Succeed")]
                    IcUnlockSucceed = 17,
                    [Description("Delete IC Succeed")]
                    DeleteICSucceed = 18,
                    /// <summary>
                    /// BongUnlockSucceed is the only member in this enum without a Description.
                    /// </summary>
                    BongUnlockSucceed = 19,
                    [Description("FR Unlock Succeed")]
                    FrUnlockSucceed = 20,
                    [Description("Add FR")]
                    AddFR = 21,
                    [Description("FR Unlock Failed")]
                    FrUnlockFailed = 22,
                    [Description("Delete FR Succeed")]
                    DeleteFRSucceed = 23,
                    [Description("Clear FR Succeed")]
                    ClearFRSucceed = 24,
                    [Description("IC Unlock Failed")]
                    IcUnlockFailed = 25,
                    [Description("BLE Lock")]
                    BleLock = 26,
                    [Description("Key Unlock")]
                    KeyUnlock = 27,
                    [Description("Gateway Unlock")]
                    GatewayUnlock = 28,
                    [Description("Illegal Unlock")]
                    IllegalUnlock = 29,
                    [Description("Door Sensor Lock")]
                    DoorSensorLock = 30,
                    [Description("Door Sensor Unlock")]
                    DoorSensorUnlock = 31,
                    [Description("Door Go Out")]
                    DoorGoOut = 32,
                    [Description("FR Lock")]
                    FrLock = 33,
                    [Description("Passcode Lock")]
                    PasscodeLock = 34,
                    [Description("IC Lock")]
                    ICLock = 35,
                    [Description("Key Lock")]
                    KeyLock = 36,
                    [Description("Remote Control Key")]
                    RemoteControlKey = 37,
                    /// <summary>
                    /// The four Lock Reverse failures take 38 to 41.
                    /// </summary>
                    [Description("Passcode Unlock Failed Lock Reverse")]
                    PasscodeUnlockFailedLockReverse = 38,
                    [Description("IC Unlock Failed Lock Reverse")]
                    IcUnlockFailedLockReverse = 39,
                    [Description("FR Unlock Failed Lock Reverse")]
                    FrUnlockFailedLockReverse = 40,
                    [Description("App Unlock Failed Lock Reverse")]
                    AppUnlockFailedLockReverse = 41,
                    /// <summary>
                    /// TamperAlert at 44 follows 41 directly in the list, so 42 and 43 have no
                    /// member.
                    /// </summary>
                    [Description("Tamper alert")]
                    TamperAlert = 44,
                    [Description("Auto Lock")]
                    AutoLock = 45,
                    [Description("Unlock by unlock key")]
                    UnlockByKey = 46,
                    [Description("Lock by lock key")]
                    LockByKey = 47,
                    [Description("System locked (Caused by INVALID Passcode/Fingerprint/Card several times)")]
                    SystemLocked = 48,
                    [Description("Unlock by hotel card")]
                    UnlockByHotelCard = 49,
                    [Description("Unlocked due to the high temperature")]
                    UnlockedDueToHighTemperature = 50,
                    [Description("IC Unlock Failed Blacklist")]
                    IcUnlockFailedBlacklist = 51,
                    [Description("Wireless Key Fob")]
                    WirelessKeyFob = 55,
                    [Description("Wireless Key Pad")]
                    WirelessKeyPad = 56,
                    /// <summary>
                    /// At 74 this is the largest value; with it the enum names 51 values spread
                    /// over 0 to 74.
                    /// </summary>
                    [Description("CPU Card Unlock Failed")]
                    CPUCardUnlockFailed = 74
                };

                /// <summary>
                /// StateID is MobileLockOneLockAudits. The value passed in is stored as given, so
                /// an unnamed cast number reaches ValueID unchanged.
                /// </summary>
                public LockAudit(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MobileLockOneLockAudits;
                    ValueID = valueID;
                }
            }
        }
    }
}
