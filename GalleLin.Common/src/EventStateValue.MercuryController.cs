/*
 * Groups the event values a Mercury controller can report into nested types: download progress,
 * command results, communication state, tamper and monitor inputs, and site conditions. Each
 * nested type derives from BaseEventValue and declares its own ValueIDs enum. Its constructor
 * stores a fixed EventStateIDs category as StateID and the caller's member as ValueID, so the same
 * number means different things depending on StateID. Most enums rely on implicit numbering, so a
 * member's value is its position, and inserting or reordering members changes the number of every
 * member after it.
 */
using System;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        /// <summary>
        /// The container carries the HardwareType attribute for Mercury but is not marked
        /// Serializable; each nested value class is marked on its own, and that is what counts for
        /// serializing it, because a nested type does not take the attribute from its container.
        /// </summary>
        [HardwareType(HardwareType.Mercury)]
        public class MercuryController
        {
            [Serializable]
            public class DownloadStatus : BaseEventValue
            {
                /// <summary>
                /// The first four runs of ten share one category order, in phase blocks Completed
                /// (1 to 10), Starting (11 to 20), Failed (21 to 30) and Necessary (31 to 40). So
                /// Inputs is 4, 14, 24 and 34, and inside 1 to 40 the category position is (value −
                /// 1) mod 10.
                /// </summary>
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Undefined = 0,
                    Completed_Controller,
                    Completed_ReaderAndDoors,
                    Completed_Elevators,
                    Completed_Inputs,
                    Completed_Outputs,
                    Completed_Cardholder,
                    Completed_AccessLevelsAndPolicies,
                    Completed_TimePeriod,
                    Completed_DateTime,
                    Completed_Holiday,

                    Starting_Controller,
                    Starting_ReaderAndDoors,
                    Starting_Elevators,
                    Starting_Inputs,
                    Starting_Outputs,
                    Starting_Cardholders,
                    Starting_AccessLevelsAndPolicies,
                    Starting_TimePeriods,
                    Starting_DateTime,
                    Starting_Holidays,

                    Failed_Controller,
                    Failed_ReaderAndDoors,
                    Failed_Elevators,
                    Failed_Inputs,
                    Failed_Outputs,
                    Failed_Cardholders,
                    Failed_AccessLevelsAndPolicies,
                    Failed_TimePeriod,
                    Failed_DateTime,
                    Failed_Holiday,

                    Necessary_Controller,
                    Necessary_ReaderAndDoors,
                    Necessary_Elevators,
                    Necessary_Inputs,
                    Necessary_Outputs,
                    Necessary_Cardholders,
                    Necessary_AccessLevelsAndPolicies,
                    Necessary_TimePeriods,
                    Necessary_DateTime,
                    Necessary_Holidays,
                    
                    /// <summary>
                    /// From here the members no longer follow a fixed block pattern:
                    /// Starting_Readers is 41, Completed_Readers 42 and Failed_Readers 43, while
                    /// Necessary_Readers falls at 51.
                    /// </summary>
                    Starting_Readers,
                    Completed_Readers,
                    Failed_Readers,
                    Starting_ElevatorCars,
                    Completed_ElevatorCars,
                    Failed_ElevatorCars,
                    Starting_CardFormats,
                    Completed_CardFormats,
                    Failed_CardFormats,
                    Necessary_CardFormats,
                    Necessary_Readers,
                    Starting_Regions,
                    Completed_Regions,
                    Failed_Regions,
                    Necessary_Regions,
                    Starting_AccessLevels,
                    Completed_AccessLevels,
                    Failed_AccessLevels,
                    Necessary_AccessLevels,
                    Starting_Doors,
                    Completed_Doors,
                    Failed_Doors,
                    Necessary_Doors,
                    Starting_Sio,
                    Completed_Sio,
                    Failed_Sio,
                    Necessary_Sio,
                    Starting_IncrementalCardholders,
                    Completed_IncrementalCardholders,
                    Failed_IncrementalCardholders,
                    /// <summary>
                    /// These two failure members sit at 71 and 72, between the incremental
                    /// cardholder and single-door groups, and have no matching Starting or
                    /// Completed member.
                    /// </summary>
                    Failed_ScpSpecification,
                    Failed_DbSpecification,
                    Starting_SingleDoor,
                    Completed_SingleDoor,
                    Failed_SingleDoor,
                    /// <summary>
                    /// The implicit run ends with Failed_SingleDoor at 75, so the explicit 76
                    /// continues it. Inserting one unnumbered member anywhere above would push
                    /// Failed_SingleDoor to 76, giving it the same value as DownloadCmndReceived,
                    /// which C# allows without error.
                    /// </summary>
                    DownloadCmndReceived = 76,
                    DownloadFailed = 77,
                    InProgress = 78,
                    IncrementalDownloadCmndReceived = 79,
                    SioDownloadFailed = 80,
                    ZeroCardsToDownload = 81,
                    Completed = 82,
                    Deleting = 83,
                    DoorError = 84,
                    DownloadSuccess = 85,
                    Downloaded = 86,
                    Downloading = 87,
                    Fail = 88,
                    FailToDelete = 89,
                    Failed = 90,
                    IncrementalDownloadFailed = 91,
                    IncrementalDownloadSuccess = 92,
                    ProcessingDownload = 93,
                }

                /// <summary>
                /// Stores the MercuryControllerDownloadStatus category and assigns valueID to
                /// ValueID with no check of its own on the member.
                /// </summary>
                public DownloadStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryControllerDownloadStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class ControlStatus : BaseEventValue
            {
                /// <summary>
                /// Online, Offline and Reset each appear three times at a stride of three: Executed
                /// 1 to 3, Failed 4 to 6, Command 7 to 9, so Offline is 2, 5 and 8. Status and
                /// FirmwareDownload instead run Command, Executed, Failed at 11 to 13 and 14 to 16.
                /// </summary>
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Undefined = 0,
                    Executed_Online,
                    Executed_Offline,
                    Executed_Reset,
                    Failed_Online,
                    Failed_Offline,
                    Failed_Reset,
                    Command_Online,
                    Command_Offline,
                    Command_Reset,
                    UnknownCommand,
                    Command_Status,
                    Executed_Status,
                    Failed_Status,
                    Command_FirmwareDownload,
                    Executed_FirmwareDownload,
                    Failed_FirmwareDownload,
                    /// <summary>
                    /// Failed_FirmwareDownload ends the implicit run at 16, so the explicit values
                    /// from 17 onward follow without a gap.
                    /// </summary>
                    CmndUnknown = 17,
                    Command_Message_Error = 18,
                    Unknown = 19,
                    ControllerCommandError = 20,
                    Fail = 21,
                }

                public ControlStatus(ValueIDs valueID)
                {
                    // Uses the MercuryControllerControlStatus category, so the number 2 stands for
                    // Executed_Offline here but for Completed_ReaderAndDoors under the download
                    // status category.
                    StateID = EventStateIDs.MercuryControllerControlStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class CommunicationStatus : BaseEventValue
            {
                /// <summary>
                /// Online is 1, Offline 2, Reset 3 and Connecting 4; the Offline_ members, from
                /// Offline_Timeout at 5 to Offline_InvalidPassword at 15, each name a separate
                /// offline cause under the same category.
                /// </summary>
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Undefined = 0,
                    Online,
                    Offline,
                    Reset,
                    Connecting,
                    Offline_Timeout,
                    Offline_ReplyTooLong,
                    Offline_CmndTooLong,
                    Offline_CRCError,
                    Offline_SequenceNumber,
                    Offline_ChannelDetached,
                    Offline_Deleted,
                    Offline_Cipher,
                    Offline_InvalidPacket,
                    Offline_ContentError,
                    Offline_InvalidPassword,
                    /// <summary>
                    /// KnownState through NoAnswer continue at 16 to 19, so NotExist = 20 is the
                    /// next implicit value written out.
                    /// </summary>
                    KnownState,
                    InvalidIdentification,
                    SioInvalidIdentification,
                    NoAnswer,
                    NotExist = 20,
                    TransitionToOnlineStart = 21,
                    Unknown = 22,
                    BadOEM = 23,
                    Failed = 24,
                }

                public CommunicationStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryControllerCommunicationStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class TamperStatus : BaseEventValue
            {
                /// <summary>
                /// Only Alarm (1) and Reset (2) carry Description text; the members from
                /// Unconfigured at 3 to NonSettlingError at 10 have none.
                /// </summary>
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Undefined = 0,
                    [System.ComponentModel.Description("Tamper Alarm")]
                    Alarm,
                    [System.ComponentModel.Description("Tamper Alarm Reset")]
                    Reset,
                    Unconfigured,
                    Normal,
                    Active,
                    MonitorGroundFault,
                    MonitorShortedCircuit,
                    MonitorOpenCircuit,
                    Voltage,
                    NonSettlingError
                }
                
                public TamperStatus(ValueIDs valueID)
                {
                    // Uses MercuryControllerTamperStatus, a category separate from
                    // MercuryControllerCabinetTamper and MercuryControllerPowerTamper, which the
                    // similar lists below use.
                    StateID = EventStateIDs.MercuryControllerTamperStatus;
                    ValueID = valueID;
                }
            }

            /// <summary>
            /// Состояние датчика открывания корпуса
            /// </summary>
            [Serializable]
            public class CabinetTamper : BaseEventValue
            {
                /// <summary>
                /// Starts at Unknown = 0 rather than Undefined, so a default-initialized value of
                /// this enum reads as Unknown.
                /// </summary>
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Unknown = 0,
                    /// <summary>
                    /// Normal to NonSettlingError take 1 to 7 here, the same numbers as in
                    /// PowerTamper, but Latched is 8 here and 13 in PowerTamper, so casting by
                    /// number between the two changes the meaning from Latched onward.
                    /// </summary>
                    Normal,
                    Active,
                    GroundFault,
                    ShortedCircuit,
                    OpenCircuit,
                    Voltage,
                    NonSettlingError,
                    Latched,
                    Online,
                    OpenLatched,
                    OpenNow,
                    ShortLatched,
                    ShortNow,
                }

                public CabinetTamper(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryControllerCabinetTamper;
                    ValueID = valueID;
                }
            }

            /// <summary>
            /// Состояние датчика питания
            /// </summary>
            [Serializable]
            public class PowerTamper : BaseEventValue
            {
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Unknown = 0,
                    Normal,
                    Active,
                    GroundFault,
                    ShortedCircuit,
                    OpenCircuit,
                    Voltage,
                    NonSettlingError,
                    /// <summary>
                    /// The power entries LostAC (8) to ColdReset (12) come before Latched, which
                    /// pushes Latched, Online, OpenLatched, OpenNow, ShortLatched and ShortNow to
                    /// 13 through 18.
                    /// </summary>
                    LostAC,
                    ACRestored,
                    LostPower,
                    PowerRestored,
                    ColdReset,
                    Latched,
                    Online,
                    OpenLatched,
                    OpenNow,
                    ShortLatched,
                    ShortNow,
                }

                public PowerTamper(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryControllerPowerTamper;
                    ValueID = valueID;
                }
            }

            /// <summary>
            /// Состояние внутреннего монитора
            /// </summary>
            [Serializable]
            public class LocalMonitor : BaseEventValue
            {
                /// <summary>
                /// This list has no ShortedCircuit, so OpenCircuit is 4 rather than the 5 it holds
                /// in CabinetTamper and PowerTamper, and every later member is one lower as well;
                /// Latched, for example, is 7 here and 8 in CabinetTamper.
                /// </summary>
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Unknown = 0,
                    Normal,
                    Active,
                    GroundFault,
                    OpenCircuit,
                    Voltage,
                    NonSettlingError,
                    Latched,
                    Online,
                    ShortLatched,
                    ShortNow,
                }

                public LocalMonitor(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryControllerLocalMonitor;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class SiteStatus : BaseEventValue
            {
                /// <summary>
                /// Members run from LostAC at 1 to FlashAborted at 12, each with Description text;
                /// LostAC here is 1 while PowerTamper.LostAC is 8.
                /// </summary>
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Undefined = 0,
                    [System.ComponentModel.Description("Lost A.C. power")]
                    LostAC,
                    [System.ComponentModel.Description("A.C. power restored")]
                    ACRestored,
                    [System.ComponentModel.Description("Site clock failure")]
                    SiteClockFail,
                    [System.ComponentModel.Description("Site controller history buffer 80% full")]
                    BufferNearFull,
                    [System.ComponentModel.Description("Lost D.C. power")]
                    LostPower,
                    [System.ComponentModel.Description("D.C. power restored")]
                    PowerRestored,
                    [System.ComponentModel.Description("Start DST")]
                    StartDST,
                    [System.ComponentModel.Description("End DST")]
                    EndDST,
                    [System.ComponentModel.Description("Cold Reset")]
                    ColdReset,
                    [System.ComponentModel.Description("Invalid Site Clock")]
                    InvalidTime,
                    [System.ComponentModel.Description("Flash programming started")]
                    FlashStarted,
                    [System.ComponentModel.Description("Flash programming aborted")]
                    FlashAborted
                }
                
                public SiteStatus(ValueIDs valueID)
                {
                    // This class stores the MercuryControllerStatus category rather than a
                    // category named after SiteStatus.
                    StateID = EventStateIDs.MercuryControllerStatus;
                    ValueID = valueID;
                }
            }
        }
    }
}
