/*
 * Defines the states a Mercury elevator can report, one nested BaseEventValue class per kind:
 * communication, control outcome, tamper, bypass, elevator status, security mode, power tamper and
 * open status. Each nested class has a single constructor that takes a value of its own ValueIDs
 * enum. It fixes the inherited StateID to the matching EventStateIDs member and stores the value
 * as ValueID, so the same small numbers in different enums stay apart by StateID. Enum numbers are
 * implicit, counted by position from zero, and no member carries Description text, so member names
 * are the only text.
 */
using System;


namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        [Serializable]
        [HardwareType(HardwareType.Mercury)]
        public class MercuryElevator
        {
            public MercuryElevator()
            {
            }

            [Serializable]
            public class CommunicationStatus : BaseEventValue
            {
                /// <summary>
                /// Same members and numbers as the door CommunicationStatus (Online 1, Offline 2,
                /// Unknown 3), told apart only by StateID.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    Online,
                    Offline,
                    Unknown,
                };

                /// <summary>
                /// No parameterless constructor exists, so every value is created with a ValueIDs
                /// member. StateID is fixed here rather than passed in, so a value cannot be tagged
                /// with another kind's ID.
                /// </summary>
                public CommunicationStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryElevatorCommunicationStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class ControlStatus : BaseEventValue
            {
                /// <summary>
                /// Command, Executed, Failed triples fill 1 to 33, from Command_Online at 1 to
                /// Failed_Normal at 33. The Lift states then run in Error, Executing, Ok groups
                /// from LiftLockError at 34 to LiftUnlockOk at 48. Names shared with the door enum
                /// do not share numbers: Command_Lock is 13 here and 1 there.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    Command_Online,
                    Executed_Online,
                    Failed_Online,
                    Command_Offline,
                    Executed_Offline,
                    Failed_Offline,
                    Command_None,
                    Executed_None,
                    Failed_None,
                    Command_Unlock,
                    Executed_Unlock,
                    Failed_Unlock,
                    Command_Lock,
                    Executed_Lock,
                    Failed_Lock,
                    Command_RemoteUnlock,
                    Executed_RemoteUnlock,
                    Failed_RemoteUnlock,
                    Command_Lockdown,
                    Executed_Lockdown,
                    Failed_Lockdown,
                    Command_ConditionalLockdown,
                    Executed_ConditionalLockdown,
                    Failed_ConditionalLockdown,
                    Command_UnLockdown,
                    Executed_UnLockdown,
                    Failed_UnLockdown,
                    Command_Status,
                    Executed_Status,
                    Failed_Status,
                    Command_Normal,
                    Executed_Normal,
                    Failed_Normal,
                    LiftLockError,
                    LiftLockExecuting,
                    LiftLockOk,
                    LiftLockOutError,
                    LiftLockOutExecuting,
                    LiftLockOutOk,
                    LiftMomentaryUnlockError,
                    LiftMomentaryUnlockExecuting,
                    LiftMomentaryUnlockOk,
                    LiftNormalError,
                    LiftNormalExecuting,
                    LiftNormalOk,
                    LiftUnlockError,
                    LiftUnlockExecuting,
                    LiftUnlockOk,
                };

                public ControlStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryElevatorControlStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class TamperStatus : BaseEventValue
            {
                /// <summary>
                /// Only Alarm (1) and Reset (2) follow Undefined, a much shorter set than the door
                /// TamperStatus.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    Alarm,
                    Reset
                };

                public TamperStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryElevatorTamperStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class BypassStatus : BaseEventValue
            {
                public enum ValueIDs
                {
                    Undefined,
                    Bypass,
                    BypassReset
                };

                public BypassStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryElevatorBypassStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class ElevatorStatus : BaseEventValue
            {
                /// <summary>
                /// The numbers in names like _17_SCPPowerUp_Diagnostics are not the values: after
                /// NONE at 32, _17_SCPPowerUp_Diagnostics is 33 and _5_SernumIsAddressLoaded, the
                /// last member, is 38. Inserting above any member renumbers it and everything after
                /// it.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    ClosedAndLocked,
                    Unlocked,
                    Open,
                    ClosedAndUnlocked,
                    ForcedOpenWhileLocked,
                    LeftOpenAfterBeingUnlocked,
                    /// <summary>
                    /// The five DoorSwitch faults take 7 to 11.
                    /// </summary>
                    DoorSwitch_GroundFault,
                    DoorSwitch_ShortCircuit,
                    DoorSwitch_OpenCircuit,
                    DoorSwitch_ForeignVoltageIsPresent,
                    DoorSwitch_NonSettlingError,
                    InvalidCardFormat,
                    Ajar,
                    Forced,
                    Egress,
                    Restore,
                    REXisActive,
                    REXisActive_DoorNotExited,
                    REXisActive_DoorExited,
                    HostInitiatedREX,
                    HostInitiatedREX_DoorNotExited,
                    HostInitiatedREX_DoorExited,
                    AmendError,
                    Closed,
                    /// <summary>
                    /// The Communication_Online members take 25 to 29, followed by ForceOpen at 30
                    /// and Locked at 31.
                    /// </summary>
                    Communication_Online_Emptied,
                    Communication_Online_Execution,
                    Communication_Online_Hex,
                    Communication_Online_Parse,
                    Communication_Online_ParsePart,
                    ForceOpen,
                    Locked,
                    NONE,
                    _17_SCPPowerUp_Diagnostics,
                    _19_HostCommunicationsOffline,
                    _20_HostCommunicationsOnline,
                    _21_TransactionCountExceedsThePresetLimit,
                    _22_SioCommNormal,
                    _5_SernumIsAddressLoaded,
                };

                public ElevatorStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryElevatorStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class SecurityMode : BaseEventValue
            {
                /// <summary>
                /// Members 0 to 10 match the door SecurityMode by number, and 11 to 13 are
                /// DualUserTimeout, DoorPinRequired and FirstUserUnlock here. Both enums then place
                /// _1_SCPPowerUp_Diagnostics at 14 and
                /// _8_RequestGranted_FacilityCodeVerifiedAndDoorUsed at 21.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    NoEntry,
                    NoSecure,
                    RexRequired,
                    FacilityRequired,
                    CardRequired,
                    PinRequired,
                    PinAndCardRequired,
                    PinOrCardRequired,
                    GlobalEntrance,
                    GlobalExit,
                    DualUserTimeout,
                    DoorPinRequired,
                    FirstUserUnlock,
                    _1_SCPPowerUp_Diagnostics,
                    _2_HostCommunicationsOffline,
                    _3_HostCommunicationsOnline,
                    _4_TransactionCountExceedsThePresetLimit,
                    _5_SioComm_Normal,
                    _6_SernumIsAddressLoaded,
                    _7_AccessGranted_AccessOnly,
                    _8_RequestGranted_FacilityCodeVerifiedAndDoorUsed,
                };

                /// <summary>
                /// The StateID used is MercuryElevatorSecurityStatus even though the class is named
                /// SecurityMode, so matching these values means looking for that ID.
                /// </summary>
                public SecurityMode(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryElevatorSecurityStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class PowerTamper : BaseEventValue
            {
                /// <summary>
                /// The zero member is Unknown rather than Undefined, so a default-initialised value
                /// reads as Unknown; LostAC is 1 through ColdReset at 5.
                /// </summary>
                public enum ValueIDs
                {
                    Unknown,
                    LostAC,
                    ACRestored,
                    LostPower,
                    PowerRestored,
                    ColdReset
                };

                public PowerTamper(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryElevatorPowerTamper;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class OpenStatus : BaseEventValue
            {
                /// <summary>
                /// Open is 1 and Close 2; the default 0 is Undefined.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    Open,
                    Close
                };

                public OpenStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryElevatorOpenStatus;
                    ValueID = valueID;
                }
            }
        }
    }
}
