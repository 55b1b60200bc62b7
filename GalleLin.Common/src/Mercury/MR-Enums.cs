/*
 * Declares the Int16 and Int32 codes for control-point commands, controller and keypad types,
 * keypad settings, device kinds, options, board models, offline reader modes, output actions,
 * pulse types and region policies, plus a per-reader card-format count. Several of these enums
 * start at 1 or leave gaps. A zero or gap value is still a legal value of such an enum but has no
 * name, and its ToString is its digits.
 */
using System;
using System.ComponentModel;

namespace GalleLin.Common.Mercury
{
    /// <summary>
    /// Activate and Deactivate are aliases of On (2) and Off (1), not new values, and for a shared
    /// value it is not defined which of the two names ToString returns. The values 5 and 6 are
    /// unnamed.
    /// </summary>
    public enum CPCommandType : Int16
    {
        Off = 1,
        On = 2,
        SinglePulse = 3,
        RepeatPulse = 4,
        Activate = On,
        CP_PULSEOFF = 7,
        CP_PULSEON = 8,
        CP_REPEATPULSEOFF = 9,
        Deactivate = Off,
    }

    /// <summary>
    /// Starts at 1, so an unset field, which is 0, names no controller.
    /// </summary>
    public enum ControllerType : Int32
    {
        [Description("Mercury SCP-512")]
        SCP512 = 1,
        [Description("Mercury SCP-1Mb")]
        SCP1024 = 2,
        [Description("Mercury EP-2500")]
        EP2500 = 3,
        [Description("Mercury EP-1502")]
        EP1502 = 4,
    }

    /// <summary>
    /// None shows as a single space rather than a word. The values 9 and 10 are unnamed, and
    /// members from 8 up carry no Description.
    /// </summary>
    public enum KeyPadType : Int32
    {
        [Description(" ")]
        None = 0,
        [Description("MR-20 8-bit w/tamper")]
        MR20_Tamper = 1,
        [Description("MR-20 8-bit w/o tamper")]
        MR20_NoTamper = 2,
        [Description("Hughes 4-bit")]
        Hughes = 3,
        [Description("Motorola / Indala")]
        Indala = 4,
        [Description("Dorado 780")]
        Dorado = 5,
        [Description("Reserved Special 1")]
        Reserved1 = 6,
        [Description("Reserved Special 2")]
        Reserved2 = 7,
        HID = 8,
        MR50 = 11,
        MRX1 = 12,
        MRXF1 = 13,
    }

    /// <summary>
    /// The value 1 is unnamed between 0 and 2.
    /// </summary>
    public enum KeypadSettings : Int32
    {
        None_or_PIN_is_not_required = 0,
        Card_and_PIN_is_required = 2,
        Card_or_PIN_is_required = 3,
        PIN_only_is_required = 4,
    }

    /// <summary>
    /// Controller to Group take the implicit values 1 to 7, and Region is then set to 9, so 8 is
    /// unnamed. Inserting a member among the implicit ones would renumber every later implicit
    /// member; a new entry after Door would move Reader from 3 to 4.
    /// </summary>
    public enum MercuryDeviceType : int
    {
        Undefined = 0,
        Controller,
        Door,
        Reader,
        Input,
        Output,
        Elevator,
        Group,
        Region = 9,
        Cardholder = 10,
        GenericObject = 11,
        Floor = 12,
        /// <summary>
        /// From here the values are explicit and leave gaps; for example 257, 265, 268 and 269 are
        /// unnamed.
        /// </summary>
        AccessLevel = 140,
        Holiday = 150,
        CardFormat = 160,
        TimePeriod = 170,
        MonitorPoint = 230,
        ControlPoint = 240,
        Sio = 250,
        AREA = 251,
        AUXILIARYCONTROLLER = 252,
        AUXILIARYCONTROLLERINPUT = 253,
        AUXILIARYCONTROLLEROUTPUT = 254,
        AccessLevelTimezone = 255,
        DoorStructure = 256,
        EACT = 258,
        ElevatorAccessLevel = 259,
        FACE_TERMINAL = 260,
        FINGERPRINT_TERMINAL = 261,
        IDENTITY_TERMINAL = 262,
        IGNORERESTRICTIONREADER = 263,
        INTERFACE = 264,
        LOCK_RELAY = 266,
        MULTITISKREADER = 267,
        OPTM = 270,
        Omnicard = 271,
        Organization = 272,
        PCBIOMETRREADER = 273,
        RADIOCHANNEL = 274,
        SENSOR_MONITOR = 275,
        SiteController = 276,
        TERMINAL = 277,
        TraceTimePeriod = 278,
    }

