namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    #region [Enums]
    /// <summary>
    /// Control chars used in the packet format. The remaining 224 values are available in the Callout configuration format of the .?CD where they can be used as ?OM group indexes.
    /// </summary>
    public enum ProtocolChar : byte
    {
        NUL = 0x00,//!< Null, not used
        SOH = 0x01,//!< Not used
        STX = 0x02,//!< Start of a request packet
        ETX = 0x03,//!< End of any request packet
        EOT = 0x04,//!< Delimiter in a string
        ENQ = 0x05,//!< Not used
        ACK = 0x06,//!< Positive answer
        BEL = 0x07,//!< Beep or buzzer
        NAK = 0x15,//!< Negative answer
        CAN = 0x18,//!< Command to be executed
        WAIT = 0x19,//!< Wait message
        FS = 0x1C,//!< Field Separator to separate binary data
        GS = 0x1D,//!< Group Separator between packets
        ES = 0x1E,//!< Element Separator to separate ASCII data
        US = 0x1F,//!< Custom text start mark
        ALT = 0xFE,//!< Not to be used, All Devices broadcast address, use 3031 Instead
        /// <summary>
        /// SOM1 through SOM46 take consecutive values starting at 0x50, so SOM46 is 0x7D.
        /// </summary>
        SOM1 = 0x50,//!< Start Of Message 1
        SOM2,
        SOM3,
        SOM4,
        SOM5,
        SOM6,
        SOM7,
        SOM8,
        SOM9,
        SOM10,
        SOM11,
        SOM12,
        SOM13,
        SOM14,
        SOM15,
        SOM16,
        SOM17,
        SOM18,
        SOM19,
        SOM20,
        SOM21,
        SOM22,
        SOM23,
        SOM24,
        SOM25,
        SOM26,
        SOM27,
        SOM28,
        SOM29,
        SOM30,
        SOM31,
        SOM32,
        SOM33,
        SOM34,
        SOM35,
        SOM36,
        SOM37,
        SOM38,
        SOM39,
        SOM40,
        SOM41,
        SOM42,
        SOM43,
        SOM44,
        SOM45,
        SOM46,
        /// <summary>
        /// MSOM1 through MSOM36 take consecutive values starting at 0xD0, so MSOM36 is 0xF3. This
        /// stays below ALT at 0xFE.
        /// </summary>
        MSOM1 = 0xd0,//!< Multi Start Of Message 1
        MSOM2,
        MSOM3,
        MSOM4,
        MSOM5,
        MSOM6,
        MSOM7,
        MSOM8,
        MSOM9,
        MSOM10,
        MSOM11,
        MSOM12,
        MSOM13,
        MSOM14,
        MSOM15,
        MSOM16,
        MSOM17,
        MSOM18,
        MSOM19,
        MSOM20,
        MSOM21,
        MSOM22,
        MSOM23,
        MSOM24,
        MSOM25,
        MSOM26,
        MSOM27,
        MSOM28,
        MSOM29,
        MSOM30,
        MSOM31,
        MSOM32,
        MSOM33,
        MSOM34,
        MSOM35,
        MSOM36,
    }

    /// <summary>
    /// Site and MSSite packet format.
    /// </summary>
    public enum SiteHistoryPacket4
    {
        /// <summary>
        /// Each enum value is a byte offset into the packet, with two characters per numeric field.
        /// SIZE gives the packet length, here 26.
        /// </summary>
        ACTION,
        ACTION2,
        YEAR,
        YEAR2,
        MONTH,
        MONTH2,
        DAY,
        DAY2,
        HOUR,
        HOUR2,
        MINUTE,
        MINUTE2,
        SECOND,
        SECOND2,
        SIGNIFIER,
        USER,
        USER2,
        USER3,
        USER4,
        USER5,
        USER6,
        USER7,
        USER8,
        BOARD,
        BOARD2,
        BOARD3,
        SIZE
    }

    /// <summary>
    /// This layout is 30 bytes. Its DEVICE offsets 24 to 26 overlap USER10 through USER12, so the
    /// same bytes read as either field.
    /// </summary>
    public enum SiteHistoryPacket6
    {
        ACTION,
        ACTION2,
        YEAR,
        YEAR2,
        MONTH,
        MONTH2,
        DAY,
        DAY2,
        HOUR,
        HOUR2,
        MINUTE,
        MINUTE2,
        SECOND,
        SECOND2,
        SIGNIFIER,
        USER,
        USER2,
        USER3,
        USER4,
        USER5,
        USER6,
        USER7,
        USER8,
        USER9,
        USER10,
        USER11,
        USER12,
        BOARD,
        BOARD2,
        BOARD3,
        SIZE,

        DEVICE = 24,
        DEVICE1,
        DEVICE2
    }

    /// <summary>
    /// Site local history packet
    /// </summary>
    public enum SiteHistoryPacket7
    {
        /// <summary>
        /// This layout puts the board address first, ahead of the action code.
        /// </summary>
        BOARD = 0,
        BOARD2,
        BOARD3,

        ACTION,
        ACTION2,
        YEAR,
        YEAR2,
        MONTH,
        MONTH2,
        DAY,
        DAY2,
        HOUR,
        HOUR2,
        MINUTE,
        MINUTE2,
        SECOND,
        SECOND2,
        SIGNIFIER,
        USER,
        USER2,
        USER3,
        USER4,
        USER5,
        USER6,
        USER7,
        USER8,
        USER9,
        USER10,
        USER11,
        USER12,
        USER13,
        USERN,
        SEPARATOR,
        SIZE
    }

    /// <summary>
    /// Byte offsets in the framed message. Its 30 bytes of history packet at offset 5 end at 34,
    /// just before the checksum. The frame header takes 5 bytes, and the checksum plus ETX give the
    /// 3-byte tail, for 38 in total.
    /// </summary>
    public enum SiteHistoryMessage
    {
        STX = 0,
        MSOM = 1,
        SITE = 2,
        SITE2 = 3,
        SITE3 = 4,
        HISTORYPACKET = 5,
        SUM = 35,
        SUM2 = 36,
        ETX = 37,
        SIZE = 38,
        TAILSIZE = 3
    }
    #endregion
    
    #region [Event Enums]
    /// <summary>
    /// Combined Field0 and Field1 of any DCD Event
    /// </summary>
    public enum EventType : byte 
    { 
        /// <summary>
        /// Several values are listed out of order: Alarm5 to Alarm7 use 0x19 to 0x1B with 5 last.
        /// Aliases share the value of the name they point to, so converting a byte to text gives
        /// only one of those names.
        /// </summary>
        TamperAlarm     = 0x0, //!< everything below are ok and bit DCD_EVENTFIELD1_BIT6 of DCD_EVENTFIELD1 is set

        Alarm1          = 0x1, //!< 0x01 + AL DCD_EVENTFIELD1_BIT0 = Field0
        Alarm2          = 0x2,
        Alarm3          = 0x3,
        Alarm4          = 0x4,
        Alarm6          = 0x19,
        Alarm7          = 0x1a,
        Alarm5          = 0x1b,

        Active1         = Alarm1, 
        Active2         = Alarm2, 
        Active3         = Alarm3, 
        Active4         = Alarm4, 
        Active6         = Alarm6, 
        Active7         = Alarm7, 
        Active5         = Alarm5, 

        TamperAlarmReset= 0x5, //!< everything below are ok and bit DCD_EVENTFIELD1_BIT6 is not set

        Alarm1Reset     = 0x6, //!< 0x01 + DCD_EVENTFIELD1_BIT0 + DCD_EVENTFIELD1_BIT6 = FIELD0
        Alarm2Reset     = 0x7,
        Alarm3Reset     = 0x8,
        Alarm4Reset     = 0x9,
        Alarm6Reset     = 0x1C,
        Alarm7Reset     = 0x1D,
        Alarm5Reset     = 0x1E,

        Reset1          = Alarm1Reset,
        Reset2          = Alarm2Reset,
        Reset3          = Alarm3Reset,
        Reset4          = Alarm4Reset,
        Reset6          = Alarm6Reset,
        Reset7          = Alarm7Reset,
        Reset5          = Alarm5Reset,

        Unlock          = 0xA, //!< 0x02
        InvalidUser     = 0xB, //!< 0x02 + DCD_EVENTFIELD1_BIT0 = Field0
        InvalidTime     = 0xC, //!< 0x02 + DCD_EVENTFIELD1_BIT2 = Field0
        PassbackReject  = 0xD, //!< 0x02 + DCD_EVENTFIELD1_BIT3 = Field0
        /// <summary>
        /// Shares the value 0xD with PassbackReject, so the two cannot be told apart from the code
        /// alone.
        /// </summary>
        ValidUserOut    = PassbackReject,
        RequestToExit   = 0xE, //!< 0x02 + DCD_EVENTFIELD1_BIT4 = Field0

        RemoteUnlock    = 0xF,  //!< 0x01  DCD_EVENTFIELD1_BIT7 = Field0

        PollingFailed   = 0x10, //!< 0x00  DCD_EVENTFIELD1_BIT3 = Field0
        LostAC          = 0x11, //!< 0x00  DCD_EVENTFIELD1_BIT4 = Field0
        PollingRestored = 0x12, //!< 0x00  DCD_EVENTFIELD1_BIT3 + DCD_EVENTFIELD1_BIT6 = Field0
        ACRestored      = 0x13, //!< 0x00  DCD_EVENTFIELD1_BIT4 + DCD_EVENTFIELD1_BIT6 = Field0
        SiteClockFailed = 0x14, //!< 0x00  DCD_EVENTFIELD1_BIT5 = Field0

        Bypass          = 0x15, //!< 0x00  DCD_EVENTFIELD1_BIT0 = Field0
        BypassReset     = 0x16, //!< 0x00  DCD_EVENTFIELD1_BIT0 + DCD_EVENTFIELD1_BIT6 = Field0

        GlobalEntrance  = 0x17, //!< 0x02  Valid entrance by a global user
        GlobalExit      = 0x18, //!< 0x02  Valid Exit for a global user

        DoorAjar7       = 0x1f, //!< 0x00  DCD_EVENTFIELD1_BIT7 = Field0
        DoorAjar        = DoorAjar7,

        BufferAt80PrcFull = 0x20, //!< 0x00  
        
        Open1            = 0x23,
        Open2            = 0x24,
        Open3            = 0x25,
        Open4            = 0x26,
        Open5            = 0x27,
        Open6            = 0x28,
        Open7            = 0x29,

        Alarm1Opened     = Open1,
        Alarm2Opened     = Open2,
        Alarm3Opened     = Open3,
        Alarm4Opened     = Open4,
        Alarm5Opened     = Open5,
        Alarm6Opened     = Open6,
        Alarm7Opened     = Open7,

        ShortedGround1   = 0x2A,
        ShortedGround2   = 0x2B,
        ShortedGround3   = 0x2C,
        ShortedGround4   = 0x2D,
        ShortedGround5   = 0x2E,
        ShortedGround6   = 0x2F,
        ShortedGround7   = 0x30,

        Alarm1Shorted    = ShortedGround1,
        Alarm2Shorted    = ShortedGround2,
        Alarm3Shorted    = ShortedGround3,
        Alarm4Shorted    = ShortedGround4,
        Alarm5Shorted    = ShortedGround5,
        Alarm6Shorted    = ShortedGround6,
        Alarm7Shorted    = ShortedGround7,
    }

    /// <summary>
    /// These values run one step at a time from 0, so reordering or inserting a name shifts every
    /// later code. Relay codes restart at 0x40, alternating ON and OFF for each relay.
    /// </summary>
    public enum HistoryActionType : byte
    {
        H_TAMPER= 0,
        H_ALARM1,
        H_ALARM2,
        H_ALARM3,
        H_ALARM4,
        H_TAMPER_RESET,
        H_ALARM1_RESET,
        H_ALARM2_RESET,
        H_ALARM3_RESET,
        H_ALARM4_RESET,
        H_UNLOCK,
        H_INVALID_USER,
        H_INVALID_TIME,
        H_PASSBACK_FAIL,
        H_REQUESTTOEXIT,
        H_REMOTE_UNLOCK,
        H_POLLING_FAIL,
        H_LOST_AC,
        H_POLLING_RESTORED,
        H_AC_RESTORED,
        H_SITE_CLOCK_FAIL,
        H_BYPASS_TRIGGER,
        H_BYPASS_RESET,
        H_GLOBAL_ENTRANCE,
        H_GLOBAL_EXIT,
        H_ALARM6,
        H_ALARM7,
        H_ALARM5,
        H_ALARM6_RESET,
        H_ALARM7_RESET,
        H_ALARM5_RESET,
        H_DOOR_AJAR,
        H_BUFFER_NEAR_FULL,
        H_INVALID_USER_PIN,
        H_INVALID_DOOR_PIN,
        H_ALARM1_OPEN,
        H_ALARM2_OPEN,
        H_ALARM3_OPEN,
        H_ALARM4_OPEN,
        H_ALARM5_OPEN,
        H_ALARM6_OPEN,
        H_ALARM7_OPEN,
        H_ALARM1_SHORTED,
        H_ALARM2_SHORTED,
        H_ALARM3_SHORTED,
        H_ALARM4_SHORTED,
        H_ALARM5_SHORTED,
        H_ALARM6_SHORTED,
        H_ALARM7_SHORTED,
        H_DUAL_USER_TIMEOUT,
        H_RELAY_INVALID_FOR_USER,
        H_RELAY0_ON = 0x40,
        H_RELAY0_OFF,
        H_RELAY1_ON,
        H_RELAY1_OFF,
        H_RELAY2_ON,
        H_RELAY2_OFF,
        H_RELAY3_ON,
        H_RELAY3_OFF,
        H_RELAY4_ON,
        H_RELAY4_OFF,
        H_RELAY5_ON,
        H_RELAY5_OFF,
        H_RELAY6_ON,
        H_RELAY6_OFF,
        H_RELAY7_ON,
        H_RELAY7_OFF,
        H_LOST_POWER,
        H_STARTDST,
        H_ENDDST,
        H_COLD_RESET,
        H_POWER_RESTORED,
        H_RECOVERED,
        H_NO_RESPONSE_RCD,
        H_AUTO_UNLOCK,
        H_1ST_KEY_UNLOCK,
        H_UNLOCK_END,
        H_CALLIN_FAIL,
        H_OVERRIDE_END,
        H_VALID_USER_AUTO_UNLOCK,
        H_FLASH_STATED,
        H_FLASH_ABORTED,
        H_TOGGLE_MODE_UNLOCK,
        H_TOGGLE_MODE_LOCK,
        H_VALID_USER_OUT,
        H_LAST,

        /// <summary>
        /// Names the event map (EventMap) uses, as aliases of the codes above, the way EventType
        /// names its aliases. The map's names that have no DCD history code share H_NONE, a
        /// value inside the unused gap before H_RELAY0_ON, so the controller never reports them.
        /// </summary>
        H_NONE = 0x3F,
        ActivatedTamper = H_TAMPER,
        DeactivatedTamper = H_TAMPER_RESET,
        Input1Alarm = H_ALARM1,
        Input1Fault = H_ALARM1_OPEN,
        Input1NoIdFault = H_ALARM1_SHORTED,
        Input1Violation = H_NONE,
        Input2Alarm = H_ALARM2,
        Input2Fault = H_ALARM2_OPEN,
        Input2NoIdFault = H_ALARM2_SHORTED,
        Input2Violation = H_NONE,
        Input3Alarm = H_ALARM3,
        Input3Fault = H_ALARM3_OPEN,
        Input3NoIdFault = H_ALARM3_SHORTED,
        Input3Violation = H_NONE,
        Input4Alarm = H_ALARM4,
        Input4Fault = H_ALARM4_OPEN,
        Input4NoIdFault = H_ALARM4_SHORTED,
        Input4Violation = H_NONE,
        Input5Alarm = H_ALARM5,
        Input5Fault = H_ALARM5_OPEN,
        Input5NoIdFault = H_ALARM5_SHORTED,
        Input5Violation = H_NONE,
        Input6Alarm = H_ALARM6,
        Input6Fault = H_ALARM6_OPEN,
        Input6NoIdFault = H_ALARM6_SHORTED,
        Input6Violation = H_NONE,
        Input7Alarm = H_ALARM7,
        Input7Fault = H_ALARM7_OPEN,
        Input7NoIdFault = H_ALARM7_SHORTED,
        Input7Violation = H_NONE,
        Input7StatusAlarm = H_NONE,
        ActivatedRelay1 = H_RELAY0_ON,
        DeactivatedRelay1 = H_RELAY0_OFF,
        ActivatedRelay2 = H_RELAY1_ON,
        DeactivatedRelay2 = H_RELAY1_OFF,
        ActivatedRelay3 = H_RELAY2_ON,
        DeactivatedRelay3 = H_RELAY2_OFF,
        ActivatedRelay4 = H_RELAY3_ON,
        DeactivatedRelay4 = H_RELAY3_OFF,
        ActivatedRelay5 = H_RELAY4_ON,
        DeactivatedRelay5 = H_RELAY4_OFF,
        ActivatedRelay6 = H_RELAY5_ON,
        DeactivatedRelay6 = H_RELAY5_OFF,
        ActivatedRelay7 = H_RELAY6_ON,
        DeactivatedRelay7 = H_RELAY6_OFF,
        ActivatedRelay8 = H_RELAY7_ON,
        DeactivatedRelay8 = H_RELAY7_OFF,
        ValidAccess = H_UNLOCK,
        InvalidAccess = H_INVALID_USER,
        ValidAccessWrongTimezone = H_INVALID_TIME,
        ValidAccessNoFixationOff = H_PASSBACK_FAIL,
        AccessBlockedByIllegalCardCode = H_INVALID_USER_PIN,
        SiteCommunicationProblem = H_POLLING_FAIL,
        RestoreSiteCommunication = H_POLLING_RESTORED,
        DoorBypassStatus = H_BYPASS_TRIGGER,
        DoorAlarmStatus = H_BYPASS_RESET,
        AcceptedByCardReader = H_NONE,
        AccessDoorClose = H_NONE,
        AccessDoorLocked = H_NONE,
        AccessDoorOpen = H_NONE,
        AccessFloorOperated = H_NONE,
        AlarmStatusApi = H_NONE,
        CardReaderSecurityMode = H_NONE,
        CardUserPassword = H_NONE,
        ClearBypassCentralAlarmState = H_NONE,
        ClearCentralAlarmState = H_NONE,
        DeniedByCardReader = H_NONE,
        DoorArmed = H_NONE,
        DoorDisArmed = H_NONE,
        FloorInWork = H_NONE,
        FloorNotInWork = H_NONE,
        FloorOperated = H_NONE,
        ResetCentralAlarmState = H_NONE,
        SetBypassCentralAlarmState = H_NONE,
        SetCentralAlarmState = H_NONE,
        SiteArmed = H_NONE,
        SiteDisArmed = H_NONE,
        SiteDispatcherCalled = H_NONE,
        SiteDoorAlarmOff = H_NONE,
        SiteDoorAlarmOn = H_NONE,
        ValidAccessAlarmOn = H_NONE,
        ValidAccessButLocalReaderWasLocked = H_NONE,
        WaitingCardholderPresence = H_NONE
    }
    #endregion
}
