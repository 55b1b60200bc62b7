/*
 * Defines the event values an AssaAbloy door reports: control command progress, security events,
 * lock state, door contact state, security mode and battery state. Each nested class derives from
 * BaseEventValue and keeps its own ValueIDs enum. Its constructor sets StateID to that class's
 * fixed EventStateIDs entry and ValueID to the caller's value, so the class chosen decides the
 * state. The enums are separate number spaces, and the same name can carry a different number in
 * another class. In most enums the members after the labelled ones have no Description attribute.
 */
using System;
using System.ComponentModel;

namespace GalleLin.Common
{
	public partial class EventStateValue 
	{
        [HardwareType(HardwareType.AssaAbloy)]
        public partial class AssaAbloyDoor
        {
            /// <summary>
            /// Each command uses three consecutive values: issued, executed, failed. For example,
            /// lock is 1 to 3, pulse (Momentary) is 7 to 9, and reload is 19 to 21.
            /// </summary>
            [Serializable()]
            public class ControlStatus : BaseEventValue
            {
                /// <summary>
                /// Lockdown (13 to 15) and unlockdown (16 to 18) are commands of their own with
                /// their own numbers, separate from lock (1 to 3) and unlock (4 to 6).
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0,
                    [Description("Command lock")]
                    Command_Lock = 1,
                    [Description("Command lock executed")]
                    Executed_Lock = 2,
                    [Description("Command lock failed")]
                    Failed_Lock = 3,
                    [Description("Command unlock")]
                    Command_Unlock = 4,
                    [Description("Command unlock executed")]
                    Executed_Unlock = 5,
                    [Description("Command unlock failed")]
                    Failed_Unlock = 6,
                    /// <summary>
                    /// The enum names say Momentary, but the labels shown say "pulse".
                    /// </summary>
                    [Description("Command pulse")]
                    Command_Momentary = 7,
                    [Description("Command pulse executed")]
                    Executed_Momentary = 8,
                    [Description("Command pulse failed")]
                    Failed_Momentary = 9,
                    [Description("Command reset")]
                    Command_Reset = 10,
                    [Description("Command reset executed")]
                    Executed_Reset = 11,
                    [Description("Command reset failed")]
                    Failed_Reset = 12,
                    [Description("Command lockdown")]
                    Command_Lockdown = 13,
                    [Description("Command lockdown executed")]
                    Executed_Lockdown = 14,
                    [Description("Command lockdown failed")]
                    Failed_Lockdown = 15,
                    [Description("Command unlockdown")]
                    Command_UnLockdown = 16,
                    [Description("Command unlockdown executed")]
                    Executed_UnLockdown = 17,
                    [Description("Command unlockdown failed")]
                    Failed_UnLockdown = 18,
                    [Description("Command Reload")]
                    Command_Reload = 19,
                    [Description("Command Reload executed")]
                    Executed_Reload = 20,
                    [Description("Command Reload failed")]
                    Failed_Reload = 21,
                    /// <summary>
                    /// From 22 to 42 the members have no Description and run in alphabetical order
                    /// of name, not in triples. Lock's events are LockStarted 28, LockCompleted 23
                    /// and LockError 27, so the "command plus 1, command plus 2" arithmetic of 1 to
                    /// 21 does not apply here.
                    /// </summary>
                    Error = 22,
                    LockCompleted = 23,
                    LockDownCompleted = 24,
                    LockDownError = 25,
                    LockDownStarted = 26,
                    LockError = 27,
                    LockStarted = 28,
                    /// <summary>
                    /// Pulse has only PulseStarted (30) and PulseCompleted (29) in this block and
                    /// no error member. Lock, unlock, lockdown, unlockdown, reload and reset each
                    /// have one.
                    /// </summary>
                    PulseCompleted = 29,
                    PulseStarted = 30,
                    ReloadDataCompleted = 31,
                    ReloadDataError = 32,
                    ReloadDataStarted = 33,
                    ResetCompleted = 34,
                    ResetError = 35,
                    ResetStarted = 36,
                    UnLockDownCompleted = 37,
                    UnLockDownError = 38,
                    UnLockDownStarted = 39,
                    UnlockCompleted = 40,
                    UnlockError = 41,
                    UnlockStarted = 42,
                }