    /// <summary>
    /// Values run without gaps from 0 to 12.
    /// </summary>
    public enum MercuryOption : int
    {
        OemCode = 0,
        CheckOemCode = 1,
        PrivilegeLevelsQuantity = 2,
        DuressPINEnabled = 3,
        DuressPINAddConstantEnabled = 4,
        DuressPINAddConstant = 5,
        DuressPINAppendConstant = 6,
        DurAlarmStatus = 7,
        DurPin1 = 8,
        DurPin2 = 9,
        DurStatus = 10,
        MaxAccessLevelsBeingUsed = 11,
        QuantumEnable = 12,
    }

    /// <summary>
    /// Int16-backed; None is 0, and the named models sit in 80 to 94 with 86 and 92 unnamed.
    /// </summary>
    public enum MRModel : Int16
    {
        None = 0,
        [Description("MR-50")]
        MR50 = 80,
        [Description("MR-16 IN")]
        MR16IN = 81,
        [Description("MR-16 OUT")]
        MR16OUT = 82,
        [Description("MR DT")]
        MR_DT = 83,
        [Description("MR-52")]
        MR52 = 84,
        [Description("EP-1502 SIO")]
        EP1502_SIO = 85,
        [Description("MR-51e")]
        MR51e = 87,
        [Description("EP-1501 SIO")]
        EP1501_SIO = 88,
        [Description("EP-1501 as MR-51e")]
        EP1501asMR51e = 89,
        MR1600 = 90,
        MR80 = 91,
        MercuryOutputs = 93,
        ioNET = 94,
    }

    /// <summary>
    /// None is 0, and Descriptions cover 1 to 4 only.
    /// </summary>
    public enum OfflineReaderMode : Int16
    {
        None = 0,
        [Description("Reader Disabled")]
        ReaderDisabled = 1,
        [Description("Door Unlocked")]
        Unlocked = 2,
        [Description("Door Locked")]
        DoorLocked = 3,
        [Description("Facility Code Only")]
        FacilityCodeOnly = 4,
        NotDefine = 5,
        WholeFacility = 6,
    }

    /// <summary>
    /// Activate is 0, so an unset OutputAction reads as Activate rather than None, which is 5.
    /// </summary>
    public enum OutputAction : Int32
    {
        Activate = 0,
        Dectivate = 1,
        Track = 2,
        Alarm = 3,
        AlarmSecure = 4,
        None = 5,
        Repair = 6,
    }

    /// <summary>
    /// Shares its simple name with GalleLin.Common.DCD.PublicConst, so it must be qualified when
    /// both namespaces are imported.
    /// </summary>
    public static class PublicConst
    {
        public const Int32 CardFormatsPerReader = 6;
    }

    /// <summary>
    /// Continuous is 0 and the default, and the values run to 5 without gaps.
    /// </summary>
    public enum PulseType : Int32
    {
        Continuous = 0,
        Pulse = 1,
        [Description("Repeating pulse")]
        RepeatingPulse = 2,
        OffOn = 3,
        OffOnRepeat = 4,
        OnOff = 5,
    }

    /// <summary>
    /// Every member carries a Description, and None at 0 is the default.
    /// </summary>
    public enum RegionAccessPolicy : Int32
    {
        [Description("Policy not assigned")]
        None = 0,
        [Description("Antipass Back")]
        AntipassBack = 1,
        [Description("Occupancy Restrictions")]
        OccupancyRestrictions = 2,
        [Description("Timed Antipass Back")]
        TimedAntipassBack = 3,
        [Description("Two Man Rule")]
        TwoManRule = 4
    }
}
