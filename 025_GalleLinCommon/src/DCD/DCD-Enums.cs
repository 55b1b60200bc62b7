using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common.DCD
{
    /// <summary>
    /// These numbers are the event codes for a door, so they cannot be reordered. Members without a
    /// Description have no label for display.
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
    }

    /// <summary>
    /// Declaration order is not numeric order. Each value is a fixed event code, and the gaps (17,
    /// 19, 20, 23, 24, 32–34) match no member.
    /// </summary>
    public enum RcdEventType : Int32
    {
        [Description("Tamper Alarm")]
        TamperAlarm = 0,
        [Description("Tamper Alarm Reset")]
        TamperAlarmReset = 5,
        /// <summary>
        /// Alarms 1–4 use consecutive codes, triggered 1–4 and reset 6–9, but alarms 5–7 do not
        /// follow that pattern.
        /// </summary>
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
        /// Alarm 5 is 27, while alarm 6 is 25 and alarm 7 is 26, so a code cannot be computed from
        /// the alarm number.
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
        /// The opened and shorted codes do run in order: Opened is 34 + n and Shorted is 41 + n, so
        /// alarm 3 opened is 37.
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
        /// Failed is 16 and restored is 18, and no member uses 17.
        /// </summary>
        [Description("Polling Failed")]
        PollingFailed = 16,
        [Description("Polling Restored")]
        PollingRestored = 18,
        [Description("Door Ajar")]
        DoorAjar = 31
    }
    
    /// <summary>
    /// These codes differ from the door and RCD codes for the same event. For example, Unlock is 8
    /// here but 12 for a door, so each event kind must be mapped with its own enum.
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
        Unlock = 8
    }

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
    }

    /// <summary>
    /// The first six values match FloorRelayMode and SecondRelayMode, and the numbers diverge from
    /// 6 upward.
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
        /// The member name differs from its display label, so look up by name, not by label text.
        /// </summary>
        [Display(Name = "Lockdown")]
        FullLockdown = 8,
        [Display(Name = "Toggle Mode")]
        ToggleMode = 9,
    }

    /// <summary>
    /// Values 6–8 mean something different from FirstRelayMode, so these enums must not be cast to
    /// each other.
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
    }
    
    public enum WeigandMode : int
    {        
        Normal = 0,
        Insert = 1,
    }

    public enum ShuntType : int
    {        
        OnRelease = 0,
        OnActivation = 1,
    }

    public enum ReaderType : int
    {
        [Description("None")]
        None = 0,
        [Description("Mag Stripe")]
        MagStripe = 1,
        [Description("Marlok")]
        Marlok = 2,
        [Description("Wiegand")]
        Wiegand = 3
    }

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
    }

    /// <summary>
    /// There is a separate PublicConst in the Mercury namespace, so a file that imports both
    /// namespaces must qualify the name.
    /// </summary>
    public static class PublicConst
    {
        public const Int32 CardFormatsPerDoor = 4;
        public const Int32 CardFormatsPerElevator = 4;
    }

    /// <summary>
    /// These codes are not the ones DoorEventType or RcdEventType use for the same event. Here each
    /// alarm n opened is 2n−1 and shorted is 2n, so alarm 3 gives 5 and 6.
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
