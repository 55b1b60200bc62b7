/*
 * Defines the event values an AssaAbloy controller reports, in two nested classes: one for
 * communication state and one for the progress of controller operations and commands. Each class
 * derives from BaseEventValue and pairs a ValueIDs enum with a constructor. The constructor sets
 * StateID to that class's own fixed EventStateIDs entry and sets ValueID to the caller's enum
 * member, so the class chosen decides the state. Description attributes on the members hold the
 * display labels, and some labels carry a {0} placeholder for a door or reader name.
 */
using System;
using System.ComponentModel;

namespace GalleLin.Common
{
	public partial class EventStateValue 
	{
        /// <summary>
        /// Unlike the Lanlato groups, this outer class has no Serializable attribute. Only the
        /// nested value classes carry it.
        /// </summary>
        [HardwareType(HardwareType.AssaAbloy)]
        public class AssaAbloyController
        {
            /// <summary>
            /// Reports whether the controller link is up. Value 3 here is Connecting, while in the
            /// reader's CommunicationStatus 3 is Unknown, so the same number read without its class
            /// means different things.
            /// </summary>
            [Serializable()]
            public class CommunicationStatus : BaseEventValue
            {
                /// <summary>
                /// Connecting (3) is a state in between. Other communication enums in these files
                /// do not have it, so handling code cannot assume the same value set for every
                /// CommunicationStatus.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Unknown")]
                    Undefined = 0,
                    [Description("On line")]
                    Online = 1,
                    [Description("Off line")]
                    Offline = 2,
                    [Description("Connecting...")]
                    Connecting = 3,
                    /// <summary>
                    /// Unknown (4) is a second unknown-like value beside Undefined (0). Zero
                    /// carries the label "Unknown", while 4 has no Description attribute at all, so
                    /// a test for 0 alone does not catch it.
                    /// </summary>
                    Unknown = 4,
                }

                /// <summary>
                /// The parameter type is this class's own ValueIDs, so the compiler rejects a
                /// member of any other enum, such as the reader's CommunicationStatus.ValueIDs,
                /// even when the numbers match.
                /// </summary>
                public CommunicationStatus(EventStateValue.AssaAbloyController.CommunicationStatus.ValueIDs valueID)
                {
                    // StateID comes from a constant, so every instance reports under
                    // AssaAbloyControllerCommunicationStatus whatever value is passed.
                    this.StateID = EventStateIDs.AssaAbloyControllerCommunicationStatus;
                    this.ValueID = valueID;
                }
            }

            /// <summary>
            /// Carries progress events for controller operations: adding, downloading, updating and
            /// removing the controller, synchronizing readers, downloading holidays, doors,
            /// readers, time periods, cards and access levels, and a reset command.
            /// </summary>
            [Serializable()]
            public class DownloadStatus : BaseEventValue
            {
                /// <summary>
                /// There is no Undefined value: zero is Starting_AddController. A default or unset
                /// value therefore reads as "Controller adding", not as unknown.
                /// </summary>
                public enum ValueIDs
                {
                    [Description("Controller adding")]
                    Starting_AddController = 0,
                    [Description("Controller added")]
                    Completed_AddController = 1,
                    [Description("Controller Adding failed")]
                    Failed_AddController = 2,

                    /// <summary>
                    /// Most operations use three consecutive values in the order starting,
                    /// completed, failed. New values should be added at the end so the existing
                    /// numbers stay the same.
                    /// </summary>
                    [Description("Controller downloading")]
                    Starting_DownloadController = 3,
                    [Description("Controller downloaded")]
                    Completed_DownloadController = 4,
                    [Description("Controller download failed")]
                    Failed_DownloadController = 5,

                    [Description("Controller updating")]
                    Starting_UpdateController = 6,
                    [Description("Controller updated")]
                    Completed_UpdateController = 7,
                    [Description("Controller update failed")]
                    Failed_UpdateController = 8,

                    [Description("Controller deleting")]
                    Starting_RemoveController = 9,
                    [Description("Controller deleted")]
                    Completed_RemoveController = 10,
                    [Description("Controller delete failed")]
                    Failed_RemoveController = 11,

                    [Description("Starting synchronize readers")]
                    Starting_SynchronizeReaders = 12,
                    [Description("Completed synchronize readers")]
                    Completed_SynchronizeReaders = 13,
                    [Description("Failed synchronize readers")]
                    Failed_SynchronizeReaders = 14,

                    [Description("Holidays downloading")]
                    Starting_DownloadHolidays = 15,
                    [Description("Holidays downloaded")]
                    Completed_DownloadHolidays = 16,
                    [Description("Holidays download failed")]
                    Failed_DownloadHolidays = 17,

                    [Description("Doors downloading")]
                    Starting_ProcessDownloadDoors = 18,
                    [Description("Doors downloaded")]
                    Completed_ProcessDownloadDoors = 19,
                    [Description("Doors download failed")]
                    Failed_ProcessDownloadDoors = 20,

