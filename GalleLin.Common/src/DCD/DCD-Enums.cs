/*
 * Declares the integer codes for door, remote-device, elevator and site events, the floor, first
 * and second relay modes, Wiegand and shunt modes, reader and lock types, and a per-door
 * card-format count. Several enums reuse the same member names with different numbers, so a value
 * keeps its meaning between them only when it is converted by name, not by numeric cast.
 * Description and Display attributes give readable text for some members only, and the rest have
 * just their member name. Numbers left unnamed are still legal enum values, and their ToString is
 * their digits.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common.DCD
{
    /// <summary>
    /// Values run without gaps from 0 to 34, and Active at 0 is also the value of an unset field.
    /// Description text exists only for 4 through 13. DoorAjar is 4 here, 31 in RcdEventType and 32
    /// in SiteEventType.
    /// </summary>
    public enum DoorEventType : Int32
    {
        Active = 0,
        Open = 1,
        Reset = 2,
        ShortedGround = 3,
        [Description("Door Ajar")]
        DoorAjar = 4,
        [Description("Invalid Time")]
        InvalidTime = 5,
        [Description("Invalid User")]
        InvalidUser = 6,
        [Description("Passback Reject")]
        PassbackReject = 7,
        [Description("Remote Unlock")]
        RemoteUnlock = 8,
        [Description("Request to Exit")]
        RequestToExit = 9,
        [Description("Tamper Alarm")]
        TamperAlarm = 10,
        [Description("Tamper Alarm Reset")]
        TamperAlarmReset = 11,
        [Description("Unlock")]
        Unlock = 12,
        [Description("Valid User Out")]
        ValidUserOut = 13,
        Base = 14,
        DE_ALARM_OPEN = 15,
        DE_ALARM_RESET = 16,
        DE_ALARM_SHORT = 17,
        DE_ALARM_TRIGGERED = 18,
        DE_PASSBACK = 19,
        DE_TAMPER = 20,
        DE_TAMPER_RESET = 21,
        DE_UNLOCK = 22,
        ExitButtonLongPress = 23,
        HardwareBreakChainDetector = 24,
        HardwareOff = 25,
        HardwareOn = 26,
        HardwareShortCircuitDetector = 27,
        HoldDownTheAccessButton = 28,
        HoldDownTheExitButton = 29,
        HoldDownTheRequestEntryButton = 30,
        PowerSupplyBatteryMalfunction = 31,
        Tamper = 32,
        Timeout = 33,
        UnauthorizedOpening = 34,
    }

    /// <summary>
    /// Members are not declared in numeric order, and Enum.GetValues returns them sorted by value,
    /// not as written. The numbers 17, 19, 20, 23, 24 and 32 to 34 are not named, so casting one of
    /// them yields a value whose ToString is its digits.
    /// </summary>
    public enum RcdEventType : Int32
    {
        /// <summary>
        /// Tamper alarm is 0 and its reset is 5. For alarms 1 to 4 the reset code is the trigger
        /// code plus 5, so Alarm 2 Triggered at 2 pairs with Alarm 2 Reset at 7.
        /// </summary>
        [Description("Tamper Alarm")]
        TamperAlarm = 0,
        [Description("Tamper Alarm Reset")]
        TamperAlarmReset = 5,
        [Description("Alarm 1 Triggered")]
        Alarm1Triggered = 1,
        [Description("Alarm 1 Reset")]
        Alarm1Reset = 6,
        [Description("Alarm 2 Triggered")]
        Alarm2Triggered = 2,
        [Description("Alarm 2 Reset")]
        Alarm2Reset = 7,
        [Description("Alarm 3 Triggered")]
        Alarm3Triggered = 3,
        [Description("Alarm 3 Reset")]
        Alarm3Reset = 8,
        [Description("Alarm 4 Triggered")]
        Alarm4Triggered = 4,
        [Description("Alarm 4 Reset")]
        Alarm4Reset = 9,
        /// <summary>
        /// Alarms 5 to 7 follow a different rule: the reset equals the trigger plus 3, and the
        /// trigger codes are not in alarm order. Alarm 6 Triggered is 25 with reset 28, and Alarm 5
        /// Triggered is 27 with reset 30.
        /// </summary>
        [Description("Alarm 5 Triggered")]
        Alarm5Triggered = 27,
        [Description("Alarm 5 Reset")]
        Alarm5Reset = 30,
        [Description("Alarm 6 Triggered")]
        Alarm6Triggered = 25,
        [Description("Alarm 6 Reset")]
        Alarm6Reset = 28,
        [Description("Alarm 7 Triggered")]
        Alarm7Triggered = 26,
        [Description("Alarm 7 Reset")]
        Alarm7Reset = 29,
        /// <summary>
        /// Opened codes are 34 plus the alarm number, so Alarm 4 Opened is 38. The Shorted block
        /// below is 41 plus the alarm number, so Alarm 4 Shorted is 45.
        /// </summary>
        [Description("Alarm 1 Opened")]
        Alarm1Opened = 35,
        [Description("Alarm 2 Opened")]
        Alarm2Opened = 36,
        [Description("Alarm 3 Opened")]
        Alarm3Opened = 37,
        [Description("Alarm 4 Opened")]
        Alarm4Opened = 38,
        [Description("Alarm 5 Opened")]
        Alarm5Opened = 39,
        [Description("Alarm 6 Opened")]
        Alarm6Opened = 40,
        [Description("Alarm 7 Opened")]
        Alarm7Opened = 41,
        [Description("Alarm 1 Shorted")]
        Alarm1Shorted = 42,
        [Description("Alarm 2 Shorted")]
        Alarm2Shorted = 43,
        [Description("Alarm 3 Shorted")]
        Alarm3Shorted = 44,
        [Description("Alarm 4 Shorted")]
        Alarm4Shorted = 45,
        [Description("Alarm 5 Shorted")]
        Alarm5Shorted = 46,
        [Description("Alarm 6 Shorted")]
        Alarm6Shorted = 47,
        [Description("Alarm 7 Shorted")]
        Alarm7Shorted = 48,
        /// <summary>
        /// These user and door codes share their names with SiteEventType but not their numbers;
        /// Unlock is 10 here and 46 there.
        /// </summary>
        [Description("Unlock")]
        Unlock = 10,
        [Description("Invalid User")]
        InvalidUser = 11,
        [Description("Invalid Time")]
        InvalidTime = 12,
        [Description("Passback Reject")]
        PassbackReject = 13,
        [Description("Request To Exit")]
        RequestToExit = 14,
        [Description("Remote Unlock")]
        RemoteUnlock = 15,
        [Description("Bypass")]
        Bypass = 21,
        [Description("Bypass Reset")]
        BypassReset = 22,
        /// <summary>
        /// PollingFailed at 16 and PollingRestored at 18 are not adjacent, and 17 is unnamed.
        /// </summary>
        [Description("Polling Failed")]
        PollingFailed = 16,
        [Description("Polling Restored")]
        PollingRestored = 18,
        [Description("Door Ajar")]
        DoorAjar = 31,
        /// <summary>
        /// From 49 to 104 the values run without gaps and carry no attributes, so their only text
        /// is the member name.
        /// </summary>
        AdministratorAlarmActivation = 49,
        AdministratorAlarmDeactivation = 50,
        Door1AccessButtonAdmin = 51,
        Door1AdmissionRequest = 52,
        Door1AdmissionRequestButton = 53,
        Door1AdmissionRequestButton1 = 54,
        Door1AdmissionRequestNormal = 55,
        Door1BlockClosing = 56,
        Door1Closed = 57,
        Door1ClosingTimeout = 58,
        Door1Coercion = 59,
        Door1CoercionExit = 60,
        Door1Desire = 61,
        Door1DesireButtonAdmin = 62,
        Door1DesireNoDC = 63,
        Door1DesireNormal = 64,
        Door1ExitButton = 65,
        Door1ExitButtonAdmin = 66,
        Door1ExitButtonNormal = 67,
        Door1ExitRequest = 68,
        Door1ExitRequestButton = 69,
        Door1ExitRequestButton1 = 70,
        Door1ExitRequestNormal = 71,
        Door1NoDCExit = 72,
        Door1Off = 73,
        Door1On = 74,
        Door1Opened = 75,
        Door1PowerFailure = 76,
        Door1RequestButtonAdmin = 77,
        Door1SwitchModeRequest = 78,
        Door1SwitchModeRequestButton = 79,
        Door1SwitchModeRequestButton1 = 80,
        Door1SwitchModeRequestNormal = 81,
        Door1Tamper = 82,
        Door1TamperButton = 83,
        Door1TamperNormal = 84,
        Door1TamperSensor = 85,
        Door1Timeout = 86,
        Door1UnauthorizedOpening = 87,
        Elevator1Opened = 88,
        Elevator1UnauthorizedOpening = 89,
        Elevator2Closed = 90,
        Elevator2UnauthorizedOpening = 91,
        Elevator3InstallationKeyboardError = 92,
        Elevator3InstallationKeyboardErrorGet = 93,
        Elevator4NoInformationInstallKeys = 94,
        Elevator4UnauthorizedOpening = 95,
        ElevatorButtonPressed = 96,
        ElevatorButtonStop = 97,
        ElevatorCallProvidingCallMode = 98,
        ElevatorEmergencyNormalization = 99,
        ElevatorOn = 100,
        ElevatorPowerFailure = 101,
        ElevatorResetting = 102,
        No = 103,
        OutputCNModule = 104,
    }
    
    /// <summary>
    /// Values run from 0 to 23 without gaps, and no member has a Description, unlike the door and
    /// remote-device event enums. Reset is 1 here but 2 in DoorEventType.
    /// </summary>
    public enum ElevatorEventType : Int32
    {
        Active = 0,
        Reset = 1,
        Bypass = 2,
        BypassReset = 3,
        InvalidTime = 4,
        InvalidUser = 5,
        TamperAlarm = 6,
        TamperAlarmReset = 7,
        Unlock = 8,
        Base = 9,
        ButtonIsPressedStop = 10,
        DE_ALARM_RESET = 11,
        DE_ALARM_TRIGGERED = 12,
        DE_BYPASS = 13,
        DE_TAMPER = 14,
        DE_TAMPER_RESET = 15,
        DE_UNLOCK = 16,
        EmergencyButtonIsPressedAgain = 17,
        EmergencyNormalizationStateIsNormalized = 18,
        HardwareOn = 19,
        InvokedOperationModeIsInvoked = 20,
        PowerSupplyBatteryMalfunction = 21,
        SignalHasBeenResetServiceFreightElevator = 22,
        UnauthorizedOpening = 23,
    }

    /// <summary>
    /// Values 0 to 5 run in the same order as in FirstRelayMode and SecondRelayMode, and at 6 the
    /// three part. Here 6 is Elevator, in FirstRelayMode it is DualCustody and in SecondRelayMode
    /// it is SelectedAlarms. The member for 4 is RejectedUser here but RejectUser in the other two,
    /// so a conversion by name does not match for 4.
    /// </summary>
    public enum FloorRelayMode : int
    {        
        [Display(Name = "No Action")]
        NoAction = 0,
        [Display(Name = "Auto Activate")]
        AutoActivate = 1,
        [Display(Name = "First User Auto Activate")]
        FirstUserAutoActivate = 2,
        [Display(Name = "Valid User")]
        ValidUser = 3,
        [Display(Name = "Rejected User")]
        RejectedUser = 4,
        [Display(Name = "Any User")]
        AnyUser = 5,
        Elevator = 6,
    }

    /// <summary>
    /// Members 0 to 9 carry Display names, and 10 to 20 have only their member names.
    /// </summary>
    public enum FirstRelayMode : int
    {        
        [Display(Name = "No Action")]
        NoAction = 0,
        [Display(Name = "Auto Activate")]
        AutoActivate = 1,
        [Display(Name = "First User Auto Activate")]
        FirstUserAutoActivate = 2,
        [Display(Name = "Valid User")]
        ValidUser = 3,
        [Display(Name = "Reject User")]
        RejectUser = 4,
        [Display(Name = "Any User")]
        AnyUser = 5,
        [Display(Name = "Dual Custody")]
        DualCustody = 6,
        [Display(Name = "Conditional Lockdown")]
        ConditionalLockdown = 7,        
        /// <summary>
        /// The Display name is Lockdown rather than the member name, so UI text and ToString differ
        /// for 8.
        /// </summary>
        [Display(Name = "Lockdown")]
        FullLockdown = 8,
        [Display(Name = "Toggle Mode")]
        ToggleMode = 9,
        Door = 10,
        DoorAccessInterlock = 11,
        DoorRequestToExitInterlock = 12,
        Elevator = 13,
        Lock_Unlock = 14,
        LockdownOverride = 15,
        Locked = 16,
        SilentDoor = 17,
        ToggleOn = 18,
        TriggerDelay = 19,
        Weigand = 20,
    }

    /// <summary>
    /// Display names cover 0 to 8, and 9 to 13 have only their member names. NoDevice is 13, not 0,
    /// so an unset field reads as NoAction.
    /// </summary>
    public enum SecondRelayMode : int
    {        
        [Display(Name = "No Action")]
        NoAction = 0,
        [Display(Name = "Auto Activate")]
        AutoActivate = 1,
        [Display(Name = "First User Auto Activate")]
        FirstUserAutoActivate = 2,
        [Display(Name = "Valid User")]
        ValidUser = 3,
        [Display(Name = "Reject User")]
        RejectUser = 4,
        [Display(Name = "Any User")]
        AnyUser = 5,
        [Display(Name = "Selected Alarms")]
        SelectedAlarms = 6,
        [Display(Name = "Mirror Selected Alarms")]
        MirrorSelectedAlarms = 7,
        [Display(Name = "Last Person Out")]
        LastPersonOut = 8,
        AlarmSwitchMonitored = 9,
        Antipassback = 10,
        Door = 11,
        InvertedAlarmSwitchMonitored = 12,
        NoDevice = 13,
    }
    
    /// <summary>
    /// Normal is 0 and so is the value of an unset field.
    /// </summary>
    public enum WeigandMode : int
    {        
        Normal = 0,
        Insert = 1,
    }

    /// <summary>
    /// OnRelease is 0, so an unset ShuntType reads as OnRelease.
    /// </summary>
    public enum ShuntType : int
    {        
        OnRelease = 0,
        OnActivation = 1,
    }

    /// <summary>
    /// Descriptions cover 0 to 3, and DorPICS at 4 has none.
    /// </summary>
    public enum ReaderType : int
    {
        [Description("None")]
        None = 0,
        [Description("Mag Stripe")]
        MagStripe = 1,
        [Description("Marlok")]
        Marlok = 2,
        [Description("Wiegand")]
        Wiegand = 3,
        DorPICS = 4,
    }

    /// <summary>
    /// Undefined is 0 and is the value of an unset field. Unknown, at 9, is a separate member
    /// without a Display name.
    /// </summary>
    public enum LockDeviceType : int
    {
        [Display(Name = "Undefined")]
        Undefined = 0,
        [Display(Name = "Other")]
        Other = 1,
        [Display(Name = "Cylindrical")]
        Cylindrical = 2,
        [Display(Name = "Electric Strike")]
        Electric_Strike = 3,
        [Display(Name = "Lever")]
        Lever = 4,
        [Display(Name = "Maglock")]
        Maglock = 5,
        [Display(Name = "Mortise")]
        Mortise = 6,
        [Display(Name = "Panic Device")]
        Panic_Device = 7,
        [Display(Name = "Rim Cylinder")]
        Rim_Cylinder = 8,
        Unknown = 9,
    }

    /// <summary>
    /// Shares its simple name with GalleLin.Common.Mercury.PublicConst, so code that imports both
    /// namespaces must qualify the class name or the reference is ambiguous.
    /// </summary>
    public static class PublicConst
    {
        /// <summary>
        /// The per-door count is 4, while the Mercury class holds a per-reader count of 6.
        /// </summary>
        public const Int32 CardFormatsPerDoor = 4;
        public const Int32 CardFormatsPerElevator = 4;
    }

    /// <summary>
    /// Values run without gaps from 0 to 47 and carry no attributes. Alarm n Opened is 2n − 1 and
    /// Alarm n Shorted is 2n, so alarm 3 gives 5 and 6. Alarm n is 13 + 2n and its reset is 14 +
    /// 2n, so Alarm3 is 19 and Alarm3Reset is 20.
    /// </summary>
    public enum SiteEventType : Int32
    {
        ACRestored = 0,
        Alarm1Opened = 1,
        Alarm1Shorted = 2 ,
        Alarm2Opened = 3 ,
        Alarm2Shorted = 4 ,
        Alarm3Opened = 5 ,
        Alarm3Shorted = 6 ,
        Alarm4Opened = 7 ,
        Alarm4Shorted = 8 ,
        Alarm5Opened = 9 ,
        Alarm5Shorted = 10 ,
        Alarm6Opened = 11 ,
        Alarm6Shorted = 12,
        Alarm7Opened = 13 ,
        Alarm7Shorted = 14,
        Alarm1 = 15,
        Alarm1Reset = 16,
        Alarm2 = 17,
        Alarm2Reset = 18,
        Alarm3 = 19,
        Alarm3Reset = 20,
        Alarm4 = 21,
        Alarm4Reset = 22,
        Alarm5 = 23,
        Alarm5Reset = 24,
        Alarm6 = 25,
        Alarm6Reset = 26,
        Alarm7 = 27,
        Alarm7Reset = 28,
        BufferAt80PrcFull = 29,
        Bypass = 30,
        BypassReset = 31,
        /// <summary>
        /// From here the names repeat those of DoorEventType and RcdEventType but not their
        /// numbers; InvalidUser is 36 here, 6 in DoorEventType and 11 in RcdEventType.
        /// </summary>
        DoorAjar = 32,
        GlobalEntrance = 33,
        GlobalExit = 34,
        InvalidTime = 35,
        InvalidUser = 36,
        LostAC = 37,
        PassbackReject = 38,
        PollingFailed = 39,
        PollingRestored = 40,
        RemoteUnlock = 41,
        RequestToExit = 42,
        SiteClockFailed = 43,
        TamperAlarm = 44,
        TamperAlarmReset = 45,
        Unlock = 46,
        ValidUserOut = 47
    }
}
