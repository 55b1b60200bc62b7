/*
 * Declares the event value types logged by cardholder import and by DCD sites and doors. Each
 * value class derives from BaseEventValue. Its constructor fixes StateID to one EventStateIDs
 * member and takes ValueID from the class's own nested ValueIDs enum, so a logged code is read as
 * a pair of state type and number. CardholderImport, DCDSite and DCDDoor hold no state and only
 * group the value classes. DCDSite and DCDDoor carry the HardwareType.DCD attribute. A member's
 * Description gives its message text, and a member without one has no text declared here.
 */
using System.ComponentModel;
namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        #region Cardholder Import
        /// <summary>
        /// Cardholder Import logs specific information
        /// </summary>
        [System.Serializable]
        public class CardholderImport
        {
            /// <summary>
            /// Container class only. The codes live in the nested Error, Audit and ExecutionStatus
            /// types.
            /// </summary>
            public CardholderImport () 
            { }

            /// <summary>
            /// Defines errors specific information logged in events of state type 'CardholderImportError'
            /// </summary>
            [System.Serializable]
            public class Error : BaseEventValue
            {
                /// <summary>
                /// Each value class pairs a fixed state type (StateID) with a code from its own
                /// ValueIDs enum. The constructor sets both, so a code is always logged under the
                /// state type its enum belongs to.
                /// </summary>
                public Error (Error.ValueIDs valueID)
                {
                    // Audit and ExecutionStatus reuse the numbers 1 to 11. Reading ValueID back as
                    // Error.ValueIDs is only meaningful once StateID has been checked to be
                    // CardholderImportError.
                    StateID = EventStateIDs.CardholderImportError;
                    ValueID = valueID;
                }
                /// <summary>
                /// The enum numbers are what gets stored and serialized, so existing members must
                /// keep their numbers. The Description texts are composite-format strings: {0}, {1}
                /// and {2} are filled from arguments supplied when the message is shown. A message
                /// needs as many arguments as its highest placeholder index plus one.
                /// </summary>
                public enum ValueIDs
                {
                    /// <summary>
                    /// 0 is the default of any enum field, so a value that was never set, or that
                    /// was serialized without a code, reads as Undefined.
                    /// </summary>
                    Undefined = 0,

                    /// <summary>
                    /// Takes one argument, placed inside the quotes. An argument of staff.csv
                    /// gives: File "staff.csv". Unknown file format.
                    /// </summary>
                    [Description("File \"{0}\". Unknown file format.")]
                    UnknownFileFormat = 1,

                    /// <summary>
                    /// Also takes one argument, the file, in the same quoted position as
                    /// UnknownFileFormat.
                    /// </summary>
                    [Description("File \"{0}\". Header cannot be recognized.")]
                    HeaderNotRecognized = 2,

                    /// <summary>
                    /// Shown when a file's header splits into a single column. The separator
                    /// offered is comma, tab or semicolon.
                    /// </summary>
                    [Description("File \"{0}\". Recognized only one column. Probably you select wrong delimiter (comma, tab or semicolon).")]
                    WrongDelimiter = 3,

                    /// <summary>
                    /// Codes 4 to 6 each report that one of the three columns named in their text
                    /// is absent from a file. Each takes the file as its only argument.
                    /// </summary>
                    [Description("File \"{0}\" does not has field EmployeeID.")]
                    EmployeeIDMissing = 4,

                    [Description("File \"{0}\" does not has field FirstName.")]
                    FirstNameMissing = 5,

                    [Description("File \"{0}\" does not has field LastName.")]
                    LastNameMissing = 6,

                    /// <summary>
                    /// Takes one argument, the cardholder that the delete looked for and did not
                    /// find.
                    /// </summary>
                    [Description("Cardholder deleting. Cardholder {0} not found.")]
                    CardholderDeletingNotFound = 7,

                    /// <summary>
                    /// Codes 8 and 9 have no placeholder, so their text stays the same whatever
                    /// arguments are supplied. They are separate codes from ImagePathEmpty and
                    /// SignPathEmpty (27 and 28).
                    /// </summary>
                    [Description("Cardholder Image Path is empty.")]
                    CardholderImagePathEmpty = 8,

                    [Description("Cardholder Sign Path is empty.")]
                    CardholderSignPathEmpty = 9,

                    /// <summary>
                    /// Takes one argument, the card field, shown in single quotes.
                    /// </summary>
                    [Description("Missing neccessary card field '{0}'")]
                    MessingFields = 10,

                    /// <summary>
                    /// Codes 11 to 13 take no arguments, so their text says what failed but not
                    /// which file or record.
                    /// </summary>
                    [Description("Import failed")]
                    ImportFailed = 11,

                    [Description("Error while reading Excel file")]
                    ExcelFileFailed = 12,

                    [Description("System field(s) don't have unique values")]
                    NonUniqueValue = 13,

                    /// <summary>
                    /// Takes two arguments: the cardholder, then the reason text.
                    /// </summary>
                    [Description("Unable to process tenants for cardholder '{0}'. Reason: {1}")]
                    TenantsProcessFailed = 14,

                    /// <summary>
                    /// Codes 15 to 17 follow the two-argument layout of TenantsProcessFailed:
                    /// cardholder first, then the reason.
                    /// </summary>
                    [Description("Unable to process custom fields for cardholder '{0}'. Reason: {1}")]
                    ProcessCustomFields = 15,

                    [Description("Unable to delete image for cardholder '{0}'. Reason: {1}")]
                    CantDeleteImage = 16,

                    [Description("Unable to insert image for cardholder '{0}'. Reason: {1}")]
                    CantInsertImage = 17,

                    /// <summary>
                    /// Takes two arguments, entry then column. Logged only when importing unknown
                    /// items is disabled. When it is enabled, Audit.DropDownEntryImported is logged
                    /// instead.
                    /// </summary>
                    [Description("Missing drop down entry '{0}' from column '{1}' has been ignored because Import unknown items is disabled")]
                    DropDownEntryNotImported = 18,

                    /// <summary>
                    /// Takes no argument. AccessLevelNotImported below names the level in its one
                    /// placeholder.
                    /// </summary>
                    [Description("Access level not assigned")]
                    AccessLevelSkipped = 19,

                    /// <summary>
                    /// The counterpart of Audit.AccessLevelImported (5), which takes the same
                    /// single argument, the access level.
                    /// </summary>
                    [Description("New access level '{0}' has not been imported")]
                    AccessLevelNotImported = 20,

                    [Description("Access level not impored")]
                    AccessLevelImportedFailed = 21,

                    /// <summary>
                    /// Takes no argument, so the message does not say which card format failed.
                    /// </summary>
                    [Description("Card format reading failed")]
                    CardFormatReadingFailed = 22,

                    /// <summary>
                    /// Takes one argument, the card. For example, 12345 gives "Card 12345 import
                    /// failed".
                    /// </summary>
                    [Description("Card {0} import failed")]
                    CardImportFailed = 23,

                    /// <summary>
                    /// Takes the card as its one argument, like CardImportFailed.
                    /// </summary>
                    [Description("Assign access level to card {0} failed")]
                    AssignAccessLevelFailed = 24,

                    /// <summary>
                    /// Among codes 25 to 28 only HotFolderBadConfig has a Description, so codes 26
                    /// to 28 have no message text declared here.
                    /// </summary>
                    [Description("Hot folder does not exist")]
                    HotFolderBadConfig = 25,
                    HotFolderDoesntExist = 26,
                    ImagePathEmpty = 27,
                    SignPathEmpty = 28,
                };
            };

            /// <summary>
            /// Defines audit specific information logged in events of state type 'CardholderImportAudit'
            /// </summary>
            [System.Serializable]
            public class Audit : BaseEventValue
            {
                /// <summary>
                /// Audit codes are logged under the CardholderImportAudit state type. Their numbers
                /// overlap with Error codes, so the StateID is needed to read them.
                /// </summary>
                public Audit(Audit.ValueIDs valueID)
                {
                    // Worked example: code 9 under this state type is CardholderCreated, while the
                    // same 9 under CardholderImportError is CardholderSignPathEmpty.
                    StateID = EventStateIDs.CardholderImportAudit;
                    ValueID = valueID;
                }
                public enum ValueIDs
                {
                    /// <summary>
                    /// Undefined has no Description, so an unset Audit code has no message text
                    /// declared here.
                    /// </summary>
                    Undefined = 0,

                    /// <summary>
                    /// Takes two arguments, cardholder then reason. E100 and "no card" give:
                    /// Cardholder 'E100' has been skipped because: no card.
                    /// </summary>
                    [Description("Cardholder '{0}' has been skipped because: {1}")]
                    CardholderSkipped = 1,

                    /// <summary>
                    /// Takes three arguments: cardholder, field, and extra detail.
                    /// </summary>
                    [Description("Cardholder '{0}' contains invalid date in field {1}. {2}")]
                    InvalidDateValue = 2,

                    /// <summary>
                    /// Takes one argument only. Unlike CardholderSkipped, it carries no reason.
                    /// </summary>
                    [Description("Cardholder '{0}' has been skipped")]
                    CardholderSkippedNotSingle = 3,

                    /// <summary>
                    /// Takes only the entry. Error.DropDownEntryNotImported also names the column
                    /// as a second argument.
                    /// </summary>
                    [Description("Unknown drop down entry '{0}' has been imported")]
                    DropDownEntryImported = 4,

                    [Description("New access level '{0}' has been imported")]
                    AccessLevelImported = 5,

                    /// <summary>
                    /// Takes two arguments, card first and cardholder second. This is the reverse
                    /// of the order InvalidCardFormat uses below.
                    /// </summary>
                    [Description("Card {0} has been deleted for cardholder '{1}'")]
                    CardDeleted = 6,

                    [Description("Card '{0}' has been skipped")]
                    CardSkipped = 7,

                    /// <summary>
                    /// Takes two arguments, cardholder then field, like InvalidDateValue without
                    /// its third, detail argument.
                    /// </summary>
                    [Description("Cardholder '{0}' contains invalid card format value in field {1}")]
                    InvalidCardFormat = 8,

                    /// <summary>
                    /// CardholderCreated and CardholderUpdated each take one argument, the
                    /// cardholder.
                    /// </summary>
                    [Description("Cardholder '{0}' created")]
                    CardholderCreated = 9,

                    [Description("Cardholder '{0}' updated")]
                    CardholderUpdated = 10,
                };
            };

            /// <summary>
            /// Defines information logged in events of state type 'ExecutionStatus' in order to indicate execution status
            /// </summary>
            [System.Serializable]
            public class ExecutionStatus : BaseEventValue
            {
                /// <summary>
                /// Import and delete progress markers share the general ExecutionStatus state type
                /// rather than one specific to cardholder import.
                /// </summary>
                public ExecutionStatus(ExecutionStatus.ValueIDs valueID)
                {
                    // The state type is the general ExecutionStatus, so code 5 here
                    // (ImportFinished) is told apart from Audit 5 (AccessLevelImported) and Error
                    // 5 (FirstNameMissing) only by StateID.
                    StateID = EventStateIDs.ExecutionStatus;
                    ValueID = valueID;
                }
                public enum ValueIDs
                {
                    Undefined = 0,

                    [Description("Cardholder deleting finished")]
                    CardholderDeletingFinished = 1,

                    /// <summary>
                    /// FileProcessingStarted and FileProcessingFinished bracket the work on one
                    /// file. Each takes the file as its only argument.
                    /// </summary>
                    [Description("File \"{0}\" processing started.")]
                    FileProcessingStarted = 2,

                    [Description("File \"{0}\" processing finished.")]
                    FileProcessingFinished = 3,

                    /// <summary>
                    /// ImportStarted (4) and ImportFinished (5) are the import's pair. The delete
                    /// has DeleteStarted (8), DeleteFinished (10) and DeleteFailed (11).
                    /// ImportFailed is an Error code (11), not a status here.
                    /// </summary>
                    [Description("Cardholder import started.")]
                    ImportStarted = 4,

                    [Description("Cardholders import has been successfully finished.")]
                    ImportFinished = 5,

                    /// <summary>
                    /// Takes two arguments, in this order: record count, then column count.
                    /// </summary>
                    [Description("Importing file contains {0} records and {1} columns")]
                    FileContentInformation = 6,

                    /// <summary>
                    /// The two summary codes, 7 and 9, have no placeholders, so their text is a
                    /// heading only.
                    /// </summary>
                    [Description("Import summary")]
                    ImportSummary = 7,

                    [Description("Cardholder delete started.")]
                    DeleteStarted = 8,

                    [Description("Delete summary")]
                    DeleteSummary = 9,

                    /// <summary>
                    /// DeleteFinished (10) is a separate code from CardholderDeletingFinished (1),
                    /// although both texts report a finished delete.
                    /// </summary>
                    [Description("Cardholders delete has been successfully finished.")]
                    DeleteFinished = 10,

                    [Description("Delete failed")]
                    DeleteFailed = 11,
                    /// <summary>
                    /// Start has no Description, so it has no message text declared here.
                    /// </summary>
                    Start = 12,
                };
            };
        }
        #endregion
        
        /// <summary>
        /// Defines DCD site values
        /// </summary>
        [HardwareTypeAttribute(HardwareType.DCD)]
        public class DCDSite
        {
            /// <summary>
            /// Groups the site-level value types. The HardwareType.DCD attribute marks them as
            /// belonging to DCD hardware.
            /// </summary>
            public DCDSite() { }

            #region Site status values
            /// <summary>
            /// Downloading status values
            /// </summary>
            [System.Serializable]
            public class DownloadStatus : BaseEventValue
            {
                /// <summary>
                /// Download and configuration progress for a site and its devices is logged under
                /// the DCDSiteDownloadStatus state type.
                /// </summary>
                public DownloadStatus(DownloadStatus.ValueIDs valueID)
                {
                    // The constructor accepts any ValueIDs member, including the codes from 130 up
                    // that have no Completed or Failed member.
                    StateID = EventStateIDs.DCDSiteDownloadStatus;
                    ValueID = valueID;
                }

                /// <summary>
                /// Ready-made Starting values; each get returns a new instance, so a caller may
                /// change the one it holds.
                /// </summary>
                public static DownloadStatus IncrementalDownload => new DownloadStatus(ValueIDs.IncrementalDownload);
                /// <summary>
                /// Each of these properties passes the enum member of the same name, which is the
                /// Starting code of its triple. For example, DownloadAllCards gives 199 = 3·66 + 1,
                /// and the Completed and Failed steps of that triple, 200 and 201, have no named
                /// member.
                /// </summary>
                public static DownloadStatus DownloadAllCards => new DownloadStatus(ValueIDs.DownloadAllCards);
                public static DownloadStatus ChangeAccessLevels => new DownloadStatus(ValueIDs.ChangeAccessLevels);
                public static DownloadStatus NewCardIncrementalDownload => new DownloadStatus(ValueIDs.NewCardIncrementalDownload);
                public static DownloadStatus SyncCards => new DownloadStatus(ValueIDs.SyncCards);
                public static DownloadStatus VALUE_ACLDOWNLOAD => new DownloadStatus(ValueIDs.VALUE_ACLDOWNLOAD);
                public static DownloadStatus VALUE_DOWNLOADINGLARGE => new DownloadStatus(ValueIDs.VALUE_DOWNLOADINGLARGE);
                public static DownloadStatus VALUE_DOWNLOADINGSMALL => new DownloadStatus(ValueIDs.VALUE_DOWNLOADINGSMALL);
                public static DownloadStatus VALUE_TIMEOUTSMALL => new DownloadStatus(ValueIDs.VALUE_TIMEOUTSMALL);

                /// <summary>
                /// Codes come in triples per operation: Starting = 3k+1, Completed = 3k+2, Failed =
                /// 3k+3. For example AddSite is k=0 (1, 2, 3) and RemoveHoliday is k=35 (106, 107,
                /// 108). Inserting a member mid-list shifts every later triple and changes what
                /// already-logged numbers mean.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined = 0,

                    /// <summary>
                    /// To read a code n from 1 to 126, (n−1) mod 3 gives the step (0 Starting, 1
                    /// Completed, 2 Failed) and (n−1) div 3 gives the operation. For n = 50, 49 mod
                    /// 3 = 1 and 49 div 3 = 16, so it is Completed_AddFloor.
                    /// </summary>
                    [Description("Site adding")]
                    Starting_AddSite = 1,

                    [Description("Site added")]
                    Completed_AddSite = 2,

                    [Description("Site Adding failed")]
                    Failed_AddSite = 3,

                    /// <summary>
                    /// Up to 108, each object kind takes twelve codes: Add, Download, Update and
                    /// Remove, in that order. So code = 12·kind + 3·operation + step + 1, with
                    /// kinds site 0, door 1, RCD 2, ECU 3, floor 4, elevator car 5, cardholder 6,
                    /// time period 7 and holiday 8. For example, Failed_UpdateTimePeriod is 12·7 +
                    /// 3·2 + 2 + 1 = 93.
                    /// </summary>
                    [Description("Site downloading")]
                    Starting_DownloadSite = 4,

                    [Description("Site downloaded")]
                    Completed_DownloadSite = 5,

                    [Description("Site download failed")]
                    Failed_DownloadSite = 6,

                    [Description("Site updating")]
                    Starting_UpdateSite = 7,

                    [Description("Site updated")]
                    Completed_UpdateSite = 8,

                    [Description("Site update failed")]
                    Failed_UpdateSite = 9,

                    [Description("Site deleting")]
                    Starting_RemoveSite = 10,

                    [Description("Site deleted")]
                    Completed_RemoveSite = 11,

                    [Description("Site delete failed")]
                    Failed_RemoveSite = 12,

                    /// <summary>
                    /// Doors are kind 1, so their block is 13 to 24.
                    /// </summary>
                    [Description("Door adding")]
                    Starting_AddDoor = 13,

                    [Description("Door added")]
                    Completed_AddDoor = 14,

                    [Description("Door add failed")]
                    Failed_AddDoor = 15,

                    [Description("Doors downloading")]
                    Starting_DownloadDoors = 16,

                    [Description("Doors downloaded")]
                    Completed_DownloadDoors = 17,

                    [Description("Doors download failed")]
                    Failed_DownloadDoors = 18,

                    [Description("Door updating")]
                    Starting_UpdateDoor = 19,

                    [Description("Door updated")]
                    Completed_UpdateDoor = 20,

                    [Description("Door update failed")]
                    Failed_UpdateDoor = 21,

                    [Description("Door deleting")]
                    Starting_RemoveDoor = 22,

                    [Description("Door deleted")]
                    Completed_RemoveDoor = 23,

                    [Description("Door delete failed")]
                    Failed_RemoveDoor = 24,

                    /// <summary>
                    /// RCDs are kind 2, so their block is 25 to 36.
                    /// </summary>
                    [Description("RCD adding")]
                    Starting_AddRCD = 25,

                    [Description("RCD added")]
                    Completed_AddRCD = 26,

                    [Description("RCD add failed")]
                    Failed_AddRCD = 27,

                    [Description("RCDs downloading")]
                    Starting_DownloadRCDs = 28,

                    [Description("RCDs downloaded")]
                    Completed_DownloadRCDs = 29,

                    [Description("RCDs download failed")]
                    Failed_DownloadRCDs = 30,

                    [Description("RCD updating")]
                    Starting_UpdateRCD = 31,

                    [Description("RCD updated")]
                    Completed_UpdateRCD = 32,

                    [Description("RCD update failed")]
                    Failed_UpdateRCD = 33,

                    [Description("RCD deleting")]
                    Starting_RemoveRCD = 34,

                    [Description("RCD deleted")]
                    Completed_RemoveRCD = 35,

                    [Description("RCD delete failed")]
                    Failed_RemoveRCD = 36,

                    /// <summary>
                    /// ECUs are kind 3, so their block is 37 to 48.
                    /// </summary>
                    [Description("ECU adding")]
                    Starting_AddECU = 37,

                    [Description("ECU added")]
                    Completed_AddECU = 38,

                    [Description("ECU add failed")]
                    Failed_AddECU = 39,

                    [Description("ECUs downloading")]
                    Starting_DownloadECUs = 40,

                    [Description("ECUs downloaded")]
                    Completed_DownloadECUs = 41,

                    [Description("ECUs download failed")]
                    Failed_DownloadECUs = 42,

                    [Description("ECU updating")]
                    Starting_UpdateECU = 43,

                    [Description("ECU updated")]
                    Completed_UpdateECU = 44,

                    [Description("ECU update failed")]
                    Failed_UpdateECU = 45,

                    [Description("ECU deleting")]
                    Starting_RemoveECU = 46,

                    [Description("ECU deleted")]
                    Completed_RemoveECU = 47,

                    [Description("ECU delete failed")]
                    Failed_RemoveECU = 48,

                    /// <summary>
                    /// Floors are kind 4, so their block is 49 to 60.
                    /// </summary>
                    [Description("Floor adding")]
                    Starting_AddFloor = 49,

                    [Description("Floor added")]
                    Completed_AddFloor = 50,

                    [Description("Floor add failed")]
                    Failed_AddFloor = 51,

                    [Description("Floors downloading")]
                    Starting_DownloadFloors = 52,

                    [Description("Floors downloaded")]
                    Completed_DownloadFloors = 53,

                    [Description("Floors download failed")]
                    Failed_DownloadFloors = 54,

                    [Description("Floor updating")]
                    Starting_UpdateFloor = 55,

                    [Description("Floor updated")]
                    Completed_UpdateFloor = 56,

                    [Description("Floor update failed")]
                    Failed_UpdateFloor = 57,

                    [Description("Floor deleting")]
                    Starting_RemoveFloor = 58,

                    [Description("Floor deleted")]
                    Completed_RemoveFloor = 59,

                    [Description("Floor delete failed")]
                    Failed_RemoveFloor = 60,

                    /// <summary>
                    /// Elevator cars are kind 5, so their block is 61 to 72.
                    /// </summary>
                    [Description("Elevator Car adding")]
                    Starting_AddElevatorCar = 61,

                    [Description("Elevator Car added")]
                    Completed_AddElevatorCar = 62,

                    [Description("Elevator Car add failed")]
                    Failed_AddElevatorCar = 63,

                    [Description("Elevator Cars downloading")]
                    Starting_DownloadElevatorCars = 64,

                    [Description("Elevator Cars downloaded")]
                    Completed_DownloadElevatorCars = 65,

                    [Description("Elevator Cars download failed")]
                    Failed_DownloadElevatorCars = 66,

                    [Description("Elevator Car updating")]
                    Starting_UpdateElevatorCar = 67,

                    [Description("Elevator Car updated")]
                    Completed_UpdateElevatorCar = 68,

                    [Description("Elevator Car update failed")]
                    Failed_UpdateElevatorCar = 69,

                    [Description("Elevator Car deleting")]
                    Starting_RemoveElevatorCar = 70,

                    [Description("Elevator Car deleted")]
                    Completed_RemoveElevatorCar = 71,

                    [Description("Elevator Car delete failed")]
                    Failed_RemoveElevatorCar = 72,

                    /// <summary>
                    /// Cardholders are kind 6, so their block is 73 to 84. SynchronizeCardholder
                    /// (124 to 126) is a separate triple outside the block.
                    /// </summary>
                    [Description("Cardholder adding")]
                    Starting_AddCardholder = 73,

                    [Description("Cardholder added")]
                    Completed_AddCardholder = 74,

                    [Description("Cardholder add failed")]
                    Failed_AddCardholder = 75,

                    [Description("Cardholders downloading")]
                    Starting_DownloadCardholders = 76,

                    [Description("Cardholders downloaded")]
                    Completed_DownloadCardholders = 77,

                    [Description("Cardholders download failed")]
                    Failed_DownloadCardholders = 78,

                    [Description("Cardholder updating")]
                    Starting_UpdateCardholder = 79,

                    [Description("Cardholder updated")]
                    Completed_UpdateCardholder = 80,

                    [Description("Cardholder update failed")]
                    Failed_UpdateCardholder = 81,

                    [Description("Cardholder deleting")]
                    Starting_RemoveCardholder = 82,

                    [Description("Cardholder deleted")]
                    Completed_RemoveCardholder = 83,

                    [Description("Cardholder delete failed")]
                    Failed_RemoveCardholder = 84,

                    /// <summary>
                    /// Time periods are kind 7, so their block is 85 to 96.
                    /// </summary>
                    [Description("Time Period adding")]
                    Starting_AddTimePeriod = 85,

                    [Description("Time Period added")]
                    Completed_AddTimePeriod = 86,

                    [Description("Time Period add failed")]
                    Failed_AddTimePeriod = 87,

                    [Description("Time Periods downloading")]
                    Starting_DownloadTimePeriods = 88,

                    [Description("Time Periods downloaded")]
                    Completed_DownloadTimePeriods = 89,

                    [Description("Time Periods download failed")]
                    Failed_DownloadTimePeriods = 90,

                    [Description("Time Period updating")]
                    Starting_UpdateTimePeriod = 91,

                    [Description("Time Period updated")]
                    Completed_UpdateTimePeriod = 92,

                    [Description("Time Period update failed")]
                    Failed_UpdateTimePeriod = 93,

                    [Description("Time Period deleting")]
                    Starting_RemoveTimePeriod = 94,

                    [Description("Time Period deleted")]
                    Completed_RemoveTimePeriod = 95,

                    [Description("Time Period delete failed")]
                    Failed_RemoveTimePeriod = 96,

                    /// <summary>
                    /// Holidays are kind 8, so their block is 97 to 108, the last of the
                    /// twelve-code blocks.
                    /// </summary>
                    [Description("Holiday adding")]
                    Starting_AddHoliday = 97,

                    [Description("Holiday added")]
                    Completed_AddHoliday = 98,

                    [Description("Holiday add failed")]
                    Failed_AddHoliday = 99,

                    [Description("Holidays downloading")]
                    Starting_DownloadHolidays = 100,

                    [Description("Holidays downloaded")]
                    Completed_DownloadHolidays = 101,

                    [Description("Holidays download failed")]
                    Failed_DownloadHolidays = 102,

                    [Description("Holiday updating")]
                    Starting_UpdateHoliday = 103,

                    [Description("Holiday updated")]
                    Completed_UpdateHoliday = 104,

                    [Description("Holiday update failed")]
                    Failed_UpdateHoliday = 105,

                    [Description("Holiday deleting")]
                    Starting_RemoveHoliday = 106,

                    [Description("Holiday deleted")]
                    Completed_RemoveHoliday = 107,

                    [Description("Holiday delete failed")]
                    Failed_RemoveHoliday = 108,

                    /// <summary>
                    /// From 109 on, each operation has a single triple instead of a twelve-code
                    /// block: ResetSite 109, FirmwareDownload 112, CardformatDownload 115,
                    /// GetStatus 118, DeviceSearch 121 and SynchronizeCardholder 124.
                    /// </summary>
                    [Description("Site reseting")]
                    Starting_ResetSite = 109,

                    [Description("Site reset")]
                    Completed_ResetSite = 110,

                    [Description("Site reset failed")]
                    Failed_ResetSite = 111,

                    [Description("Firmware downloading")]
                    Starting_FirmwareDownload = 112,

                    [Description("Firmware downloaded")]
                    Completed_FirmwareDownload = 113,

                    [Description("Firmware download failed")]
                    Failed_FirmwareDownload = 114,

                    [Description("Cardformat downloading")]
                    Starting_CardformatDownload = 115,

                    [Description("Cardformat downloaded")]
                    Completed_CardformatDownload = 116,

                    [Description("Cardformat download failed")]
                    Failed_CardformatDownload = 117,

                    [Description("Get Status starting")]
                    Starting_GetStatus = 118,

                    [Description("Get Status completed")]
                    Completed_GetStatus = 119,

                    [Description("Get status failed")]
                    Failed_GetStatus = 120,

                    [Description("Device Search starting")]
                    Starting_DeviceSearch = 121,

                    [Description("Device Search completed")]
                    Completed_DeviceSearch = 122,

                    [Description("Device Search failed")]
                    Failed_DeviceSearch = 123,

                    [Description("Cardholder Synchronize starting")]
                    Starting_SynchronizeCardholder = 124,

                    [Description("Cardholder Synchronize completed")]
                    Completed_SynchronizeCardholder = 125,

                    [Description("Cardholder Synchronize failed")]
                    Failed_SynchronizeCardholder = 126,

                    /// <summary>
                    /// LastStatus (127) comes directly after the final triple, 124 to 126, and is
                    /// not part of any triple.
                    /// </summary>
                    [Description("Last Status")]
                    LastStatus = 127,
                    /// <summary>
                    /// From 130 on, each command the DCD communicator reports takes a full triple:
                    /// the Starting value under the caller's name, then Completed_ and Failed_ with
                    /// that name. 128 and 129 stay unused so every triple still starts at 3k+1.
                    /// </summary>
                    ActivatingTP = 130,
                    /// <summary>
                    /// From here on, each name stands three above the one before it. A member's
                    /// number is its Starting code, and the next two numbers are left for Completed
                    /// and Failed.
                    /// </summary>
                    Cardholders = 133,
                    Device = 136,
                    Downloading = 139,
                    DownloadingFull = 142,
                    DownloadingIncremental = 145,
                    FirmwareDownloading = 148,
                    FullDowload = 151,
                    Getting_Status = 154,
                    HolidayIncremental = 157,
                    HolidayInitial = 160,
                    IncrementalDowload = 163,
                    Reset = 166,
                    /// <summary>
                    /// Failed_Reset is 166 + 2, the Failed step of the Reset triple. The Completed
                    /// step, 167, has no member.
                    /// </summary>
                    Failed_Reset = 168,
                    /// <summary>
                    /// StartingEmergency at 169 resumes the three-step spacing right after Reset's
                    /// triple.
                    /// </summary>
                    StartingEmergency = 169,
                    StartingFull = 172,
                    StartingIncremental = 175,
                    StartingNewFirmware = 178,
                    Status = 181,
                    VacationIncremental = 184,
                    VacationInitial = 187,
                    ChangeAccessLevels = 190,
                    ChangeCardDownload = 193,
                    CompleteIncrementalDownloadTimePeriods = 196,
                    DownloadAllCards = 199,
                    /// <summary>
                    /// The DUS_ members (202 to 217) keep the same three-step spacing.
                    /// </summary>
                    DUS_Alarms = 202,
                    DUS_DoorFirmware = 205,
                    DUS_DoorStatus = 208,
                    DUS_Full = 211,
                    DUS_Holidays = 214,
                    DUS_Incremental = 217,
                    Extended = 220,
                    Full = 223,
                    FullCardDownload = 226,
                    FullDownloadTimePeriods = 229,
                    IncrementalCardDownload = 232,
                    IncrementalDownload = 235,
                    NewCardIncrementalDownload = 238,
                    Partial = 241,
                    ReceivedCardDownload = 244,
                    SmartDownloadTimePeriods = 247,
                    SmartFullDownloadTimePeriods = 250,
                    Started = 253,
                    /// <summary>
                    /// SyncCards (256) and the VALUE_ members up to 271 are targets of the static
                    /// properties above, each the Starting code of its triple.
                    /// </summary>
                    SyncCards = 256,
                    Synchronize = 259,
                    VALUE_ACLDOWNLOAD = 262,
                    VALUE_DOWNLOADINGLARGE = 265,
                    VALUE_DOWNLOADINGSMALL = 268,
                    /// <summary>
                    /// VALUE_TIMEOUTSMALL, 271 = 3·90 + 1, is the highest code, so the Completed
                    /// and Failed steps of its triple fall at 272 and 273.
                    /// </summary>
                    VALUE_TIMEOUTSMALL = 271,
                }
            }

            /// <summary>
            /// Communication status values
            /// </summary>
            [System.Serializable]
            public class CommunicationStatus : BaseEventValue
            {
                /// <summary>
                /// Site communication codes are logged under the DCDSiteCommunicationStatus state
                /// type.
                /// </summary>
                public CommunicationStatus(CommunicationStatus.ValueIDs valueID)
                {
                    // Only this state type marks a code as a site communication code. The same
                    // number under DCDDoorCommunicationStatus is read with the door's own enum.
                    StateID = EventStateIDs.DCDSiteCommunicationStatus;
                    ValueID = valueID;
                }

                public enum ValueIDs
                {
                    /// <summary>
                    /// Unlike the other enums, 0 has a displayable text here ("Unknown"), so an
                    /// unset status still shows a message.
                    /// </summary>
                    [Description("Unknown")]
                    Undefined = 0,
                    /// <summary>
                    /// The leading plus signs are unary plus and leave the numbers unchanged, so
                    /// Online is 1 and InvalidOwner is 6.
                    /// </summary>
                    [Description("On line")]
                    Online = +1,
                    [Description("Off line")]
                    Offline = +2,
                    [Description("Reset")]
                    Reset = +3,
                    [Description("Connecting...")]
                    Connecting = +4,
                    [Description("Net connection lost")]
                    NetConnectionLost = +5,
                    [Description("Invalid owner ID")]
                    InvalidOwner = +6,
                    /// <summary>
                    /// From ConnectionFailed (7) on there is no Description, so only codes 0 to 6
                    /// have message text declared here.
                    /// </summary>
                    ConnectionFailed = 7,
                    Error = 8,
                    Normal = 9,
                    StartingUp = 10,
                    Work = 11,
                };
            }
            /// <summary>
            /// Tamper status values
            /// </summary>
            [System.Serializable]
            public class TamperStatus : BaseEventValue
            {
                /// <summary>
                /// Codes 3 to 10 carry no Description. Only Alarm and Reset have readable messages
                /// declared here.
                /// </summary>
                public TamperStatus(TamperStatus.ValueIDs valueID)
                {
                    // Tamper codes are logged under DCDSiteTamperStatus, a different state type
                    // from the door's switch fault codes.
                    StateID = EventStateIDs.DCDSiteTamperStatus;
                    ValueID = valueID;
                }

                public enum ValueIDs
                {
                    Undefined = 0,

                    /// <summary>
                    /// Alarm (1) and Reset (2) form the pair whose texts mark a tamper alarm and
                    /// its reset.
                    /// </summary>
                    [Description("Tamper Alarm")]
                    Alarm = +1,

                    [Description("Tamper Alarm Reset")]
                    Reset = +2,

                    Unconfigured = +3,

                    Normal = +4,

                    Active = +5,

                    /// <summary>
                    /// MonitorGroundFault through NonSettlingError (6 to 10) name the same five
                    /// faults as DCDDoor.DoorStatus DoorSwitch_GroundFault through
                    /// DoorSwitch_NonSettlingError (18 to 22), under different numbers and state
                    /// types.
                    /// </summary>
                    MonitorGroundFault = +6,

                    MonitorShortedCircuit = +7,

                    MonitorOpenCircuit = +8,

                    Voltage = +9,

                    NonSettlingError = +10,
                };
            }
            /// <summary>
            /// Site status values
            /// </summary>
            [System.Serializable]
            public class SiteStatus : BaseEventValue
            {
                /// <summary>
                /// Site power, clock and flash events are logged under the DCDSiteStatus state
                /// type.
                /// </summary>
                public SiteStatus(SiteStatus.ValueIDs valueID)
                {
                    // Power, clock and flash codes with the same texts appear again in
                    // DCDDoor.DoorStatus, so the state type decides whether a site or a door
                    // reported them.
                    StateID = EventStateIDs.DCDSiteStatus;
                    ValueID = valueID;
                }
                public enum ValueIDs
                {
                    Undefined = 0,

                    /// <summary>
                    /// Loss and restore come as pairs: A.C. power 1 and 2, D.C. power 5 and 6, DST
                    /// 7 and 8, and flash 11 and 12.
                    /// </summary>
                    [Description("Lost A.C. power")]
                    LostAC = 1,

                    [Description("A.C. power restored")]
                    ACRestored = 2,

                    [Description("Site clock failure")]
                    SiteClockFail = 3,

                    /// <summary>
                    /// The 80% threshold is part of the message text only. Nothing in this file
                    /// checks it.
                    /// </summary>
                    [Description("Site controller history buffer 80% full")]
                    BufferNearFull = 4,

                    [Description("Lost D.C. power")]
                    LostPower = 5,

                    [Description("D.C. power restored")]
                    PowerRestored = 6,

                    [Description("Start DST")]
                    StartDST = 7,

                    [Description("End DST")]
                    EndDST = 8,

                    [Description("Cold Reset")]
                    ColdReset = 9,

                    [Description("Invalid Site Clock")]
                    InvalidTime = 10,

                    [Description("Flash programming started")]
                    FlashStarted = 11,

                    [Description("Flash programming aborted")]
                    FlashAborted = 12,
                    /// <summary>
                    /// From AlarmOff (13) on there is no Description, so these codes have no
                    /// message text declared here.
                    /// </summary>
                    AlarmOff = 13,
                    AlarmOn = 14,
                    /// <summary>
                    /// Arming, DisArming, ResetMC, SetBypassMC, SetMC, UnsetBypassMC and UnsetMC
                    /// (15, 16 and 19 to 23) also exist in DCDDoor.DoorStatus as 42, 47 and 52 to
                    /// 58. Equal names never mean equal numbers.
                    /// </summary>
                    Arming = 15,
                    DisArming = 16,
                    DispatcherCall = 17,
                    GRB = 18,
                    ResetMC = 19,
                    SetBypassMC = 20,
                    SetMC = 21,
                    UnsetBypassMC = 22,
                    UnsetMC = 23,
                };
            };
            #endregion
        }

        #region DCD Door

        /// <summary>
        /// Defines DCD door values
        /// </summary>
        [System.Serializable]
        [HardwareTypeAttribute(HardwareType.DCD)]
        public partial class DCDDoor
        {
            /// <summary>
            /// Groups door-level value types for DCD hardware. Being partial, it can be extended in
            /// other files.
            /// </summary>
            public DCDDoor() { }

            #region Access Event Valus
            /// <summary>
            /// All DCD door status values
            /// </summary>
            [System.Serializable]
            public class DoorStatus : BaseEventValue
            {
                /// <summary>
                /// All door status codes share the single DCDDoorStatus state type.
                /// </summary>
                public DoorStatus(DoorStatus.ValueIDs valueID)
                {
                    // One state type covers all of these codes, so ValueID alone tells a REX event
                    // from a switch fault or a power event.
                    StateID = EventStateIDs.DCDDoorStatus;
                    ValueID = valueID;
                }

                /// <summary>
                /// Numbering jumps from Close = 27 to OverrideEnd = 29. Members are set explicitly,
                /// so later codes do not depend on the previous member.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined = 0,

                    /// <summary>
                    /// Members without a Description attribute have no readable message declared
                    /// here.
                    /// </summary>
                    ClosedAndLocked = 1,

                    ClosedAndUnlocked = 2,

                    [Description("Unlock")]
                    Unlocked = 3,

                    Open = 4,

                    /// <summary>
                    /// REX and host-initiated REX each come as a triple of base, _DoorNotExited and
                    /// _DoorExited: 5 to 7 and 8 to 10.
                    /// </summary>
                    [Description("Rex is Active")]
                    REXisActive = 5,

                    REXisActive_DoorNotExited = 6,

                    REXisActive_DoorExited = 7,

                    HostInitiatedREX = 8,

                    HostInitiatedREX_DoorNotExited = 9,

                    HostInitiatedREX_DoorExited = 10,

                    ForcedOpenWhileLocked = 11,

                    LeftOpenAfterBeingUnlocked = 12,

                    /// <summary>
                    /// Token rejections are 13, then facility code 14 and its extension 15, then
                    /// the forward and reverse read variants 16 and 17. Only 13 has a Description.
                    /// </summary>
                    [Description("Invalid User")]
                    InvalidTokenPresented = 13,

                    InvalidFacilityCode = 14,

                    InvalidFacilityCodeExtension = 15,

                    InvalidTokenPresented_ForwardRead = 16,

                    InvalidTokenPresented_ReverseRead = 17,

                    /// <summary>
                    /// The DoorSwitch_ faults are 18 to 22, and none of them has a Description.
                    /// </summary>
                    DoorSwitch_GroundFault = 18,

                    DoorSwitch_ShortCircuit = 19,

                    DoorSwitch_OpenCircuit = 20,

                    DoorSwitch_ForeignVoltageIsPresent = 21,

                    DoorSwitch_NonSettlingError = 22,

                    /// <summary>
                    /// AutoUnlock and UnlockEnd (23, 24) carry Description texts, as do Unlocked
                    /// (3) and MomentaryUnlock (25).
                    /// </summary>
                    [Description("Auto Unlock")]
                    AutoUnlock = 23,

                    [Description("Unlock End")]
                    UnlockEnd = 24,

                    /// <summary>
                    /// The member name says momentary, but the displayed text for this code is
                    /// "Remote unlock".
                    /// </summary>
                    [Description("Remote unlock")]
                    MomentaryUnlock = 25,
                    InvalidCardFormat = 26,

                    /// <summary>
                    /// Close (27), Closed (44) and DoorClose (48) are three different codes. A
                    /// reader matching closing events has to list each one it means.
                    /// </summary>
                    Close = 27,

                    [Description("Override End")]
                    OverrideEnd = 29,

                    /// <summary>
                    /// These power and reset codes share their Description text with
                    /// DCDSite.SiteStatus but have different numbers (30 to 34 here, 1, 2, 5, 6 and
                    /// 9 there). Matching door and site events by number alone would pair the wrong
                    /// states.
                    /// </summary>
                    [Description("Lost A.C. power")]
                    LostAC = +30,

                    [Description("A.C. power restored")]
                    ACRestored = +31,

                    [Description("Lost D.C. power")]
                    LostPower = +32,

                    [Description("D.C. power restored")]
                    PowerRestored = +33,

                    [Description("Cold Reset")]
                    ColdReset = +34,

                    /// <summary>
                    /// InvalidRelayTime through FlashAborted (35 to 40) all have texts.
                    /// ToggleModeUnlock and ToggleModeLock (37, 38) are a pair.
                    /// </summary>
                    [Description("Invalid Relay Time")]
                    InvalidRelayTime = +35,

                    [Description("Valid key with Door PIN auto unlock activated")]
                    ValidUserAutoUnlock = +36,

                    [Description("Toggle Mode Unlock")]
                    ToggleModeUnlock = +37,

                    [Description("Toggle Mode Lock")]
                    ToggleModeLock = +38,

                    /// <summary>
                    /// These share their texts with SiteStatus FlashStarted and FlashAborted, which
                    /// are 11 and 12 there.
                    /// </summary>
                    [Description("Flash programming started")]
                    FlashStarted = +39,

                    [Description("Flash programming aborted")]
                    FlashAborted = +40,
                    /// <summary>
                    /// From AccessFloorOperated (41) to Locked (59) there is no Description, so
                    /// these codes have no message text declared here.
                    /// </summary>
                    AccessFloorOperated = 41,
                    Arming = 42,
                    CardUserPassword = 43,
                    Closed = 44,
                    DeniedClosed = 45,
                    DeniedClosedWrongTimezone = 46,
                    DisArming = 47,
                    DoorClose = 48,
                    DoorLocked = 49,
                    DoorOpen = 50,
                    FloorOperated = 51,
                    ResetMC = 52,
                    Serviced = 53,
                    ServicedRelease = 54,
                    SetBypassMC = 55,
                    SetMC = 56,
                    UnsetBypassMC = 57,
                    UnsetMC = 58,
                    /// <summary>
                    /// Locked (59) is a separate code from DoorLocked (49) and from ClosedAndLocked
                    /// (1).
                    /// </summary>
                    Locked = 59,
                };
            }

            /// <summary>
            /// Door open state as a lock/open pair. Codes 1 and 2 share names with DoorStatus codes
            /// 1 and 2, but the two enums are separate types tied to different StateIDs, so equal
            /// numbers in them are never the same event.
            /// </summary>
            [System.Serializable]
            public class DoorOpenStatus : BaseEventValue
            {
                public DoorOpenStatus(DoorOpenStatus.ValueIDs valueID)
                {
                    // The door's combined open and lock state is kept under DCDDoorOpenStatus,
                    // separate from the event codes of DoorStatus.
                    StateID = EventStateIDs.DCDDoorOpenStatus;
                    ValueID = valueID;
                }
                /// <summary>
                /// The four values follow 1 + 2·open + unlocked, with open and unlocked taken as 0
                /// or 1. An open, unlocked door gives 1 + 2 + 1 = 4, and a closed, locked one gives
                /// 1.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined = 0,

                    ClosedAndLocked = 1,

                    ClosedAndUnlocked = 2,

                    OpenAndLocked = 3,

                    OpenAndUnlocked = 4
                };
            }

            /// <summary>
            /// Holds the step a door command has reached: requested, executed, or failed (or
            /// refused, for face recognition).
            /// </summary>
            [System.Serializable]
            public class ControlStatus : BaseEventValue
            {
                /// <summary>
                /// Door command lifecycle codes are logged under the DCDDoorControlStatus state
                /// type.
                /// </summary>
                public ControlStatus(ControlStatus.ValueIDs valueID)
                {
                    // The constructor takes any ControlStatus code, so only the code's number
                    // fixes the triple it belongs to.
                    StateID = EventStateIDs.DCDDoorControlStatus;
                    ValueID = valueID;
                }
                /// <summary>
                /// Codes come in triples: Command = 3k+1, Executed = 3k+2, Failed = 3k+3. For
                /// example Lock is k=0 (1, 2, 3) and ToggleOff is k=9 (28, 29, 30). Keep new
                /// commands on this pattern so a code's position in its triple still tells the
                /// step.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined = 0,

                    /// <summary>
                    /// To read a code n, (n−1) mod 3 gives the step and (n−1) div 3 gives the
                    /// command. For 44, 43 mod 3 = 1 and 43 div 3 = 14, so it is
                    /// Executed_Disable_Emergency_Mode.
                    /// </summary>
                    Command_Lock = 1,
                    Executed_Lock = 2,
                    Failed_Lock = 3,

                    Command_Unlock = 4,
                    Executed_Unlock = 5,
                    Failed_Unlock = 6,

                    Command_Momentary = 7,
                    Executed_Momentary = 8,
                    Failed_Momentary = 9,

                    Command_Normal = 10,
                    Executed_Normal = 11,
                    Failed_Normal = 12,

                    Command_ForgiveAPB = 13,
                    Executed_ForgiveAPB = 14,
                    Failed_ForgiveAPB = 15,

                    /// <summary>
                    /// Lockdown, ConditionalLockdown and UnLockdown take k = 5, 6 and 7 (16 to 24).
                    /// </summary>
                    Command_Lockdown = 16,
                    Executed_Lockdown = 17,
                    Failed_Lockdown = 18,

                    Command_ConditionalLockdown = 19,
                    Executed_ConditionalLockdown = 20,
                    Failed_ConditionalLockdown = 21,

                    Command_UnLockdown = 22,
                    Executed_UnLockdown = 23,
                    Failed_UnLockdown = 24,

                    /// <summary>
                    /// ToggleOn and ToggleOff are the pair at k = 8 and 9.
                    /// </summary>
                    Command_ToggleOn = 25,
                    Executed_ToggleOn = 26,
                    Failed_ToggleOn = 27,

                    Command_ToggleOff = 28,
                    Executed_ToggleOff = 29,
                    Failed_ToggleOff = 30,

                    /// <summary>
                    /// The secondary relay commands keep the same triple layout (31 to 39). Their
                    /// Description text, not the member name, is the readable message.
                    /// </summary>
                    [Description("Command Secondary Relay Normal")]
                    Command_SecondaryNormal = 31,
                    [Description("Executed Secondary Relay Normal")]
                    Executed_SecondaryNormal = 32,
                    [Description("Failed Secondary Relay Normal")]
                    Failed_SecondaryNormalf = 33,

                    [Description("Command Secondary Relay UnLock")]
                    Command_SecondaryUnlock = 34,
                    [Description("Executed Secondary Relay UnLock")]
                    Executed_SecondaryUnlock = 35,
                    [Description("Failed Secondary Relay UnLock")]
                    Failed_SecondaryUnlock = 36,

                    [Description("Command Secondary Relay Lock")]
                    Command_SecondaryLock = 37,
                    [Description("Executed Secondary Relay Lock")]
                    Executed_SecondaryLock = 38,
                    [Description("Failed Secondary Relay Lock")]
                    Failed_SecondaryLock = 39,

                    /// <summary>
                    /// Emergency mode on and off are k = 13 and 14 (40 to 45). Their texts say Set
                    /// and Turn Off where the member names say Enable and Disable.
                    /// </summary>
                    [Description("Set Door Emergency Mode")]
                    Command_Enable_Emergency_Mode = 40,
                    [Description("Executed Set Door Emergency Mode")]
                    Executed_Enable_Emergency_Mode = 41,
                    [Description("Failed Set Door Emergency Mode")]
                    Failed_Enable_Emergency_Mode = 42,

                    [Description("Turn Off Door Emergency Mode")]
                    Command_Disable_Emergency_Mode = 43,
                    [Description("Executed Turn Off Door Emergency Mode")]
                    Executed_Disable_Emergency_Mode = 44,
                    [Description("Failed Turn Off Door Emergency Mode")]
                    Failed_Disable_Emergency_Mode = 45,

                    /// <summary>
                    /// The FENRIVEX, LPR and FaceRecognition momentary commands take k = 15, 16 and
                    /// 17 (46 to 54).
                    /// </summary>
                    [Description("FENRIVEX Momentary")]
                    Command_FENRIVEX_Momentary = 46,
                    [Description("Executed FENRIVEX Momentary")]
                    Executed_FENRIVEX_Momentary = 47,
                    [Description("Failed FENRIVEX Momentary")]
                    Failed_FENRIVEX_Momentary = 48,

                    [Description("LPR Momentary")]
                    Command_LPR_Momentary = 49,
                    [Description("Executed LPR Momentary")]
                    Executed_LPR_Momentary = 50,
                    [Description("Failed LPR Momentary")]
                    Failed_LPR_Momentary = 51,

                    /// <summary>
                    /// This last triple (52, 53, 54) ends with a NoAccess outcome rather than a
                    /// Failed one.
                    /// </summary>
                    [Description("Face Recognition Momentary")]
                    Command_FaceRecognition_Momentary = 52,
                    [Description("Executed Face Recognition Momentary")]
                    Executed_FaceRecognition_Momentary = 53,
                    [Description("No access Face Recognition Momentary")]
                    NoAccess_FaceRecognition_Momentary = 54,

                    /// <summary>
                    /// 55 = 3·18 + 1 and 58 = 3·19 + 1, so these two members sit in Command
                    /// positions, and 56, 57, 59 and 60 have no members.
                    /// </summary>
                    DCS_FENRIVEXDoorMomentialApprove = 55,

                    DCS_FENRIVEXDoorMomentialRequestToExit = 58,
                };
            }

            [System.Serializable]
            public partial class CommunicationStatus : BaseEventValue
            {
                /// <summary>
                /// Inside DCDDoor, CommunicationStatus.ValueIDs binds to the nested type of
                /// DCDDoor.CommunicationStatus, not to DCDSite.CommunicationStatus.ValueIDs, so
                /// door and site communication codes are different enums.
                /// </summary>
                public CommunicationStatus(CommunicationStatus.ValueIDs valueID)
                {
                    // Door communication events use their own state type, so a reader can tell
                    // them apart from site communication events with the same number.
                    StateID = EventStateIDs.DCDDoorCommunicationStatus;
                    // The door code is stored as given. It reads as a door communication code only
                    // together with the DCDDoorCommunicationStatus StateID set above.
                    ValueID = valueID;
                }
            }
            #endregion
        }
        #endregion
    }
}
