/*
 * Numbers the commands handed to hardware. Members up to 97 carry the main codes, most with a
 * Display name for shown text and some tagged AdvancedCommand. The members listed after them are
 * further codes numbered 100 to 323 without either, apart from aliases that reuse a lower number
 * and repeat that member's Display name and tag. Because of aliases several names map to one
 * value, and one Display text can also name commands with different numbers, so the number is what
 * identifies a command.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace GalleLin.Common
{
    /// <summary>
    /// Used by command handlers in order to submit request to appropriate hardware
    /// </summary>
    public enum HardwareCommands
    {
        /// <summary>
        /// Undefined is 0, the default of an unset field, so a command never assigned reads as
        /// Undefined and not as Added.
        /// </summary>
        [Display(Name = "Undefined")]
        Undefined = 0,

        [Display(Name = "Added")]
        Added = 1,
        /// <summary>
        /// AdvancedCommand tags commands that are set apart from basic ones; Added, Removed and
        /// Door_Momentary are untagged.
        /// </summary>
        [Display(Name = "Updated"), AdvancedCommand]
        Updated = 2,
        [Display(Name = "Removed")]
        Removed = 3,
        /// <summary>
        /// FullDownload 4 is not the same value as CMD_FULLDOWNLOAD 117, FULL_DOWNLOAD_DATA 202,
        /// Hw_Cmd_DeviceDownloadFull 218 or cmdFullDownload 315, so a check for one of these misses
        /// the others.
        /// </summary>
        [Display(Name = "Full Download"), AdvancedCommand]
        FullDownload = 4,
        [Display(Name = "Reset"), AdvancedCommand]
        Reset = 5,

        /// <summary>
        /// The door Display names from here to 15 carry no Door prefix, so Normal also names
        /// Output_Normal 19 and Lock also names Floor_Lock 21 and AtmaLock 86; the text alone does
        /// not identify the command.
        /// </summary>
        [Display(Name = "Normal"), AdvancedCommand]
        Door_Normal = 6,
        [Display(Name = "Lock"), AdvancedCommand]
        Door_Lock = 7,
        [Display(Name = "Unlock"), AdvancedCommand]
        Door_Unlock = 8,
        [Display(Name = "Momentary")]
        Door_Momentary = 9,
        /// <summary>
        /// The double backslash in source becomes one backslash in the displayed name.
        /// </summary>
        [Display(Name = "Forgive Antipassback\\Reset Last User Count"), AdvancedCommand]
        Door_Forgive_APB = 10,
        [Display(Name = "Lockdown"), AdvancedCommand]
        Door_Lockdown = 11,
        [Display(Name = "Conditional Lockdown"), AdvancedCommand]
        Door_ConditionalLockdown = 12,
        [Display(Name = "Unlockdown"), AdvancedCommand]
        Door_UnLockdown = 13,
        [Display(Name = "Toggle On"), AdvancedCommand]
        Door_ToggleOn = 14,
        [Display(Name = "Toggle Off"), AdvancedCommand]
        Door_ToggleOff = 15,


        /// <summary>
        /// None of the four output commands is tagged AdvancedCommand, so a list keeping only
        /// tagged commands drops them all.
        /// </summary>
        [Display(Name = "Activate")]
        Output_Activate = 16,
        [Display(Name = "Pulse")]
        Output_Pulse = 17,
        [Display(Name = "Deactivate")]
        Output_DeActivate = 18,
        [Display(Name = "Normal")]
        Output_Normal = 19,

        /// <summary>
        /// Floor_None, Floor_Lock and Floor_Unlock are tagged but Floor_RemoteUnlock 23 is not, the
        /// same split as Door_Momentary among the door commands.
        /// </summary>
        [Display(Name = "None"), AdvancedCommand]
        Floor_None = 20,
        [Display(Name = "Lock"), AdvancedCommand]
        Floor_Lock = 21,
        [Display(Name = "Unlock"), AdvancedCommand]
        Floor_Unlock = 22,
        [Display(Name = "Remote Unlock")]
        Floor_RemoteUnlock = 23,


        [Display(Name = "Shunt")]
        Input_Shunt = 24,
        [Display(Name = "Clear Shunt")]
        Input_Clear_Shunt = 25,

        [Display(Name = "Log Message")]
        Operator_LogMessage = 26,

        /// <summary>
        /// AcknowledgeAlarm further down also has the value 27; C# rejects two case labels with one
        /// constant, so a switch can name only one of the two.
        /// </summary>
        [Display(Name = "Alarm Acknowledge")]
        Alarm_AlarmAcknowledge = 27,
        [Display(Name = "Delete")]
        Alarm_Delete = 28,

        [Display(Name = "Threat Level Changed")]
        ThreatLevelChanged = 29,

        [Display(Name = "Routing Targets Download")]
        RoutingTarget_Download = 30,

        /// <summary>
        /// UPGRADE_HARDWARE below is another name for 31, while ControllerSioFirmwareDownload 142
        /// is a separate command.
        /// </summary>
        [Display(Name = "Firmware Download")]
        FirmwareDownload = 31,
        [Display(Name = "Communicators Restart")]
        CommunicatorsRestart = 32,
        [Display(Name = "Communicators Stop")]
        CommunicatorsStop = 33,
        [Display(Name = "Communicators Start")]
        CommunicatorsStart = 34,
        /// <summary>
        /// GetStatus 35 has three more names below: DoorStatus, GetDevicesStatus and GetLockState;
        /// parsing any of them yields 35, so a handler cannot tell which name the sender used.
        /// </summary>
        [Display(Name = "Get Status")]
        GetStatus = 35,

        /// <summary>
        /// The Display texts spell ExTasks while the member names spell ExtTasks, so a lookup by
        /// member name needs the latter spelling.
        /// </summary>
        [Display(Name = "ExTasks Restart")]
        ExtTasksRestart = 36,
        [Display(Name = "ExTasks Stop")]
        ExtTasksStop = 37,
        [Display(Name = "ExTasks Start")]
        ExtTasksStart = 38,
        [Display(Name = "DCD Device Search")]
        DcdDeviceSearch = 39,


        /// <summary>
        /// ControllerReaderImport and ConfirmReaders below reuse 40 and 41, with the same Display
        /// texts.
        /// </summary>
        [Display(Name = "Assa Abloy Import Readers")]
        AssaAbloyImportReaders=40,
        [Display(Name = "Confirm")]
        AssaAbloyConfirmReader=41,
        /// <summary>
        /// These reader Display texts are short; Clear also names AtmaClear 88, so the text alone
        /// does not tell 44 from 88.
        /// </summary>
        [Display(Name = "Enable")]
        AssaAbloyReader_Enable = 42,
        [Display(Name = "Disable")]
        AssaAbloyReader_Disable = 43,
        [Display(Name = "Clear")]
        AssaAbloyReader_Clear = 44,
        [Display(Name = "Set DateTime")]
        AssaAbloyReader_SetDateTime = 45,

        [Display(Name = "Reload"), AdvancedCommand]
        AssaAbloyAccessPoint_Reload = 46,
        /// <summary>
        /// These auto-configuration and enrolment commands have no Display attribute, so any UI
        /// reading names has none for them.
        /// </summary>
        AutoConfigSearch = 47,
        AutoConfigRefresh = 48,
        AutoConfigSave = 49,
        AutoConfigSearchBoards = 50,
        /// <summary>
        /// Door commands are not one contiguous range: the secondary ones sit at 51 to 53 after the
        /// auto-configuration numbers, so a test over 6 to 15 misses them.
        /// </summary>
        [Display(Name = "Secondary Normal"), AdvancedCommand]
        Door_SecondaryNormal = 51,
        [Display(Name = "Secondary Unlock"), AdvancedCommand]
        Door_SecondaryUnlock = 52,
        [Display(Name = "Secondary Lock"), AdvancedCommand]
        Door_SecondaryLock = 53,
        RoutingManagerClearCache = 54,
        EnrollCard=55,
        AssignKey=56,

        /// <summary>
        /// Cardholder_AssignKey 57 is a value of its own, not an alias of AssignKey 56, so code
        /// handling one does not see the other.
        /// </summary>
        Cardholder_AssignKey = 57,
        /// <summary>
        /// Floor_Lockdown and Floor_UnLockdown reuse the Display texts of Door_Lockdown 11 and
        /// Door_UnLockdown 13, and LockDownFloor and UnlockDownFloor below are aliases of 58 and
        /// 59.
        /// </summary>
        [Display(Name = "Lockdown"), AdvancedCommand]
        Floor_Lockdown = 58,
        [Display(Name = "Unlockdown"), AdvancedCommand]
        Floor_UnLockdown = 59,

        /// <summary>
        /// These numbers differ from the DMP entries in ExTaskCommandType, e.g. DMPPanel_Download
        /// is 60 here and 4 there, so convert by name, not by cast.
        /// </summary>
        [Display(Name = "DMP Panel Download")]
        DMPPanel_Download = 60,
        [Display(Name = "DMP Area Download")]
        DMPArea_Download = 61,
        [Display(Name = "DMP Area Synhcronize")]
        DMPArea_Syncronize = 62,
        [Display(Name = "DMP Area Arm")]
        DMPArea_Arm = 63,
        [Display(Name = "DMP Area Disarm")]
        DMPArea_Disarm = 64,
        [Display(Name = "DMP Zone Download")]
        DMPZone_Download = 65,
        [Display(Name = "DMP Zone ByPass")]
        DMPZone_ByPass = 66,
        [Display(Name = "DMP Zone Reset")]
        DMPZone_Reset = 67,

        [Display(Name = "Alarm Event Definition Hot Commands Changed")]
        AlarmEventDefinitionHotCommands_Changed = 68,

        [Display(Name = "Set Door Emergency Mode"), AdvancedCommand]
        Enable_Emergency_Mode = 69,
        [Display(Name = "Turn Off Door Emergency Mode"), AdvancedCommand]
        Disable_Emergency_Mode = 70,
        /// <summary>
        /// Online 71 and Offline 72 are distinct from Input_Online 234 and Input_Offline 233.
        /// </summary>
        [Display(Name = "Set Online")]
        Online = 71,
        [Display(Name = "Set Offline")]
        Offline = 72,
        [Display(Name = "Region Reset Count")]
        Region_Reset_Count = 73,
        [Display(Name = "Region Set to Maximum Count")]
        Region_Set_to_Maximum_Count = 74,
        [Display(Name = "Cardholder Active")]
        Cardholder_Active = 75,
        [Display(Name = "Cardholder Inactive")]
        Cardholder_Inactive = 76,
        [Display(Name = "Cardholder In/Out")]
        Cardholder_Cardholder_InOut = 77,

        /// <summary>
        /// The elevator commands 78 to 82 are untagged and numbered apart from the door ones, so
        /// Elevator_Momentary 82 is not Door_Momentary 9.
        /// </summary>
        [Display(Name = "Elevator Lock")]
        Elevator_Lock = 78,

        [Display(Name = "Elevator Normal")]
        Elevator_Normal = 79,

        [Display(Name = "Elevator LockOut")]
        Elevator_LockOut = 80,

        [Display(Name = "Elevator Unlock")]
        Elevator_Unlock = 81,

        [Display(Name = "Elevator Momentary")]
        Elevator_Momentary = 82,

        /// <summary>
        /// OpenDoorFENRIVEX below is another name for 83; FENRIVEXDoorMomentialApprove 196 and
        /// FenrivexFloorMomentaryUnlock 203 are separate values.
        /// </summary>
        [Display(Name = "FENRIVEX Momentary")]
        FENRIVEX_Momentary = 83,

        /// <summary>
        /// The Atma commands 84 to 86 and 88 are split by Synchronize 87, so they do not form one
        /// range, and their Display texts Lock and Clear repeat those of other commands.
        /// </summary>
        [Display(Name = "Access")]
        AtmaAccess = 84,

        [Display(Name = "Open")]
        AtmaOpen = 85,

        [Display(Name = "Lock")]
        AtmaLock = 86,

        [Display(Name = "Synchronize"), AdvancedCommand]
        Synchronize = 87,

        [Display(Name = "Clear")]
        AtmaClear = 88,

        [Display(Name = "LPR Momentary")]
        LPR_Momentary = 89,

        [Display(Name = "Activate Trigger")]
        ActivateTrigger = 90,

        [Display(Name = "FENRIVEX Card Registration")]
        FENRIVEX_CardRegistration = 91,

        [Display(Name = "Face Recognition Momentary")]
        FaceRecognition_Momentary = 92,

        /// <summary>
        /// Values run without gaps from 0 to 93; a new command takes 94.
        /// </summary>
        [Display(Name ="Create Clip")]
        MELLATOR_CreateClip = 93,
        /// <summary>
        /// 94 and 95 are unused; these two codes carry no Display name, like every non-alias member
        /// numbered above 93.
        /// </summary>
        ALARM_CARD_OR_PIN_ACCESS_DENIED_EVENT = 96,
        AUTHENTICATION_CHECK_READER = 97,
        /// <summary>
        /// An alias carries its member's attributes: ToString() may give either name.
        /// </summary>
        [Display(Name = "Alarm Acknowledge")]
        AcknowledgeAlarm = Alarm_AlarmAcknowledge,
        /// <summary>
        /// Members from here on are listed by name, not by number, and take values from 100 to 323
        /// with gaps, so a new code needs a number checked against all of them.
        /// </summary>
        ActivateAccessGroup = 100,
        ActivateTPTable = 101,
        AlarmClipCreate = 103,
        AllowAccess = 104,
        AutoConfigReadConfig = 105,
        AutoConfigSaveConfig = 106,
        BeginPeerFileUpdate = 107,
        BlockSelected = 108,
        BridgeChange = 109,
        CARDHOLDER_FENRIVEX_ACCESS_VERIFIED = 110,
        CARDHOLDER_FENRIVEX_CARD_LOGG_EVENT = 111,
        CMD_ACCESSLEVELDOWNLOAD = 115,
        CMD_EXPIRATIONDOWNLOAD = 116,
        CMD_FULLDOWNLOAD = 117,
        CMD_INCREMENTALDOWNLOAD = 118,
        CONTROLLER_ONLINE_RESTORED = 119,
        CardDownload = 120,
        CardholderImport = 122,
        ClearAlarm = 124,
        ClearAlarms = 125,
        ClearAll = 126,
        ClearCardData = 127,
        ClearDownload = 128,
        /// <summary>
        /// ClearLock, RemoteUnlock and Unlock all equal Door_Unlock 8, not Floor_Unlock 22, so a
        /// handler testing for Unlock also receives door unlock commands sent under any of the four
        /// names.
        /// </summary>
        [Display(Name = "Unlock"), AdvancedCommand]
        ClearLock = Door_Unlock,
        ClearWarnings = 132,
        Configure = 137,
        [Display(Name = "Confirm")]
        ConfirmReaders = AssaAbloyConfirmReader,
        ConnectEventBuffToControlCommands = 140,
        [Display(Name = "Assa Abloy Import Readers")]
        ControllerReaderImport = AssaAbloyImportReaders,
        ControllerSioFirmwareDownload = 142,
        DeleteAndDownload = 150,
        DeleteAndDownloadCHoldersDB = 151,
        DeleteCard = 152,
        DeleteCardholders = 153,
        DeleteController = 154,
        DeviceDownload = 155,
        DisplayMessage = 157,
        DoorLockOut = 161,
        [Display(Name = "Get Status")]
        DoorStatus = GetStatus,
        /// <summary>
        /// Download 164 and the Download members after it are separate values from FullDownload 4
        /// and from each other.
        /// </summary>
        Download = 164,
        DownloadAlarms = 165,
        DownloadCard = 166,
        DownloadCardholders = 167,
        DownloadCardholdersWithAccessLevels = 168,
        DownloadConfig = 169,
        DownloadConfiguration = 170,
        DownloadDb = 171,
        DownloadDbOnly = 172,
        DownloadDoor = 173,
        DownloadHolLev = 175,
        DownloadRequirement = 176,
        DownloadReset = 177,
        DownloadSelected = 178,
        DownloadTables = 179,
        Download_All = 180,
        Download_Configuration = 181,
        Download_Time_Schedule = 182,
        EditCardholders = 184,
        EmergencyDownload = 186,
        EmergencyStatus = 189,
        EnrollDeviceCardsReload = 192,
        EnrollDeviceRegistry = 193,
        EraseAndDownload = 194,
        FENRIVEXDoorMomentialApprove = 196,
        FENRIVEXDoorMomentialRequestToExit = 197,
        FULL_DOWNLOAD_DATA = 202,
        FenrivexFloorMomentaryUnlock = 203,
        FloorMomentaryUnlock = 204,
        ForgiveAPB = 205,
        [Display(Name = "Forgive Antipassback\\Reset Last User Count"), AdvancedCommand]
        ForgiveAntipassback = Door_Forgive_APB,
        GetAllCards = 207,
        GetCardsReceived = 208,
        [Display(Name = "Get Status")]
        GetDevicesStatus = GetStatus,
        GetFullStatus = 210,
        GetIncrementalCards = 211,
        [Display(Name = "Get Status")]
        GetLockState = GetStatus,
        GetRecentCards = 213,
        HardwareResolve = 214,
        HolidayFullDownload = 215,
        HolidaysIncDownload = 216,
        Hw_Cmd_DeviceDownloadCardholders = 217,
        Hw_Cmd_DeviceDownloadFull = 218,
        Hw_Cmd_DownloadCredential = 222,
        Hw_Cmd_SiteDownloadFull = 224,
        Hw_Cmd_SiteDownloadIncremental = 225,
        INCREMENTAL_DOWNLOAD_DATA = 226,
        IncrementaAddToDB = 227,
        IncrementalCardholderDownload = 228,
        IncrementalDeleteFromDB = 229,
        IncrementalDownload = 230,
        Initialization = 231,
        Initialize = 232,
        Input_Offline = 233,
        Input_Online = 234,
        /// <summary>
        /// Insert is Added 1 and Update below is Updated 2; code matching on Added also catches
        /// commands sent as Insert.
        /// </summary>
        [Display(Name = "Added")]
        Insert = Added,
        [Display(Name = "Lockdown"), AdvancedCommand]
        LockDownFloor = Floor_Lockdown,
        LockForTime = 241,
        LockScheduleClear = 242,
        LockdownClear = 244,
        LprFloorMomentaryUnlock = 245,
        ManualSetDefend = 246,
        MobileLockOne_FullDownload = 247,
        /// <summary>
        /// Momentary is Door_Momentary 9, not Elevator_Momentary 82, LPR_Momentary 89 or
        /// FaceRecognition_Momentary 92.
        /// </summary>
        [Display(Name = "Momentary")]
        Momentary = Door_Momentary,
        /// <summary>
        /// MomentaryUnlockFloor is Floor_RemoteUnlock 23, while FloorMomentaryUnlock 204, despite
        /// the similar name, is a separate value.
        /// </summary>
        [Display(Name = "Remote Unlock")]
        MomentaryUnlockFloor = Floor_RemoteUnlock,
        /// <summary>
        /// None is 251, not 0, so an unset command reads as Undefined rather than None.
        /// </summary>
        None = 251,
        NormalForTime = 253,
        OSPageAccepted = 254,
        ObjectDeleted = 255,
        [Display(Name = "FENRIVEX Momentary")]
        OpenDoorFENRIVEX = FENRIVEX_Momentary,
        OpenTimedAccessEx = 257,
        OverrideFloorRelayCommand = 259,
        OverrideLockFloor = 260,
        OverrideLockTimedFloor = 261,
        PopMultiCam = 262,
        PulseOutput = 264,
        ReaderMomentaryOffline = 265,
        ReaderMomentaryOnline = 266,
        RefreshCards = 267,
        [Display(Name = "Unlock"), AdvancedCommand]
        RemoteUnlock = Door_Unlock,
        Reset_Configuration = 275,
        RoutingManagerToDbDisconnected = 276,
        SERIAL_CONTROLLER_ONLINE_DOWNLOAD = 277,
        SERIAL_SET_RELAY_NORMAL = 278,
        SERIAL_SET_RELAY_UNLOCK = 279,
        SecureGroupDown = 280,
        SecureGroupUp = 281,
        SetCardData = 282,
        SetObject = 284,
        SetObjectDescription = 285,
        SetObjectName = 286,
        SetThreatLevel = 287,
        SilenceAlarm = 288,
        SyncTime = 292,
        SynhronizeCardholders = 294,
        Timedrew = 295,
        UPDATE_DATABASE = 298,
        [Display(Name = "Firmware Download")]
        UPGRADE_HARDWARE = FirmwareDownload,
        UnknownControllerSelected = 302,
        [Display(Name = "Unlock"), AdvancedCommand]
        Unlock = Door_Unlock,
        [Display(Name = "Unlockdown"), AdvancedCommand]
        UnlockDownFloor = Floor_UnLockdown,
        UnlockForTime = 307,
        UnlockTimedFloor = 308,
        [Display(Name = "Updated"), AdvancedCommand]
        Update = Updated,
        UpdateCard = 310,
        UpdateRelease = 311,
        UpdateUser = 312,
        VacationsFullDownload = 313,
        VacationsIncDownload = 314,
        cmdFullDownload = 315,
        cmdIncerementalDownload = 316,
        cmdSmartDownload = 317,
        cmdSmartFullDownload = 318,
        doorAction = 319,
        doorOverride = 320,
        secondaryDoorAction = 321,
        secondaryDoorOverride = 322,
        /// <summary>
        /// secondaryDoorAction, secondaryDoorOverride and secondaryDoorRelease at 321 to 323 are
        /// separate from Door_SecondaryNormal, Door_SecondaryUnlock and Door_SecondaryLock at 51 to
        /// 53; 323 is the highest value.
        /// </summary>
        secondaryDoorRelease = 323,
    }
}
