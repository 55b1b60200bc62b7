/*
 * Defines the Lanlato event values as typed wrappers. Each nested class derives from
 * BaseEventValue, fixes one EventStateIDs entry in its constructor and accepts a value only from
 * its own nested ValueIDs enum. Creating an instance is the whole flow: the caller picks the class
 * for the state, passes an enum member, and gets an object whose StateID and ValueID are both set.
 * The classes are grouped into lock, hub and configuration containers, each tagged with the
 * Lanlato hardware type. Every enum reserves 0 for an unknown or undefined value, and most members
 * carry a Description text with readable wording.
 */
using System;
using System.ComponentModel;

namespace GalleLin.Common
{
	public partial class EventStateValue 
	{
        /// <summary>
        /// Groups the event values a single Lanlato lock can report. Each nested class pairs one
        /// fixed EventStateIDs entry with its own ValueIDs enum, so the class chosen decides which
        /// state a value belongs to.
        /// </summary>
        [Serializable()]
        [HardwareType(HardwareType.Lanlato)]
        public class LanlatoLock
        {
            /// <summary>
            /// Marked serializable on its own, because the attribute on the containing class does
            /// not extend to nested types; each nested class repeats it for that reason.
            /// </summary>
            [Serializable()]
            public class DoorOpeningStatus : BaseEventValue
            {
                /// <summary>
                /// Values 0 to 9 describe the outcome of an unlock command, from OK and OK_PENDING
                /// through the FAIL_* reasons, while 10 to 12 mark the command being issued,
                /// executed, or failing because the hub or lock is offline.
                /// </summary>
                public enum ValueIDs
                {
                    /// <summary>
                    /// Zero is the default of any enum, so an uninitialised field of this ValueIDs
                    /// type reads as UNKNOWN.
                    /// </summary>
                    [Description("Unknown")]
                    UNKNOWN = 0,
                    /// <summary>
                    /// The numbers are explicit, so reordering members keeps each integer fixed,
                    /// while renumbering one changes the integer any saved or compared value
                    /// carries.
                    /// </summary>
                    [Description("Command Unlock is OK")]
                    OK = 1,
                    [Description("Command Unlock is OK but pending completion")]
                    OK_PENDING = 2,
                    [Description("Command Unlock indicates a failure")]
                    FAIL = 3,
                    [Description("Command Unlock: The requested operation is unavailable")]
                    UNAVAILABLE = 4,
                    [Description("Command Unlock: Failure due to type error")]
                    FAIL_TYPE_ERROR = 5,
                    [Description("Command Unlock: Failure due to enumeration error")]
                    FAIL_ENUM_ERROR = 6,
                    [Description("Command Unlock: Failure due to unknown ID")]
                    FAIL_UNKNOWN_ID = 7,
                    [Description("Command Unlock: Failure due to format or length error")]
                    FAIL_FORM_OR_LEN = 8,
                    [Description("Command Unlock: Failure due to lack of permission")]
                    FAIL_PERMISSION = 9,
                    [Description("Command Unlock")]
                    Command_Unlock = 10,
                    [Description("Command Unlock executed")]
                    Executed_Unlock = 11,
                    [Description("Command Unlock failed (Hub or lock is offline)")]
                    Failed_Unlock_Offline = 12
                }