                /// <summary>
                /// C# enums do not restrict values, so an integer cast to this enum type outside 0
                /// to 42 still compiles, and this constructor stores it as given with no range
                /// check.
                /// </summary>
                public ControlStatus(EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.AssaAbloyDoorControlStatus;
                    this.ValueID = valueID;
                }
            }

            /// <summary>
            /// ModeSecured (4) in this enum and SecurityMode.Secured (16) are different numbers for
            /// similarly named states, so values from the two classes cannot be compared by number.
            /// </summary>
            [Serializable()]
            public class SecurityStatus : BaseEventValue
            {
                /// <summary>
                /// The grant and deny values that carry a reason (12 to 23) follow after the
                /// general events. Values 1 and 11 are the plain grant and deny without a reason.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0,
                        [Description("Access granted")]
                    AccessGranted = 1,
                        [Description("Key override")]
                    AccessKeyOverride = 2,
                        [Description("Invalid entry")]
                    AccessInvalidEntry = 3,
                        [Description("Secured")]
                    ModeSecured = 4,
                        /// <summary>
                        /// Forced (5) and Ajar (6) overlap in meaning with ContactStatus ForcedOpen
                        /// (4) and Held (3). They are still separate states with their own numbers.
                        /// </summary>
                        [Description("Forced")]
                    DoorForced = 5,
                        /// <summary>
                        /// DoorHeld is shown as "Ajar", and DoorRxHeld keeps its raw name as its
                        /// label.
                        /// </summary>
                        [Description("Ajar")]
                    DoorHeld = 6,
                        [Description("RxHeld")]
                    DoorRxHeld = 7,
                        [Description("Request clock reset")]
                    DoorRequestClockReset = 8,
                        [Description("Low battery")]
                    BatteryWarn = 9,
                        [Description("Firmware tampered")]
                    FirmwareTampered = 10,
                        [Description("Access denied")]
                    AccessDenied = 11,
                        [Description("Access denied: Schedule")]
                    AccessDenied_Schedule = 12,
                        [Description("Access denied: Lockout")]
                    AccessDenied_Lockout = 13,
                        [Description("Access denied: Bolted")]
                    AccessDenied_Bolted = 14,
                        [Description("Access denied: Expired")]
                    AccessDenied_Expired = 15,
                        [Description("Access denied: Busy")]
                    AccessDenied_Busy = 16,
                        [Description("Access denied: Suspended")]
                    AccessDenied_Suspended = 17,
                        [Description("Access denied: Panic")]
                    AccessDenied_Panic = 18,
                        [Description("Access denied: Passage")]
                    AccessDenied_Passage = 19,
                        [Description("Access granted: Remote unlock")]
                    AccessGranted_RemoteUnlock = 20,
                        [Description("Access granted: One time user")]
                    AccessGranted_OneTimeUser = 21,
                        [Description("Access granted: Notify")]
                    AccessGranted_Notify = 22,
                        [Description("Access granted: Deadbolt override")]
                    AccessGranted_DeadboltOverride = 23,
                    /// <summary>
                    /// TAMPER_OK (24) and TAMPER_WARNING (25) have no Description. They come after
                    /// the reason-carrying grant values rather than next to FirmwareTampered (10).
                    /// </summary>
                    TAMPER_OK = 24,
                    TAMPER_WARNING = 25,
                }

                public SecurityStatus(EventStateValue.AssaAbloyDoor.SecurityStatus.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.AssaAbloyDoorSecurityStatus;
                    this.ValueID = valueID;
                }
            }

            /// <summary>
            /// Normal 1, Passage 2 and Lockdown 3 share names with SecurityMode values 9, 10 and
            /// 22, but the numbers differ, so a LockStatus value must not be read against the
            /// SecurityMode enum.
            /// </summary>
            [Serializable()]
            public class LockStatus : BaseEventValue
            {
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0,
                    [Description("Normal")]
                    Normal = 1,
                    [Description("Passage")]
                    Passage = 2,
                    [Description("Lockdown")]
                    Lockdown = 3,
                    /// <summary>
                    /// Locked (4) and Unlocked (5) have no Description, unlike 1 to 3, so a label
                    /// lookup through DescriptionAttribute finds none for them.
                    /// </summary>
                    Locked = 4,
                    Unlocked = 5,
                }

