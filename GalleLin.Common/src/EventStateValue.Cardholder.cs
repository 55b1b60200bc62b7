/*
 * Defines the event values for cardholder states. Cardholder only groups three nested classes:
 * ControlStatus, AccessStatus and FaceRecognition. Each derives from BaseEventValue, and its
 * constructor sets StateID to one fixed state ID and ValueID to the code passed in. Each class has
 * its own ValueIDs enum, numbered partly by declaration order and partly by explicit values that
 * continue straight on from the implicit run, so an implicit code's integer depends on every
 * member above it. Some codes also carry Description text and HardwareType or OptionalFeature
 * tags.
 */
using System;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {        
        /// <summary>
        /// This class is only a container for cardholder value classes and is not itself a
        /// BaseEventValue.
        /// </summary>
        [Serializable]
        public class Cardholder
        {
            /// <summary>
            /// Статусы выполнения команд о управлении пользователем
            /// </summary>
            [Serializable]
            public class ControlStatus : BaseEventValue
            {
                /// <summary>
                /// Only Undefined carries a HardwareType tag. The remaining codes are untagged.
                /// </summary>
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    [HardwareType(HardwareType.Common)]
                    Undefined = 0,
                    /// <summary>
                    /// Declaration order gives Starting_AssignKey = 1, Completed_AssignKey = 2 and
                    /// Failed_AssignKey = 3, and the count continues to Command_Inactive = 18.
                    /// Inserting or reordering any member in this run renumbers every later
                    /// implicit code.
                    /// </summary>
                    Starting_AssignKey,
                    Completed_AssignKey,
                    Failed_AssignKey,
                    /// <summary>
                    /// Executed (4–8), Failed (9–13) and Command (14–18) each list ForgiveAPB,
                    /// MarkIn, MarkOut, Active and Inactive in the same order. Within this run, the
                    /// matching Failed code is the Executed code plus 5, for example
                    /// Executed_MarkIn = 5 and Failed_MarkIn = 10.
                    /// </summary>
                    Executed_ForgiveAPB,
                    Executed_MarkIn,
                    Executed_MarkOut,
                    Executed_Active,
                    Executed_Inactive,
                    Failed_ForgiveAPB,
                    Failed_MarkIn,
                    Failed_MarkOut,
                    Failed_Active,
                    Failed_Inactive,
                    Command_ForgiveAPB,
                    Command_MarkIn,
                    Command_MarkOut,
                    Command_Active,
                    Command_Inactive,
                    /// <summary>
                    /// The implicit run stops at Command_Inactive = 18, so the explicit numbers
                    /// start at 19 with no overlap. The explicit codes come in CmndReceived,
                    /// Failed, Success triples, for example MarkInCmndReceived = 28, MarkInFailed =
                    /// 29 and MarkInSuccess = 30.
                    /// </summary>
                    ActivateCmndReceived = 19,
                    ActivateFailed = 20,
                    ActivateSuccess = 21,
                    CancellationCmndReceived = 22,
                    CancellationFailed = 23,
                    CancellationSuccess = 24,
                    InactivateCmndReceived = 25,
                    InactivateFailed = 26,
                    InactivateSuccess = 27,
                    MarkInCmndReceived = 28,
                    MarkInFailed = 29,
                    MarkInSuccess = 30,
                }

                /// <summary>
                /// Every ControlStatus carries the CardholderControlStatus state ID, and only the
                /// code varies. Because ValueIDs is an enum, a cast integer with no listed name is
                /// accepted and stored as given.
                /// </summary>
                public ControlStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.CardholderControlStatus;
                    ValueID = valueID;
                }
            }
            
            /// <summary>
            /// Pairs the cardholder access state ID with one ValueIDs code. Only some codes carry
            /// Description text or a tag, and this enum's Undefined has no HardwareType tag, unlike
            /// ControlStatus's.
            /// </summary>
            [Serializable]
            public class AccessStatus : BaseEventValue
            {
                /// <summary>
                /// HardwareType tags mark which hardware family a code belongs to. DCD, AssaAbloy
                /// and untagged codes share one numbering, so appending at the end is the only way
                /// to keep existing numbers.
                /// </summary>
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Undefined = 0,

                    /// <summary>
                    /// Admitted is 1 by position. Six members carry the DCD tag: Admitted,
                    /// Rejected_TokenOrPIN, Rejected_NotProperTimePeriod, Rejected_APBViolation,
                    /// ValidUserOut and DualUserTimeout. The untagged members between them still
                    /// take numbers in the same sequence.
                    /// </summary>
                    [HardwareTypeAttribute(HardwareType.DCD)]
                    [System.ComponentModel.Description("Admitted")]
                    Admitted,
                    
                    /// <summary>
                    /// The two attributes appear in the opposite order here, which does not change
                    /// the code: Rejected_TokenOrPIN is 2.
                    /// </summary>
                    [System.ComponentModel.Description("Invalid user or pin")]
                    [HardwareTypeAttribute(HardwareType.DCD)]
                    Rejected_TokenOrPIN,

                    Rejected_InvalidIssueCode,

                    Rejected_HostDeniedRequest,

                    Admitted_DecisionIsPending,
                    
                    Rejected_TokenIsInactive,

                    /// <summary>
                    /// Counting from Admitted = 1 gives Rejected_NotProperTimePeriod = 7 and
                    /// Rejected_APBViolation = 8.
                    /// </summary>
                    [System.ComponentModel.Description("Invalid time")]
                    [HardwareTypeAttribute(HardwareType.DCD)]
                    Rejected_NotProperTimePeriod,

                    [System.ComponentModel.Description("Passback Reject")]
                    [HardwareTypeAttribute(HardwareType.DCD)]
                    Rejected_APBViolation,

                    Admitted_APBViolationNotUsed,

                    Admitted_APBViolationUsed,

                    Rejected_DuressCondition,

                    Admitted_DuressCondition,
                    
                    Admitted_DuressConditionNotUsed,

                    Admitted_FullTest,
                    
                    Admitted_FullTestNotUsed,
                    
                    Rejected_TokenValidation,
                    
                    Rejected_OccupancyLimitReached,

                    Rejected_AreaNotEnabled,

                    Rejected_UseLimitReached,

                    Rejected_DoorIsLockedDown,

                    Rejected_AccessPointLocked,
                    
                    Accepted_AccessPointUnlocked,

                    Rejected_InvalidFacilityCode,

                    Rejected_InvalidFacilityCodeExtension,

                    Rejected_NotInCardFile,

                    Accepted_FacilityCodeVerifiedNotUsed,

                    Accepted_FacilityCodeVerifiedDoorUsed,

                    Rejected_Approval,

                    Reporting_AboutCard,

                    Rejected_CountExceeded,

                    /// <summary>
                    /// ValidUserOut = 31 and DualUserTimeout = 32, counted from Admitted = 1
                    /// through Rejected_CountExceeded = 30.
                    /// </summary>
                    [System.ComponentModel.Description("Valid User Out")]
                    [HardwareTypeAttribute(HardwareType.DCD)]
                    ValidUserOut,

                    [System.ComponentModel.Description("Dual User Timeout")]
                    [HardwareTypeAttribute(HardwareType.DCD)]
                    DualUserTimeout,

                    /// <summary>
                    /// AssaAbloy codes follow DualUserTimeout in declaration order. Their numbers
                    /// depend on every member above them.
                    /// </summary>
                    [System.ComponentModel.Description("Access denied")]
                    [HardwareTypeAttribute(HardwareType.AssaAbloy)]
                    AccessDenied,
                    /// <summary>
                    /// AccessDenied is 33 and its suffixed variants run from 34 to 41.
                    /// AccessGranted then takes 42 and its variants 43 to 46.
                    /// </summary>
                    [System.ComponentModel.Description("Access denied: schedule")]
                    [HardwareTypeAttribute(HardwareType.AssaAbloy)]
                    AccessDenied_Schedule,
                    [System.ComponentModel.Description("Access denied: lockout")]
                    [HardwareTypeAttribute(HardwareType.AssaAbloy)]
                    AccessDenied_Lockout,
                    [System.ComponentModel.Description("Access denied: bolted")]
                    [HardwareTypeAttribute(HardwareType.AssaAbloy)]
                    AccessDenied_Bolted,
                    [System.ComponentModel.Description("Access denied: expired")]
                    [HardwareTypeAttribute(HardwareType.AssaAbloy)]
                    AccessDenied_Expired,
                    [System.ComponentModel.Description("Access denied: busy")]
                    [HardwareTypeAttribute(HardwareType.AssaAbloy)]
                    AccessDenied_Busy,
                    [System.ComponentModel.Description("Access denied: suspended")]
                    [HardwareTypeAttribute(HardwareType.AssaAbloy)]
                    AccessDenied_Suspended,
                    [System.ComponentModel.Description("Access denied: panic")]
                    [HardwareTypeAttribute(HardwareType.AssaAbloy)]
                    AccessDenied_Panic,
                    [System.ComponentModel.Description("Access denied: passage")]
                    [HardwareTypeAttribute(HardwareType.AssaAbloy)]
                    AccessDenied_Passage,
                    [System.ComponentModel.Description("Access granted")]
                    [HardwareTypeAttribute(HardwareType.AssaAbloy)]
                    AccessGranted,
                    [System.ComponentModel.Description("Access granted: remote unlock")]
                    [HardwareTypeAttribute(HardwareType.AssaAbloy)]
                    AccessGranted_RemoteUnlock,
                    [System.ComponentModel.Description("Access granted: one time user")]
                    [HardwareTypeAttribute(HardwareType.AssaAbloy)]
                    AccessGranted_OneTimeUser,
                    [System.ComponentModel.Description("Access granted: notify")]
                    [HardwareTypeAttribute(HardwareType.AssaAbloy)]
                    AccessGranted_Notify,
                    [System.ComponentModel.Description("Access granted: deadbolt override")]
                    [HardwareTypeAttribute(HardwareType.AssaAbloy)]
                    AccessGranted_DeadboltOverride,

                    /// <summary>
                    /// OptionalFeature tags these as belonging to the Parking feature.
                    /// </summary>
                    [System.ComponentModel.Description("Parking spaces is full")]
                    [OptionalFeature(OptionalFeatures.Parking)]
                    ParkingIsFull,
                    /// <summary>
                    /// ParkingIsFull = 47 and ParkingLotFull = 48. Like the AssaAbloy codes, they
                    /// shift if anything is inserted above them.
                    /// </summary>
                    [System.ComponentModel.Description("Parking Lot full")]
                    [OptionalFeature(OptionalFeatures.Parking)]
                    ParkingLotFull,

                    /// <summary>
                    /// This last member has no hardware or feature tag.
                    /// </summary>
                    [System.ComponentModel.Description("Reset Card Aging")]
                    ResetCardAging,
                    /// <summary>
                    /// ResetCardAging above is 49, the last implicit value and one below ABORT =
                    /// 50. An implicit member inserted anywhere above would push ResetCardAging
                    /// onto 50, giving two names the same number. The explicit block skips 59, 68
                    /// and 71, and none of its members has display text or a tag.
                    /// </summary>
                    ABORT = 50,
                    ACCESS_DENIED_ANTIPASS = 51,
                    ACCESS_DENIED_TIMEZONE = 52,
                    AccessOverflow = 53,
                    AreaNotAct = 54,
                    Communication_Offline = 55,
                    Communication_Online = 56,
                    DOOR_FORCED = 57,
                    DOOR_PROPPED = 58,
                    Denied_IllegalCode = 60,
                    Denied_NoFixationOff = 61,
                    Denied_UnsuccessfulDoor = 62,
                    Denied_WrongTimezone = 63,
                    DualCustody = 64,
                    Duress = 65,
                    Duress_Async = 66,
                    Duress_PrewieMode = 67,
                    FullAccessTest = 69,
                    FullAccessTest_Async = 70,
                    INPUT = 72,
                    INVALID_CARD = 73,
                    Initialized = 74,
                    InvalidPin = 75,
                    NONE = 76,
                    Normal = 77,
                    Normal_Async = 78,
                    Normal_PreviewMode = 79,
                    OFF = 80,
                    ON = 81,
                    OUTPUT = 82,
                    OccupLockout = 83,
                    RESPONSE = 84,
                    SchedErr = 85,
                    SioCommunication_Online = 86,
                    SiteLockDown = 87,
                    SiteLockDown_Async = 88,
                    SiteLockDown_PreviewMode = 89,
                    Startup = 90,
                    TIMEOUT = 91,
                    TransactionOverflow = 92,
                    UseLimitLockout = 93,
                    /// <summary>
                    /// DCAA_Access = 94 is the highest code in this enum.
                    /// </summary>
                    DCAA_Access = 94,
                }
                
                public AccessStatus(ValueIDs valueID)
                {
                    // The state ID name begins with a Cyrillic С, so searching for it with a Latin
                    // C does not find it.
                    StateID = EventStateIDs.СardholderAccessStatus;
                    ValueID = valueID;
                }
            }
            
            /// <summary>
            /// Codes are Undefined = 0, FaceRecognized = 1 by position and Preformed = 2 set
            /// explicitly. Only FaceRecognized has display text.
            /// </summary>
            [Serializable]
            public class FaceRecognition : BaseEventValue
            {
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Undefined = 0,
                    [System.ComponentModel.Description("Face recognized")]
                    FaceRecognized,
                    /// <summary>
                    /// Preformed is fixed at 2, the same value FaceRecognized + 1 would give. A
                    /// member inserted between them would therefore share the number 2.
                    /// </summary>
                    Preformed = 2,
                }

                /// <summary>
                /// As in the other constructors, the state ID is fixed, here
                /// CardholderFaceRecognition, and only the code comes from the caller.
                /// </summary>
                public FaceRecognition(ValueIDs valueID)
                {
                    StateID = EventStateIDs.CardholderFaceRecognition;
                    ValueID = valueID;
                }
            }
        }
    }
}
