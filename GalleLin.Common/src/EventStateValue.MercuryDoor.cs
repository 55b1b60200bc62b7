/*
 * Defines door-level event values for Mercury hardware inside a partial MercuryDoor container:
 * DoorStatus for lock, REX, token, switch and power events, DoorOpenStatus for open and closed
 * state, and the constructor of ControlStatus. Each constructor stores its fixed EventStateIDs
 * category as StateID and the given member as ValueID, so equal numbers in different enums stay
 * apart by category.
 */
using System;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        [Serializable]
        [HardwareType(HardwareType.Mercury)]
        public partial class MercuryDoor
        {
            /// <summary>
            /// Serializable applies to this nested class on its own; the MercuryDoor container
            /// carries the attribute as well.
            /// </summary>
            [Serializable]
            public class DoorStatus : BaseEventValue
            {
                /// <summary>
                /// Members up to Close take the implicit values 1 to 27. OverrideEnd is then set to
                /// 29, so no member has the value 28, and LostAC to FlashAborted run from 30 to 40.
                /// </summary>
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Undefined = 0,
                    ClosedAndLocked,
                    ClosedAndUnlocked,
                    [System.ComponentModel.Description("Unlock")]
                    Unlocked,
                    Open,
                    [System.ComponentModel.Description("Rex is Active")]
                    REXisActive,
                    REXisActive_DoorNotExited,
                    REXisActive_DoorExited,
                    HostInitiatedREX,
                    HostInitiatedREX_DoorNotExited,
                    HostInitiatedREX_DoorExited,
                    ForcedOpenWhileLocked,
                    LeftOpenAfterBeingUnlocked,
                    /// <summary>
                    /// The Description text can differ from the member name: InvalidTokenPresented
                    /// is described as Invalid User, and MomentaryUnlock as Remote unlock.
                    /// </summary>
                    [System.ComponentModel.Description("Invalid User")]
                    InvalidTokenPresented,
                    InvalidFacilityCode,
                    InvalidFacilityCodeExtension,
                    InvalidTokenPresented_ForwardRead,
                    InvalidTokenPresented_ReverseRead,
                    DoorSwitch_GroundFault,
                    DoorSwitch_ShortCircuit,
                    DoorSwitch_OpenCircuit,
                    DoorSwitch_ForeignVoltageIsPresent,
                    DoorSwitch_NonSettlingError,
                    [System.ComponentModel.Description("Auto Unlock")]
                    AutoUnlock,
                    [System.ComponentModel.Description("Unlock End")]
                    UnlockEnd,
                    [System.ComponentModel.Description("Remote unlock")]
                    MomentaryUnlock,
                    InvalidCardFormat,
                    Close,
                    [System.ComponentModel.Description("Override End")]
                    OverrideEnd = 29,
                    [System.ComponentModel.Description("Lost A.C. power")]
                    LostAC,
                    [System.ComponentModel.Description("A.C. power restored")]
                    ACRestored,
                    [System.ComponentModel.Description("Lost D.C. power")]
                    LostPower,
                    [System.ComponentModel.Description("D.C. power restored")]
                    PowerRestored,
                    [System.ComponentModel.Description("Cold Reset")]
                    ColdReset,
                    [System.ComponentModel.Description("Invalid Relay Time")]
                    InvalidRelayTime,
                    [System.ComponentModel.Description("Valid key with Door PIN auto unlock activated")]
                    ValidUserAutoUnlock,
                    [System.ComponentModel.Description("Toggle Mode Unlock")]
                    ToggleModeUnlock,
                    [System.ComponentModel.Description("Toggle Mode Lock")]
                    ToggleModeLock,
                    [System.ComponentModel.Description("Flash programming started")]
                    FlashStarted,
                    [System.ComponentModel.Description("Flash programming aborted")]
                    FlashAborted,
                    /// <summary>
                    /// From AmendError at 41 the numbers are written out, continuing directly after
                    /// FlashAborted at 40 and ending at 62.
                    /// </summary>
                    AmendError = 41,
                    Closed = 42,
                    Communication_Online_Emptied = 43,
                    Communication_Online_Execution = 44,
                    Communication_Online_Hex = 45,
                    Communication_Online_Parse = 46,
                    Communication_Online_ParsePart = 47,
                    Duress_Async = 48,
                    Duress_PrewieMode = 49,
                    ForceOpen = 50,
                    Initialized = 51,
                    Locked = 52,
                    None = 53,
                    Normal = 54,
                    Normal_Async = 55,
                    StartUp = 56,
                    /// <summary>
                    /// The number in each underscore-prefixed name is not its value:
                    /// _10_SioCommNormal is 57 and _5_SCPPowerUp_Diagnostics is 59.
                    /// </summary>
                    _10_SioCommNormal = 57,
                    _11_SernumIsAddressLoaded = 58,
                    _5_SCPPowerUp_Diagnostics = 59,
                    _7_HostCommunicationsOffline = 60,
                    _8_HostCommunicationsOnline = 61,
                    _9_TransactionCountExceedsThePresetLimit = 62,
                }

                public DoorStatus(ValueIDs valueID)
                {
                    // Stores the MercuryDoorStatus category; DoorOpenStatus below reuses some
                    // names with other numbers, so the category is what tells them apart.
                    StateID = EventStateIDs.MercuryDoorStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class DoorOpenStatus : BaseEventValue
            {
                /// <summary>
                /// ClosedAndLocked and ClosedAndUnlocked are 1 and 2 both in this enum and in
                /// DoorStatus, but 3 is OpenAndLocked here and Unlocked in DoorStatus.
                /// </summary>
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Undefined = 0,
                    ClosedAndLocked,
                    ClosedAndUnlocked,
                    OpenAndLocked,
                    OpenAndUnlocked,
                    /// <summary>
                    /// OpenAndUnlocked ends the implicit run at 4, so CloseError = 5 continues the
                    /// sequence through Opened at 9.
                    /// </summary>
                    CloseError = 5,
                    Closed = 6,
                    Online = 7,
                    OpenError = 8,
                    Opened = 9,
                }

                public DoorOpenStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryDoorOpenStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public partial class ControlStatus : BaseEventValue
            {                
                /// <summary>
                /// Assigns the MercuryDoorControlStatus category and the given ValueIDs member, the
                /// same way as the door status classes above.
                /// </summary>
                public ControlStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryDoorControlStatus;
                    ValueID = valueID;
                }
            }
        }
    }
}