                public LockStatus(EventStateValue.AssaAbloyDoor.LockStatus.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.AssaAbloyDoorLockStatus;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public class ContactStatus : BaseEventValue
            {
                /// <summary>
                /// None (1) is a reported value of its own. It is not the same as Undefined (0).
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0,
                    [Description("None")]
                    None = 1,
                    [Description("Closed")]
                    Closed = 2,
                    [Description("Door Held")]
                    Held = 3,
                    [Description("Forced Open")]
                    ForcedOpen = 4,
                    /// <summary>
                    /// HeldOpen (5) and Open (6) have no Description. HeldOpen is a different
                    /// number from Held (3), whose label is "Door Held", so a check for a held door
                    /// by one number misses the other.
                    /// </summary>
                    HeldOpen = 5,
                    Open = 6,
                }

                public ContactStatus(EventStateValue.AssaAbloyDoor.ContactStatus.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.AssaAbloyDoorContactStatus;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public class SecurityMode : BaseEventValue
            {
                /// <summary>
                /// The values are not ordered by severity. Timed and User variants follow straight
                /// after their base mode, for example LockOut 2, then LockOut_Timed 3 and
                /// LockOut_User 4.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0,
                        [Description("Programming mode")]
                    Programming = 1,
                        [Description("LockOut mode")]
                    LockOut = 2,
                        [Description("LockOut Timed mode")]
                    LockOut_Timed = 3,
                        [Description("LockOut User mode")]
                    LockOut_User = 4,
                        [Description("Relock mode")]
                    Relock = 5,
                        [Description("Emergency mode")]
                    Emergency = 6,
                        [Description("Panic mode")]
                    Panic = 7,
                        [Description("Reset mode")]
                    Reset = 8,
                        [Description("Normal mode")]
                    Normal = 9,
                        [Description("Passage mode")]
                    Passage = 10,
                        [Description("Passage Timed mode")]
                    Passage_Timed = 11,
                        [Description("Passage User mode")]
                    Passage_User = 12,
                        [Description("Locked mode")]
                    Locked = 13,
                        [Description("Locked Timed mode")]
                    Locked_Timed = 14,
                        [Description("Locked User mode")]
                    Locked_User = 15,
                        [Description("Secured mode")]
                    Secured = 16,
                        [Description("Panic End mode")]
                    Panic_End = 17,
                    /// <summary>
                    /// From 18 to 33 the names are upper case, have no Description and run
                    /// alphabetically. LOCKDOWN (22) is separate from LockOut (2) and from the
                    /// Locked modes 13 to 15.
                    /// </summary>
                    ACCESS_CONTROLLER_ENROLLMENT = 18,
                    ALARM_ACTIVATED = 19,
                    ATTENDED_MODE_OFF = 20,
                    ATTENDED_MODE_ON = 21,
                    LOCKDOWN = 22,
                    LOST_COMMUNICATION = 23,
                    MANUAL_EMERGENCY_OPEN = 24,
                    MANUAL_EMERGENCY_RELOCK = 25,
                    /// <summary>
                    /// OFFLINE_MODE (26) and ONLINE_MODE (28) are not adjacent, because
                    /// OFFLINE_MODE_TAMPER (27) sorts between them.
                    /// </summary>
                    OFFLINE_MODE = 26,
                    OFFLINE_MODE_TAMPER = 27,
                    ONLINE_MODE = 28,
                    SECURITY_EVENT = 29,
                    SERVICE_MODE_OFF = 30,
                    SERVICE_MODE_ON = 31,
                    SHUTDOWN = 32,
                    USER_PRESENCE_REQUEST = 33,
                }

                /// <summary>
                /// StateID is AssaAbloyDoorSecurityMode for every member, including the upper-case
                /// ones from 18 on.
                /// </summary>
                public SecurityMode(EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.AssaAbloyDoorSecurityMode;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public partial class BatteryStatus : BaseEventValue
            {
                /// <summary>
                /// This class is partial and has no enum in this part. Its ValueIDs type comes from
                /// the other part of the partial class.
                /// </summary>
                public BatteryStatus(EventStateValue.AssaAbloyDoor.BatteryStatus.ValueIDs valueID)
                {
                    // This value uses the door-level battery state ID, not the reader's
                    // AssaAbloyReaderBatteryStatus.
                    this.StateID = EventStateIDs.AssaAbloyDoorBatteryStatus;
                    // The parameter's enum type belongs to this door class. It is a different type
                    // from the reader's BattaryStatus.ValueIDs, so a reader value cannot be passed
                    // here without a cast.
                    this.ValueID = valueID;
                }
            }

        }
    }

}