                    /// <summary>
                    /// The per-door values have no starting value, only completed and failed. Their
                    /// labels use {0} for the door name.
                    /// </summary>
                    [Description("Door \"{0}\" added")]
                    Completed_AddDoor = 21,
                    [Description("Door \"{0}\" add failed")]
                    Failed_AddDoor = 22,
                    /// <summary>
                    /// Passing one of these {0} labels to string.Format without an argument throws
                    /// a FormatException, and a label shown unformatted displays the literal {0}.
                    /// </summary>
                    [Description("Door \"{0}\" downloaded")]
                    Completed_DownloadDoor = 23,
                    [Description("Door \"{0}\" download failed")]
                    Failed_DownloadDoor = 24,

                    /// <summary>
                    /// Triple numbering resumes here after the per-door block: 25 starting, 26
                    /// completed, 27 failed. Because 21 to 24 has no starting values, subtracting 2
                    /// from a failed value finds its starting value only inside a triple group; for
                    /// example Failed_AddDoor 22 minus 2 gives 20, which is
                    /// Failed_ProcessDownloadDoors.
                    /// </summary>
                    [Description("Readers downloading")]
                    Starting_ProcessDownloadReaders = 25,
                    [Description("Readers downloaded")]
                    Completed_ProcessDownloadReaders = 26,
                    [Description("Readers download failed")]
                    Failed_ProcessDownloadReaders = 27,

                    /// <summary>
                    /// The per-reader values follow the same completed and failed pattern as the
                    /// doors, with {0} for the reader name.
                    /// </summary>
                    [Description("Reader \"{0}\" added")]
                    Completed_AddReader = 28,
                    [Description("Reader \"{0}\" add failed")]
                    Failed_AddReader = 29,
                    [Description("Reader \"{0}\" downloaded")]
                    Completed_DownloadReader = 30,
                    [Description("Reader \"{0}\" download failed")]
                    Failed_DownloadReader = 31,

                    [Description("Time Periods downloading")]
                    Starting_DownloadTimePeriods = 32,
                    [Description("Time Periods downloaded")]
                    Completed_DownloadTimePeriods = 33,
                    [Description("Time Periods download failed")]
                    Failed_DownloadTimePeriods = 34,

                    [Description("Cards downloading")]
                    Starting_DownloadCards = 35,
                    [Description("Cards downloaded")]
                    Completed_DownloadCards = 36,
                    [Description("Cards download failed")]
                    Failed_DownloadCards = 37,

                    [Description("Access levels downloading")]
                    Starting_DownloadAccessLevels = 38,
                    [Description("Access levels downloaded")]
                    Completed_DownloadAccessLevels = 39,
                    [Description("Access levels download failed")]
                    Failed_DownloadAccessLevels = 40,

                    /// <summary>
                    /// The reset values use the same command, executed, failed triple as the reader
                    /// and door control enums.
                    /// </summary>
                    [Description("Command reset")]
                    Command_Reset = 41,
                    [Description("Command reset executed")]
                    Executed_Reset = 42,
                    [Description("Command reset failed")]
                    Failed_Reset = 43,
                    /// <summary>
                    /// From 44 to 68 the members have no Description and run in alphabetical order
                    /// of name instead of in starting, completed, failed groups, so related values
                    /// are not adjacent. ClearSendRequest is 45 and ClearSucceed is 46, but
                    /// ClearFailed is 44.
                    /// </summary>
                    ClearFailed = 44,
                    ClearSendRequest = 45,
                    ClearSucceed = 46,
                    DownloadCompleted = 47,
                    DownloadError = 48,
                    DownloadFail = 49,
                    DownloadItem = 50,
                    DownloadStart = 51,
                    DownloadStarted = 52,
                    DownloadSuccess = 53,
                    Downloaded = 54,
                    Downloading = 55,
                    ErrorItem = 56,
                    InService = 57,
                    InitializeFailed = 58,
                    SendDataFailed = 59,
                    SendDataStarted = 60,
                    SendDataSucceeded = 61,
                    SynchronizeReader = 62,
                    SynchronizeReaderFailed = 63,
                    SynchronizeReaderSucceed = 64,
                    SynchronizeReadersSendRequest = 65,
                    UpdateDownloadError = 66,
                    UpdateDownloaded = 67,
                    UpdateDownloading = 68,
                    /// <summary>
                    /// RefreshHoliday (69) ends the alphabetical run, and none of the values from
                    /// 69 to 80 has a Description.
                    /// </summary>
                    RefreshHoliday = 69,
                    /// <summary>
                    /// Ok (70) and Error (71) name no operation, and they are separate numbers from
                    /// the per-operation Completed and Failed values above.
                    /// </summary>
                    Ok = 70,
                    Error = 71,
                    ReaderStatus = 72,
                    ReaderStatusDone = 73,
                    ReaderStatusAborted = 74,
                    ReaderStatusOk = 75,
                    ReaderStatusError = 76,
                    NoElementToDownload = 77,
                    DownloadElement = 78,
                    NoElement = 79,
                    NoDownloadedElement = 80,
                }

                /// <summary>
                /// StateID is always AssaAbloyControllerDownloadStatus, so every value above, from
                /// controller adding to reader status, falls under one state and is told apart only
                /// by ValueID.
                /// </summary>
                public DownloadStatus(EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs valueID)
                {
                    this.StateID = EventStateIDs.AssaAbloyControllerDownloadStatus;
                    this.ValueID = valueID;
                }
            }
        }
    }

}
