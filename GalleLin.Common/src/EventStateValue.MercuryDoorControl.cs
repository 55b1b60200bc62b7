/*
 * Defines the value sets for a Mercury door's reported state, grouped by kind: control outcomes,
 * communication, tamper, bypass and security mode. Each kind is a class nested in MercuryDoor that
 * derives from BaseEventValue. CommunicationStatus, TamperStatus, BypassStatus and SecurityMode
 * each pair their ValueIDs enum with a single constructor. That constructor fixes the inherited
 * StateID to the kind's EventStateIDs member and stores the chosen value as ValueID, so a value is
 * never created without the state kind it belongs to. All enum numbers here are implicit, counted
 * by position from Undefined at zero, which is also each enum's default value.
 */
using System;
using System.ComponentModel;


namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        public partial class MercuryDoor
        {
            public partial class ControlStatus : BaseEventValue
            {
                /// <summary>
                /// After Undefined the members come in Command, Executed, Failed triples, so each
                /// Command member sits one above a multiple of three: Command_Lock is 1,
                /// Executed_Lock 2, Failed_Lock 3, Command_Unlock 4, and so on up to
                /// Failed_LPR_Momentary at 54. Inserting a member anywhere shifts the number of
                /// every member after it, while appending at the end keeps existing numbers.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    Command_Lock,
                    Executed_Lock,
                    Failed_Lock,
                    Command_Unlock,
                    Executed_Unlock,
                    Failed_Unlock,
                    Command_Momentary,
                    Executed_Momentary,
                    Failed_Momentary,
                    Command_Normal,
                    Executed_Normal,
                    Failed_Normal,
                    Command_ForgiveAPB,
                    Executed_ForgiveAPB,
                    Failed_ForgiveAPB,
                    Command_Lockdown,
                    Executed_Lockdown,
                    Failed_Lockdown,
                    Command_ConditionalLockdown,
                    Executed_ConditionalLockdown,
                    Failed_ConditionalLockdown,
                    Command_UnLockdown,
                    Executed_UnLockdown,
                    Failed_UnLockdown,
                    Command_ToggleOn,
                    Executed_ToggleOn,
                    Failed_ToggleOn,
                    Command_ToggleOff,
                    Executed_ToggleOff,
                    Failed_ToggleOff,
                    /// <summary>
                    /// From here the members carry Description text, which can be read through
                    /// reflection; the triples above have none, so only their names describe them.
                    /// Command_SecondaryNormal is 31.
                    /// </summary>
                    [Description("Command Secondary Relay Normal")]
                    Command_SecondaryNormal,
                    [Description("Executed Secondary Relay Normal")]
                    Executed_SecondaryNormal,
                    [Description("Failed Secondary Relay Normal")]
                    Failed_SecondaryNormalf,
                    [Description("Command Secondary Relay UnLock")]
                    Command_SecondaryUnlock,
                    [Description("Executed Secondary Relay UnLock")]
                    Executed_SecondaryUnlock,
                    [Description("Failed Secondary Relay UnLock")]
                    Failed_SecondaryUnlock,
                    [Description("Command Secondary Relay Lock")]
                    Command_SecondaryLock,
                    [Description("Executed Secondary Relay Lock")]
                    Executed_SecondaryLock,
                    [Description("Failed Secondary Relay Lock")]
                    Failed_SecondaryLock,
                    /// <summary>
                    /// The emergency mode triples take 40 to 45, and the LockOut triple after them
                    /// takes 46 to 48.
                    /// </summary>
                    [Description("Set Door Emergency Mode")]
                    Command_Enable_Emergency_Mode,
                    [Description("Executed Set Door Emergency Mode")]
                    Executed_Enable_Emergency_Mode,
                    [Description("Failed Set Door Emergency Mode")]
                    Failed_Enable_Emergency_Mode,
                    [Description("Turn Off Door Emergency Mode")]
                    Command_Disable_Emergency_Mode,
                    [Description("Executed Turn Off Door Emergency Mode")]
                    Executed_Disable_Emergency_Mode,
                    [Description("Failed Turn Off Door Emergency Mode")]
                    Failed_Disable_Emergency_Mode,
                    Command_LockOut,
                    Executed_LockOut,
                    Failed_LockOut,
                    /// <summary>
                    /// The FENRIVEX and LPR triples come after LockOut and keep the same Command,
                    /// Executed, Failed ordering as the rest of the list.
                    /// </summary>
                    [Description("FENRIVEX Momentary")]
                    Command_FENRIVEX_Momentary,
                    [Description("Executed FENRIVEX Momentary")]
                    Executed_FENRIVEX_Momentary,
                    [Description("Failed FENRIVEX Momentary")]
                    Failed_FENRIVEX_Momentary,

                    [Description("LPR Momentary")]
                    Command_LPR_Momentary,
                    [Description("Executed LPR Momentary")]
                    Executed_LPR_Momentary,
                    [Description("Failed LPR Momentary")]
                    Failed_LPR_Momentary,
                    /// <summary>
                    /// The remaining members are single states rather than triples, running from
                    /// FenrivexGrant at 55 to Unlocking at 73.
                    /// </summary>
                    FenrivexGrant,
                    FenrivexGrantActiveError,
                    FenrivexGrantComplete,
                    Grant,
                    GrantActiveError,
                    GrantComplete,
                    LockError,
                    Locked,
                    Locking,
                    LockoutActive,
                    LockoutError,
                    LockoutFault,
                    LockoutOn,
                    LprGrant,
                    LprGrantActiveError,
                    LprGrantComplete,
                    UnlockError,
                    Unlocked,
                    Unlocking,
                };
            }

            [Serializable]
            public class CommunicationStatus : BaseEventValue
            {
                /// <summary>
                /// Online is 1 and Offline 2; Unknown, at 3, is a member of its own and not the
                /// zero value Undefined.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    [Description("On line")]
                    Online,
                    [Description("Off line")]
                    Offline,
                    Unknown,
                };

                /// <summary>
                /// No parameterless constructor is declared, so every instance is given a value.
                /// The StateID set here is what separates it from the door's tamper, bypass and
                /// security values, whose enums reuse the same small numbers.
                /// </summary>
                public CommunicationStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryDoorCommunicationStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class TamperStatus : BaseEventValue
            {
                /// <summary>
                /// Normal through ForeignVoltageIsPresent are 1 to 6, Error 7, Alarm 8 and Reset 9.
                /// The elevator tamper enum has Alarm at 1 and Reset at 2, so a raw number means
                /// different things in the two.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    Normal,
                    Active,
                    GroundFault,
                    ShortCircuit,
                    OpenCircuit,
                    ForeignVoltageIsPresent,
                    Error,
                    [Description("Tamper Alarm")]
                    Alarm,
                    [Description("Tamper Alarm Reset")]
                    Reset
                };

                public TamperStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryDoorTamperStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class BypassStatus : BaseEventValue
            {
                /// <summary>
                /// Bypass is 1 and BypassReset 2, the same numbers as in the elevator BypassStatus.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    [Description("Bypass")]
                    Bypass,
                    [Description("Bypass Reset")]
                    BypassReset

                };

                public BypassStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryDoorBypassStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class SecurityMode : BaseEventValue
            {
                /// <summary>
                /// The digit prefixing names such as _1_SCPPowerUp_Diagnostics belongs to the name,
                /// not the value: counted from Undefined at 0, _1_SCPPowerUp_Diagnostics is 14 and
                /// _8_RequestGranted_FacilityCodeVerifiedAndDoorUsed is 21.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    NoEntry,
                    NoSecure,
                    RexRequired,
                    FacilityRequired,
                    CardRequired,
                    [Description("Invalid user PIN")]
                    PinRequired,
                    PinAndCardRequired,
                    PinOrCardRequired,
                    [Description("Global Entrance")]
                    GlobalEntrance,
                    [Description("Global Exit")]
                    GlobalExit,
                    /// <summary>
                    /// Up to GlobalExit at 10 the members match the elevator SecurityMode by
                    /// number. Here 11 to 13 are InvalidDoorPin, FirstUserUnlock and None, while
                    /// the elevator enum has DualUserTimeout, DoorPinRequired and FirstUserUnlock
                    /// at those numbers.
                    /// </summary>
                    [Description("Invalid door PIN")]
                    InvalidDoorPin,
                    [Description("First User Unlock")]
                    FirstUserUnlock,
                    None,
                    _1_SCPPowerUp_Diagnostics,
                    _2_HostCommunicationsOffline,
                    _3_HostCommunicationsOnline,
                    _4_TransactionCountExceedsThePresetLimit,
                    _5_SioCommNormal,
                    _6_SernumIsAddressLoaded,
                    _7_AccessGranted_AccessOnly,
                    _8_RequestGranted_FacilityCodeVerifiedAndDoorUsed,
                };

                public SecurityMode(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryDoorSecurityMode;
                    ValueID = valueID;
                }
            }
        }
    }
}