                /// <summary>
                /// The parameter has this class's own ValueIDs type, so a member of another enum,
                /// such as DoorStateNotification.ValueIDs, is rejected at compile time unless it is
                /// cast.
                /// </summary>
                public DoorOpeningStatus(EventStateValue.LanlatoLock.DoorOpeningStatus.ValueIDs valueID)
                {
                    // The state is fixed whatever value is passed, so new
                    // DoorOpeningStatus(ValueIDs.FAIL_PERMISSION) yields StateID
                    // LanlatoDoorOpeningStatus with ValueID FAIL_PERMISSION, whose integer is 9.
                    this.StateID = EventStateIDs.LanlatoDoorOpeningStatus;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public class CredentialNotification : BaseEventValue
            {
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0,
                    [Description("Credential Notification")]
                    CredentialNotification = 1,
                    /// <summary>
                    /// Valid (2) has no Description attribute, unlike the other two members.
                    /// </summary>
                    Valid = 2,
                }
                public CredentialNotification(EventStateValue.LanlatoLock.CredentialNotification.ValueIDs valueID)
                {
                    // Each nested class names a distinct EventStateIDs entry here; if this
                    // constructor is copied for a new class and this line is left unchanged, the
                    // new values are filed under this state.
                    this.StateID = EventStateIDs.LanlatoLockCredentialNotification;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public class DoorStateNotification : BaseEventValue
            {
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    DOORSTATE_UNKNOWN = 0,
                    [Description("DoorState: OPEN")]
                    DOORSTATE_OPEN = 1,
                    [Description("DoorState: CLOSED")]
                    DOORSTATE_CLOSED = 2,
                }
                /// <summary>
                /// Example: new DoorStateNotification(ValueIDs.DOORSTATE_CLOSED) produces StateID
                /// LanlatoDoorStateNotification and ValueID DOORSTATE_CLOSED, integer 2.
                /// </summary>
                public DoorStateNotification(EventStateValue.LanlatoLock.DoorStateNotification.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.LanlatoDoorStateNotification;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public class LockStateNotification : BaseEventValue
            {
                /// <summary>
                /// By their descriptions, UNLOCKED (1) and LOCKED (2) both have an insecure
                /// security lock and differ only in whether some lock is unlocked. SECURED (3)
                /// needs every security lock in its secure position, and INDETERMINATE and JAMMED
                /// stand outside that scale.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("The state of the locks is unknown")]
                    LOCKSTATE_UNKNOWN = 0,
                    [Description("At least one security lock is insecure and one lock is unlocked")]
                    LOCKSTATE_UNLOCKED = 1,
                    [Description("At least one security lock is insecure but all locks are locked")]
                    LOCKSTATE_LOCKED = 2,
                    [Description("All security locks are in their secure position")]
                    LOCKSTATE_SECURED = 3,
                    [Description("Any security lock is in its undetermined position")]
                    LOCKSTATE_INDETERMINATE = 4,
                    [Description("The lock is stuck and cannot change state")]
                    LOCKSTATE_JAMMED = 5
                }

                public LockStateNotification(EventStateValue.LanlatoLock.LockStateNotification.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.LanlatoLockStateNotification;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public class KeyCylinderStateNotification : BaseEventValue
            {
                /// <summary>
                /// USED (2) says only that some cylinder is in use, while POS_0 to POS_2 (3 to 5)
                /// name a specific position, so position n maps to integer n + 3; POS_1 is 4.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("The state of the key cylinders is unknown")]
                    KEYCYLINDER_UNKNOWN = 0,
                    [Description("No key cylinder is being used")]
                    KEYCYLINDER_NOT_USED = 1,
                    [Description("At least one key cylinder is being used")]
                    KEYCYLINDER_USED = 2,
                    [Description("A key cylinder is in specific position 0")]
                    KEYCYLINDER_USED_POS_0 = 3,
                    [Description("A key cylinder is in specific position 1")]
                    KEYCYLINDER_USED_POS_1 = 4,
                    [Description("A key cylinder is in specific position 2")]
                    KEYCYLINDER_USED_POS_2 = 5
                }
                public KeyCylinderStateNotification(EventStateValue.LanlatoLock.KeyCylinderStateNotification.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.LanlatoKeyCylinderStateNotification;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public class HandleStateNotification : BaseEventValue
            {
                /// <summary>
                /// HANDLE_BOTH_USED (4) is its own member, not a combination of INSIDE (2) and
                /// OUTSIDE (3). The enum has no Flags attribute, and 2 | 3 would give 3, which is
                /// OUTSIDE.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("The state of the handles is unknown")]
                    HANDLESTATE_UNKNOWN = 0,
                    [Description("No handle is being used")]
                    HANDLE_NOT_USED = 1,
                    [Description("An inside handle is being used")]
                    HANDLE_INSIDE_USED = 2,
                    [Description("An outside handle is being used")]
                    HANDLE_OUTSIDE_USED = 3,
                    [Description("Both inside and outside handles are being used")]
                    HANDLE_BOTH_USED = 4
                }
                public HandleStateNotification(EventStateValue.LanlatoLock.HandleStateNotification.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.LanlatoHandleStateNotification;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public class TamperStateNotification : BaseEventValue
            {
                /// <summary>
                /// Of the three members, only TAMPER (2) reports detection; NO_TAMPER (1) is a
                /// definite negative, distinct from the unknown state at 0.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("The tampering state is unknown")]
                    TAMPERSTATE_UNKNOWN = 0,
                    [Description("No tampering detected")]
                    NO_TAMPER = 1,
                    [Description("Tampering has been detected")]
                    TAMPER = 2
                }
                public TamperStateNotification(EventStateValue.LanlatoLock.TamperStateNotification.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.LanlatoTamperStateNotification;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public class ActivatorStateNotification : BaseEventValue
            {
                /// <summary>
                /// ACTIVATOR_UNKNOWN_SIDE_USED (5) covers use where only the side is unknown, which
                /// differs from ACTIVATORSTATE_UNKNOWN (0), where the whole state is unknown.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("The activator is unknown")]
                    ACTIVATORSTATE_UNKNOWN = 0,
                    [Description("No activator is used")]
                    ACTIVATOR_NOT_USED = 1,
                    [Description("An inside activator is being used")]
                    ACTIVATOR_INSIDE_USED = 2,
                    [Description("An outside activator is being used")]
                    ACTIVATOR_OUTSIDE_USED = 3,
                    [Description("Activator extending to both sides is used")]
                    ACTIVATOR_BOTH_USED = 4,
                    [Description("Activator is used but placement is unknown")]
                    ACTIVATOR_UNKNOWN_SIDE_USED = 5
                }
                public ActivatorStateNotification(EventStateValue.LanlatoLock.ActivatorStateNotification.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.LanlatoActivatorStateNotification;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public class DoorModeNotification : BaseEventValue
            {
                /// <summary>
                /// Each value pairs an access policy with a lock condition. FREE goes with open (1)
                /// or unlocked (2), and INSIDEOUT and RESTRICTED each go with locked or security
                /// locked, so 3/4 and 5/6 differ only in that condition.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("The door mode is unknown")]
                    DOORMODE_UNKNOWN = 0,
                    [Description("The door allows free access. The door is open.")]
                    DOORMODE_FREE_OPEN = 1,
                    [Description("The door allows free access. The door is unlocked")]
                    DOORMODE_FREE_UNLOCKED = 2,
                    [Description("Free passage is allowed from inside to outside, but access from outside in is restricted. The door is locked.")]
                    DOORMODE_INSIDEOUT_LOCKED = 3,
                    [Description("Free passage is allowed from inside to outside, but access from outside in is restricted. The door is security locked.")]
                    DOORMODE_INSIDEOUT_SECURED = 4,
                    [Description("The entry is restricted so entry is only allowed if the ACU commands it. The door is locked.")]
                    DOORMODE_RESTRICTED_LOCKED = 5,
                    [Description("The entry is restricted so entry is only allowed if the ACU commands it. The door is security locked.")]
                    DOORMODE_RESTRICTED_SECURED = 6
                }
                public DoorModeNotification(EventStateValue.LanlatoLock.DoorModeNotification.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.LanlatoDoorModeNotification;
                    this.ValueID = valueID;
                }
            }
        }

        /// <summary>
        /// Holds the hub-level values. The hub state ID is separate from the LanlatoConfig
        /// communication state, even though both classes share the name CommunicationStatus.
        /// </summary>
        [Serializable()]
        [HardwareType(HardwareType.Lanlato)]
        public class LanlatoHub
        {
            [Serializable()]
            public class CommunicationStatus : BaseEventValue
            {
                /// <summary>
                /// Offline (2) and Failed (3) are separate members, so a failed link is reported
                /// apart from one that is simply off line.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0,
                    [Description("On line")]
                    Online = 1,
                    [Description("Off line")]
                    Offline = 2,
                    [Description("Failed")]
                    Failed = 3
                }

                /// <summary>
                /// Here CommunicationStatus names this hub's nested class. LanlatoConfig and the
                /// AssaAbloy classes each have their own CommunicationStatus with different values.
                /// </summary>
                public CommunicationStatus(EventStateValue.LanlatoHub.CommunicationStatus.ValueIDs valueID)
                {
                    // Example: new LanlatoHub.CommunicationStatus(ValueIDs.Offline) gives StateID
                    // LanlatoHubCommunicationStatus and ValueID Offline, integer 2.
                    this.StateID = EventStateIDs.LanlatoHubCommunicationStatus;
                    this.ValueID = valueID;
                }
            }
        }

        /// <summary>
        /// Groups the configuration-level values: a communication state and a synchronization
        /// state, both under the same Lanlato hardware tag as the lock and hub groups.
        /// </summary>
        [Serializable()]
        [HardwareType(HardwareType.Lanlato)]
        public class LanlatoConfig
        {
            [Serializable()]
            public class CommunicationStatus : BaseEventValue
            {
                /// <summary>
                /// Only Undefined (0) is declared, so without a cast every instance built from this
                /// class carries ValueID Undefined.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0
                }

                public CommunicationStatus(EventStateValue.LanlatoConfig.CommunicationStatus.ValueIDs valueID)
                {
                    // The state here is LanlatoCommunicationStatus, the entry without Hub in its
                    // name.
                    this.StateID = EventStateIDs.LanlatoCommunicationStatus;
                    this.ValueID = valueID;
                }
            }

            [Serializable()]
            public class SynchronizationStatus : BaseEventValue
            {
                /// <summary>
                /// Members 1 to 3 follow a GetDeviceList command through sending, sent and failed.
                /// Members 4 to 9 report add, update and remove results, with hubs at 4 to 6 and
                /// locks at 7 to 9.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0,
                    [Description("Sending GetDeviceList command")]
                    GetDeviceList = 1,
                    [Description("The command GetDeviceList has been sent")]
                    GetDeviceListCompleted = 2,
                    [Description("The command GetDeviceList failed")]
                    GetDeviceListFailed = 3,
                    /// <summary>
                    /// The description holds a {0} format item, so the text needs a formatting call
                    /// that supplies the hub value to insert; shown as written, it keeps the
                    /// braces.
                    /// </summary>
                    [Description("Hub '{0}' added")]
                    HubAdded = 4,
                    [Description("Hub '{0}' updated")]
                    HubUpdated = 5,
                    [Description("Hub '{0}' removed")]
                    HubRemoved = 6,
                    [Description("Lock '{0}' added")]
                    LockAdded = 7,
                    [Description("Lock '{0}' updated")]
                    LockUpdated = 8,
                    [Description("Lock '{0}' removed")]
                    LockRemoved = 9,
                    /// <summary>
                    /// HubModified (10) and LockModified (11) have no Description attribute, unlike
                    /// HubUpdated and LockUpdated.
                    /// </summary>
                    HubModified = 10,
                    LockModified = 11,
                }

                /// <summary>
                /// Both synchronization progress and per-device add, update and remove results are
                /// reported under the one LanlatoSynchronizationStatus state.
                /// </summary>
                public SynchronizationStatus(EventStateValue.LanlatoConfig.SynchronizationStatus.ValueIDs valueID)
                {
                    // Example: new SynchronizationStatus(ValueIDs.LockAdded) yields StateID
                    // LanlatoSynchronizationStatus and ValueID LockAdded, integer 7.
                    this.StateID = EventStateIDs.LanlatoSynchronizationStatus;
                    this.ValueID = valueID;
                }
            }
        }
    }

}
