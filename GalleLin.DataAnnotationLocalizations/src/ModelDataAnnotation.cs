/*
 * Keeps the English wording of field labels, screen and report titles, option names, command
 * names, status texts and validation messages as public string constants, grouped loosely by
 * #region. There is no method, no state and no call order: every member is a const string,
 * implicitly static, reached through the type name, and its value is copied into each compiled
 * caller. A handful of entries are composite-format templates whose numbered placeholders must be
 * filled by a formatting call before display, while all others are plain text. Many distinct names
 * share identical text, so the constant's name, not its value, identifies an entry.
 */
namespace GalleLin.DataAnnotationLocalizations
{
    /// <summary>
    /// Every member is const and therefore implicitly static, so nothing here needs an instance;
    /// callers write ModelDataAnnotation.Password rather than creating the class. Const values are
    /// embedded into the compiled caller, so a changed string reaches another assembly only after
    /// that assembly is rebuilt. Renaming a constant breaks every reference to it, while changing
    /// its text breaks none. Because they are constants, the values can also be passed as attribute
    /// arguments, which a static readonly field could not.
    /// </summary>
    public class ModelDataAnnotation
    {
        /// <summary>
        /// Plain label text with no braces, so a composite formatter returns it unchanged, since
        /// only brace-enclosed indexes are substituted. The same holds for every other label in
        /// this class that contains no braces.
        /// </summary>
        public const string CompanyName = "Company Name";

        public const string LoginName = "Login Name";

        public const string Password = "Password";

        /// <summary>
        /// Composite format with a single placeholder. string.Format(RequiredAttributeErrorMessage,
        /// LoginName) yields "The Login Name field is required.", with the label text replacing
        /// {0}. A format call that supplies no argument for {0} throws FormatException. Any literal
        /// brace added to this text must be doubled as {{ or }} to survive formatting.
        /// </summary>
        public const string RequiredAttributeErrorMessage = "The {0} field is required.";

        public const string ConfirmPassword = "Confirm Password";

        public const string NewPassword = "NewPassword";

        /// <summary>
        /// A complete sentence with no placeholder, so the same wording appears whichever pair of
        /// fields disagrees. Contrast RequiredAttributeErrorMessage, which names the failing field
        /// through {0}.
        /// </summary>
        public const string ConfirmPasswordError = "The passwords you typed do not match";

        public const string OldPassword = "Old Password";

        /// <summary>
        /// Fixed message without a placeholder, unlike RequiredAttributeErrorMessage. It names the
        /// token in its own words, so it reads the same whatever label the token field displays.
        /// </summary>
        public const string TFAViewRequiredErrorMessage = "Verification Token is required";

        public const string TFAViewToken = "Enter Verification Token from Google Authenticator";

        public const string TFAViewQrCodeVisible = "QR Code for Google Authenticator";

        #region Schedule/Task

        /// <summary>
        /// Only the first block of this region carries the Schedule_ prefix; entries from AllMonths
        /// onward sit in the same #region without it. #region lines are source-only markers with no
        /// effect on compiled output, so neither the region nor the prefix reliably finds every
        /// schedule-related string.
        /// </summary>
        public const string Schedule_StartAt = "Start At";

        public const string Schedule_DeleteOnSuccess = "Delete on success";

        public const string Schedule_RecurrenceType = "Recurrence Type";

        public const string Schedule_Day = "Day";

        public const string Schedule_DayOfWeek = "Day of week";

        public const string Schedule_Month = "Month";

        public const string Schedule_StartDate = "Start date";

        public const string Schedule_EndDate = "End date";

        public const string Schedule_NoEndDate = "No end date";

        public const string Schedule_DayOfMonth = "Day of Month";

        public const string Schedule_AtTime = "At time";

        public const string Schedule_StartingAt = "Starting at";

        public const string Schedule_EndingAt = "Ending at";

        public const string Schedule_Occur = "Occur";

        public const string Schedule_ScheduleType = "Schedule Type";

        public const string Schedule_Enabled = "Task Enabled";

        public const string AllMonths = "All Months";

        /// <summary>
        /// First through Fifth, together with Last declared further down, are separate strings, not
        /// enum members, so they carry no numeric order at runtime. Five ordinals are enough to
        /// name any occurrence of a weekday within a month: a 31-day month is four full weeks plus
        /// three days, so no weekday occurs more than five times.
        /// </summary>
        public const string First = "First";

        public const string Second = "Second";

        public const string Third = "Third";

        public const string Fourth = "Fourth";

        public const string Fifth = "Fifth";

        /// <summary>
        /// Interval wording only. None of these three carries a placeholder, so any count of hours
        /// or minutes, or the single time for OnceAt, has to be shown as separate text next to the
        /// label.
        /// </summary>
        public const string EveryHours = "Every Hours";

        public const string EveryMinutes = "Every Minutes";

        public const string OnceAt = "Once At";

        public const string Name = "Name";

        public const string Description = "Description";

        public const string MasterAccessLevelAllowed = "Master Access Level Allowed";

        /// <summary>
        /// Four file-format labels. The text names the separator in words only; no separator
        /// character is stored here, and the last entry names a spreadsheet file rather than a
        /// delimiter. The constant name Semicolon drops the word "delimited" that its text keeps.
        /// </summary>
        public const string CommaDelimited = "Comma delimited";

        public const string TabDelimited = "Tab delimited";

        public const string Semicolon = "Semicolon delimited";

        public const string Excel = "Excel file";

        public const string LogFolder = "Log Folder";

        public const string HotFolder = "Hot Folder";

        public const string CompleteFolder = "Complete Folder";

        public const string ImageFolder = "Image Folder";

        public const string SignatureFolder = "Signature Folder";

        public const string FileMask = "Data file extension mask";

        public const string FileFormat = "File Format";

        /// <summary>
        /// Identical text to FieldHeaders, declared separately. A comparison by value cannot tell
        /// which of the two produced a string, and editing one leaves the other unchanged, so both
        /// must be edited together if their wording is meant to stay the same.
        /// </summary>
        public const string HeaderIncluded = "Field headers are included in file";

        /// <summary>
        /// Close in wording to Schedule_Enabled ("Task Enabled") but a separate constant with
        /// different text. Changing one label leaves the other as it was.
        /// </summary>
        public const string IsTaskEnabled = "Is Task Enabled";

        /// <summary>
        /// The three import-mode labels each state what happens to both matched and unmatched
        /// records. OnlyInsert skips matched records and adds new ones, OnlyUpdate updates matched
        /// records and adds none, and UpdateAndInsert does both. These are labels only: this class
        /// enforces none of the rules its text describes.
        /// </summary>
        public const string OnlyInsert = "Do not update matched records - add new only";

        public const string OnlyUpdate = "Only update matched records - do not add new";

        public const string UpdateAndInsert = "Update existing records when matched - plus add new";

        public const string ImportRules = "Data import rules";

        public const string ImportNewDropDownEntries = "Import unknown drop down entries";

        public const string AllowDelete = "Allow delete functionality";

        public const string DontReplaceAccessLevel = "Add access level to first available position";

        public const string AllowLogging = "Allow write events to event log";

        public const string FileNamePrefix = "File Name Prefix";

        public const string IncludeImages = "Include Images";

        public const string FieldHeaders = "Field headers are included in file";

        public const string SourceFile = "Data source file";

        public const string ExportFileFormat = "Export file format";

        public const string IncludeAssociatedImages = "Include associated images";

        public const string ImportFileName = "Import file format";

        public const string SearchText = "Search text";

        public const string MaxRecord = "Maximum records to return";

        #endregion

        /// <summary>
        /// Undefined and Unknown, declared in the status region, are different constants with
        /// different text, so a comparison against one never matches the other.
        /// </summary>
        public const string Undefined = "Undefined";

        /// <summary>
        /// ObjectType_ entries give the singular display name of each kind of object. The plural
        /// headings for many of the same kinds sit in the UI_ region, for example ObjectType_Tenant
        /// "Tenant" against UI_Tenants "Tenants". ObjectType_Cardholder has exactly the same text
        /// as the unprefixed Cardholder constant, so a lookup by text alone cannot tell which one
        /// was meant.
        /// </summary>
        public const string ObjectType_DCDSite = "DCD Site";
        public const string ObjectType_DCDDoor = "DCD Door";
        public const string ObjectType_DCDElevator = "DCD Elevator";
        public const string ObjectType_DCDFloor = "DCD Floor";
        public const string ObjectType_DCDRcd = "DCD RCD";
        public const string ObjectType_DCDRcdRelay = "DCD RCD Relay";
        public const string ObjectType_DCDElevatorCar = "DCD Elevator Car";
        public const string ObjectType_DCDDoorAlarm = "DCD Door Alarm";
        public const string ObjectType_TimePeriod = "Time Period";
        public const string ObjectType_Tenant = "Tenant";
        public const string ObjectType_Holiday = "Holiday";
        public const string ObjectType_Group = "Group";
        public const string ObjectType_Cardholder = "Cardholder";
        public const string ObjectType_CardFormat = "Card Format";
        public const string ObjectType_AccessLevel = "Access Level";
        public const string ObjectType_Operator = "Operator";
        public const string ObjectType_System = "System";
        public const string ObjectType_RoutingTemplate = "Routing Template";
        public const string ObjectType_DCDElevatorAlarm = "DCD Elevator Alarm";
        public const string ObjectType_AuditEvent = "Audit Event";
        /// <summary>
        /// The doubled backslash is a C# escape, so the runtime text holds a single backslash:
        /// Alarm\Event Definition. UI_AlarmEventDefinition uses a forward slash instead, so the two
        /// strings never compare equal even though they read alike.
        /// </summary>
        public const string ObjectType_AlarmEventDefinition = "Alarm\\Event Definition";
        public const string ObjectType_BioEntryReader = "BioEntry Reader";

        /// <summary>
        /// From here the object kinds are grouped by hardware family, each text giving the family
        /// name followed by the kind, with families separated only by blank lines. In most families
        /// the controller or panel entry comes first and its doors, readers, zones or other
        /// children follow. Some families start with a schedule or a config entry instead.
        /// </summary>
        public const string ObjectType_AssaAbloyController = "Assa Abloy Controller";
        public const string ObjectType_AssaAbloyReader = "Assa Abloy Reader";
        public const string ObjectType_AssaAbloyDoor = "Assa Abloy Door";
        public const string ObjectType_AssaAbloyMagCardField = "Assa Abloy MagCard Field";
        public const string ObjectType_AssaAbloySchedule = "Assa Abloy Schedule";

        public const string ObjectType_VingCardController = "Ving Card Controller";
        public const string ObjectType_VingCardDoor = "Ving Card Door";
        public const string ObjectType_VingCardEncoder = "Ving Card Encoder";

        public const string ObjectType_SaltoController = "Salto Controller";
        public const string ObjectType_SaltoDoor = "Salto Door";
        public const string ObjectType_SaltoEncoder = "Salto Encoder";

        public const string ObjectType_CCTVCamera = "CCTV Camera";

        public const string ObjectType_DMPPanel = "DMP Panel";
        public const string ObjectType_DMPZone = "DMP Zone";
        public const string ObjectType_DMPArea = "DMP Area";

        public const string ObjectType_AllegionController = "Allegion Controller";
        public const string ObjectType_AllegionPIM = "Allegion PIM";
        public const string ObjectType_AllegionDoor = "Allegion Door";

        public const string ObjectType_MercuryController = "Mercury Controller";
        public const string ObjectType_MercurySio = "Mercury Sio";
        public const string ObjectType_MercuryDoor = "Mercury Door";
        public const string ObjectType_MercuryReader = "Mercury Reader";
        public const string ObjectType_MercuryInput = "Mercury Input";
        public const string ObjectType_MercuryOutput = "Mercury Output";
        public const string ObjectType_MercuryElevator = "Mercury Elevator";
        public const string ObjectType_MercuryRegion = "Mercury Region";
        public const string ObjectType_MercuryFloor = "Mercury Floor";

        public const string ObjectType_Intercom2N = "2N Intercom";

        public const string ObjectType_AtmaSchedule = "Atma Schedule";
        public const string ObjectType_AtmaHoliday = "Atma Holiday";
        public const string ObjectType_AtmaSite = "Atma Site";

        public const string ObjectType_OMController = "Object Management Controller";
        public const string ObjectType_AtmaBin = "Atma Bin";
        public const string ObjectType_OMReader = "Object Management Reader";

        public const string ObjectType_OdroidController = "Odroid Controller";
        public const string ObjectType_OdroidDoor = "Odroid Door";
        public const string ObjectType_OdroidDoorAlarm = "Odroid Door Alarm";

        public const string ObjectType_MqttController = "Mqtt Controller";
        public const string ObjectType_MqttTrigger = "Mqtt Trigger";
        public const string ObjectType_MqttDoor = "Mqtt Door";

        public const string ObjectType_BoschIntrusionController = "Bosch Intrusion Controller";
        public const string ObjectType_BoschIntrusionArea = "Bosch Intrusion Area";

        public const string ObjectType_BoschCCTV = "Bosch CCTV";

        public const string ObjectType_MobileLockOneConfig = "MobileLockOne Config";
        public const string ObjectType_MobileLockOneGateway = "MobileLockOne Gateway";
        public const string ObjectType_MobileLockOneLock = "MobileLockOne Lock";
        public const string ObjectType_MobileLockOneController = "MobileLockOne Controller";

        public const string ObjectType_LanlatoConfig = "Lanlato Config";
        public const string ObjectType_LanlatoHub = "Lanlato Hub";
        public const string ObjectType_LanlatoLock = "Lanlato Lock";

        #region View Model Strings

        /// <summary>
        /// Person-name labels for the view-model region. The middle-name label, MidName, is
        /// declared much further down, so the three name parts are not contiguous in the source.
        /// </summary>
        public const string FirstName = "First Name";
        public const string LastName = "Last Name";
        public const string Comment = "Comment";

        public const string EmployeeType = "Employee type";
        public const string EmployeeID = "Employee ID";

        #endregion

        /// <summary>
        /// Category words with no prefix. Cardholder repeats ObjectType_Cardholder and All repeats
        /// Filter_All exactly, so two different constants can render identically. Select by
        /// constant name, not by comparing display text, wherever the distinction matters.
        /// </summary>
        public const string Cardholder = "Cardholder";
        public const string Visitor = "Visitor";
        public const string Car = "Car";
        public const string Property = "Property";
        public const string All = "All";
        public const string Other = "Other";


        #region UI Strings

        /// <summary>
        /// UI_ entries are plural screen or menu headings. Several names do not match their text:
        /// UI_CompanyInfo reads "Product Registration", UI_SCUConfigure reads "Add New Site" and
        /// UI_OperatorRights reads "Operator Levels". To locate a heading seen on screen, search
        /// for the displayed words rather than guessing the constant name.
        /// </summary>
        public const string UI_Cardholders = "Cardholders";
        public const string UI_CardFormats = "Card Formats";
        public const string UI_TimePeriods = "Time Periods";
        public const string UI_Holidays = "Holidays";
        public const string UI_AccessLevels = "Access Levels";
        public const string UI_Groups = "Groups";
        public const string UI_OperatorDefinedFields = "Operator Defined Fields";
        public const string UI_CustomFields = "Cardholder Custom Fields Setup";
        public const string UI_Operators = "Operators";
        public const string UI_OperatorRights = "Operator Levels";
        public const string UI_ThreatLevels = "Current Threat Levels";
        public const string UI_Tenants = "Tenants";
        public const string UI_Sites = "Sites";
        public const string UI_Doors = "Doors";
        public const string UI_ECU = "ECU";
        public const string UI_Floors = "Floors";
        public const string UI_RCD = "RCD";
        public const string UI_RCDRelay = "RCD Relay";
        public const string UI_ElevatorCars = "Elevator Cars";
        public const string UI_DropDownEntries = "Drop-Down Entries";
        public const string UI_RoutingTemplates = "Routing Templates";
        public const string UI_ControllerOwnerID = "Controller Owner ID";
        public const string UI_EMailSettings = "E-Mail settings";
        public const string UI_EventAlarmMessages = "Alarm Action Message";
        public const string UI_AcknowledgementTemplates = "Acknowledgement Templates";
        public const string UI_OperatorControl = "Operator Control";
        public const string UI_HotCommands = "Hot Commands";
        public const string UI_HisLogSettings = "Historical Log Settings";
        public const string UI_CompanyInfo = "Product Registration";
        public const string UI_CustomerSettings = "Customer Settings";
        public const string UI_FoldersConfiguration = "Folders Configuration";
        public const string UI_RestartCommunicators = "Restart Communicators";
        public const string UI_RestartServices = "Restart Services";
        public const string UI_Reports = "Reports";
        public const string UI_OperatorCommandSchedule = "Operator Command Schedule";
        public const string UI_DatabaseBackup = "Database Backup Schedule";
        public const string UI_DatabaseRestore = "Database Restore";
        public const string UI_CardholdersSearch = "Cardholders Search";
        public const string UI_CardholdersExport = "Cardholders Export";
        public const string UI_CardholdersTemplate = "Cardholder Templates";
        public const string UI_LicensingSupport = "Licensing Support";
        public const string UI_ComponentVersions = "Component Versions";
        public const string UI_DeviceMap = "Device Map";
        public const string UI_EventsForCardsExpiration = "Events for Card Expiration";
        public const string UI_OperatorEventFilter = "Operator Event Filters";
        public const string UI_EventGridColors = "Event Grid Colors Schemes";
        public const string UI_OperatorGroupedSchedule = "Grouped Command Schedules";
        public const string UI_FloorsMap = "Floor Maps";
        public const string UI_BioEntryReaderSettings = "BioEntry Reader Settings";
        public const string UI_HistoricalLog = "Historical Log";
        public const string UI_AlarmSounds = "Alarm Sounds";
        /// <summary>
        /// UI_Controllers, UI_ObjectManagementControllers and Global_Controllers all hold
        /// "Controllers", so three distinct constants display the same word. Editing one of them
        /// changes only that constant's text; the other two keep the old wording.
        /// </summary>
        public const string UI_Controllers = "Controllers";
        public const string UI_Readers = "Readers";
        public const string UI_AssaAbloyMagCardFields = "Assa Abloy MagCard Fields";
        public const string UI_ThreatLevelSettings = "Threat Levels Settings";
        public const string UI_ThreatLevelAlarmCards = "Threat Level Alarm Cards";
        public const string UI_AlarmEventDefinition = "Alarm/Event Definition";
        public const string UI_CardholdersImport = "Cardholders Import";
        public const string UI_CardsViewConfig = "Cards View Configuration";
        public const string UI_ActiveOperators = "Active Operators";
        public const string UI_SCUConfigure = "Add New Site";
        public const string UI_FavoriteDevices = "Favorite Devices";
        public const string UI_CctvSettings = "CCTV Settings";
        public const string UI_CctvCameras = "CCTV Cameras";
        public const string UI_DMP = "DMP";
        /// <summary>
        /// The ampersand is a literal character here, as in the other entries that contain one. If
        /// the text is written into HTML or XML markup, it has to be encoded as &amp;amp;, or the
        /// parser reads it as the start of an entity.
        /// </summary>
        public const string UI_MusterTrac = "Time & Attendance Reports";
        public const string UI_Badging = "Badging";
        public const string UI_AssaAbloyControllers = "Assa Abloy Controllers";
        public const string UI_AssaAbloyReaders = "Assa Abloy Readers";
        public const string UI_AssaAbloyDoors = "Assa Abloy Doors";
        public const string UI_AssaAbloySchedules = "Assa Abloy Schedules";
        public const string UI_VingCardControllers = "Ving Card Controllers";
        public const string UI_VingCardDoors = "Ving Card Doors";
        public const string UI_SaltoControllers = "Salto Controllers";
        public const string UI_SaltoDoors = "Salto Doors";
        public const string UI_AllegionControllers = "Allegion Controllers";
        public const string UI_AllegionPIMs = "Allegion PIMs";
        public const string UI_AllegionDoors = "Allegion Doors";
        public const string UI_AlarmExternalCommand = "Alarm External Commands";
        public const string UI_MercuryControllers = "Mercury Controllers";
        public const string UI_MercuryReaders = "Mercury Readers";
        public const string UI_MercuryReaderTechnologies = "Mercury Reader Technologies";
        public const string UI_MercuryOutputs = "Mercury Outputs";
        public const string UI_MercuryInputs = "Mercury Inputs";
        public const string UI_MercuryDoors = "Mercury Doors";
        public const string UI_MercuryElevators = "Mercury Elevators";
        public const string UI_MercuryRegions = "Mercury Regions";
        public const string UI_FENRIVEXDoors = "FENRIVEX Doors";
        public const string UI_Dashboard = "Dashboard";
        public const string UI_Intercom2N = "2N Intercoms";
        public const string UI_ThreatLevelEventTriggers = "Threat Level Event Triggers";
        public const string UI_VisitorsBlocked = "Blocked Visitors";
        public const string UI_AutoImporConfig = "Auto Import Configuration";
        public const string UI_AtmaSchedules = "Atma Schedules";
        public const string UI_AtmaHolidays = "Atma Holidays";
        public const string UI_AtmaSites = "Atma Sites";
        public const string UI_EndUserPortalRegistration = "End User Portal Registration";
        public const string UI_Visitors = "Visitors";
        public const string UI_Cars = "Cars";
        public const string UI_Intercom2NCardholderFloors = "2N Intercom Cardholder Floors";
        public const string UI_BatchAdding = "Cardholder Batch Adding";
        public const string UI_ObjectManagementControllers = "Controllers";
        public const string UI_ObjectProperties = "Objects";
        public const string UI_AtmaBins = "Atma Bins";
        public const string UI_AdvancedOperatorCommands = "Advanced Operator Commands";
        public const string UI_Intercom2NCardholderFields = "2N Intercom Cardholder Fields";
        public const string UI_OdroidControllers = "Odroid Controllers";
        public const string UI_OdroidDoors = "Odroid Doors";
        public const string UI_MqttControllers = "Mqtt Controllers";
        public const string UI_MqttDoors = "Mqtt Doors";
        public const string UI_MqttTriggers = "Mqtt Triggers";
        public const string UI_BoschIntrusionControllers = "Bosch Intrusion Panels";
        public const string UI_BoschIntrusionAreas = "Bosch Intrusion Areas";
        public const string UI_BoschCCTV = "Bosch CCTV";
        public const string UI_CustomCardholdersSearchSettings = "Custom Cardholders Search Settings";
        public const string UI_DornemexClips = "DORNEMEX CCTV Clips";
        public const string UI_DornemexRecords = "DORNEMEX CCTV Records";
        public const string UI_CardholdersDelete = "Batch Cardholders Delete";
        public const string UI_MobileLockOneConfiguration = "MobileLockOne Configuration";
        public const string UI_MobileLockOneGateways = "MobileLockOne Gateways";
        public const string UI_MobileLockOneLocks = "MobileLockOne Locks";
        public const string UI_DornemexFaceRecognitionSettings = "DORNEMEX Face Recognition Settings";
        public const string UI_TableauSettings = "Tableau Settings";
        public const string UI_TableauReports = "Tableau Reports";
        public const string UI_DbTools = "Database Tools";
        public const string UI_LanlatoConfiguration = "Lanlato Configuration";
        public const string UI_LanlatoHubs = "Lanlato Hubs";
        public const string UI_LanlatoLocks = "Lanlato Locks";
        public const string UI_DataCharts = "Data Charts";
        #endregion

        /// <summary>
        /// Last completes the ordinal set begun by First through Fifth. The twelve month names
        /// follow in calendar order, but string constants have no underlying number the way enum
        /// members do, so January is not 1 here. No month number can be derived from these values.
        /// </summary>
        public const string Last = "Last";
        public const string January = "January";
        public const string February = "February";
        public const string March = "March";
        public const string April = "April";
        public const string May = "May";
        public const string June = "June";
        public const string July = "July";
        public const string August = "August";
        public const string September = "September";
        public const string October = "October";
        public const string November = "November";
        public const string December = "December";


        /// <summary>
        /// Listed Sunday first, the same order as System.DayOfWeek, which runs from Sunday = 0 to
        /// Saturday = 6. As strings these carry no number, so matching a DayOfWeek value to its
        /// label takes an explicit mapping.
        /// </summary>
        public const string Sunday = "Sunday";
        public const string Monday = "Monday";
        public const string Tuesday = "Tuesday";
        public const string Wednesday = "Wednesday";
        public const string Thursday = "Thursday";
        public const string Friday = "Friday";
        public const string Saturday = "Saturday";
        /// <summary>
        /// AllDays and MondayFriday name sets of days rather than single days. MondayFriday covers
        /// five days, Monday through Friday inclusive, with the two ends joined by a hyphen.
        /// AllDays ("All Days") and AllDay ("All Day"), declared near the holiday strings, differ
        /// by one letter and are not interchangeable.
        /// </summary>
        public const string AllDays = "All Days";
        public const string MondayFriday = "Monday-Friday";


        /// <summary>
        /// Six service titles. The text of the first five begins with the same two-word prefix and
        /// the sixth does not, so code that matches on that prefix finds only five of them.
        /// </summary>
        public const string UltraScheduler = "Millennium Ultra Scheduler";
        public const string UltraControllerManager = "Millennium Ultra Controller Manager";
        public const string UltraRoutingManager = "Millennium Ultra Routing Manager";
        public const string W3SVC = "Millennium Ultra Web Service";
        public const string UltraExTaskManager = "Millennium Ultra ExTask Manager";
        public const string UltraTellusConfiguration = "Tellus Configuration";

        /// <summary>
        /// Six threat-level words: Normal, then five colours. As strings they carry no rank, and an
        /// ordinal sort puts them in the order Blue, Green, Normal, Orange, Red, Yellow, which is
        /// not the declared order. ThreatNormal's text also equals Command_Door_Normal and
        /// Command_Output_Normal.
        /// </summary>
        public const string ThreatNormal = "Normal";
        public const string ThreatGreen = "Green";
        public const string ThreatBlue = "Blue";
        public const string ThreatYellow = "Yellow";
        public const string ThreatOrange = "Orange";
        public const string ThreatRed = "Red";

        #region Global Strings

        /// <summary>
        /// Global_ entries are plural category nouns. Global_Cardholders, UI_Cardholders and
        /// Report_Cardholders all hold "Cardholders", and Global_Doors and UI_Doors both hold
        /// "Doors". Each must be changed separately if one context needs different wording.
        /// </summary>
        public const string Global_Controllers = "Controllers";
        public const string Global_Doors = "Doors";
        public const string Global_Elevators = "Elevators";
        public const string Global_Readers = "Readers";
        public const string Global_Inputs = "Inputs";
        public const string Global_Outputs = "Outputs";
        public const string Global_Floors = "Floors";
        public const string Global_Cardholders = "Cardholders";
        public const string Global_RCDs = "RCDs";
        public const string Global_ElevatorCars = "Elevator Cars";
        public const string Global_Groups = "Groups";
        public const string Global_DMP = "DMP";
        public const string Global_Intercom2N = "2N Intercom";
        /// <summary>
        /// "Pims" here and the "PIMs" in UI_AllegionPIMs differ only in letter case. An ordinal
        /// comparison treats them as different strings; only a case-insensitive comparison treats
        /// them as equal.
        /// </summary>
        public const string Global_Pims = "Pims";
        public const string Global_BoschIntrusion = "Bosch Intrusion";

        #endregion

        #region Controller and Alarm statuses

        /// <summary>
        /// Unknown and Active are generic status words. Each Alarm_ text joins two states with a
        /// slash, acknowledgement first and signal state second, so Alarm_NotAckedReset reads "Not
        /// Acked/Reset". Alarm_Clear shares "Clear" with command constants further down, so status
        /// text and command text can coincide.
        /// </summary>
        public const string Unknown = "Unknown";

        public const string Active = "Active";

        public const string Alarm_AckedTriggered = "Acked/Triggered";

        public const string Alarm_NotAckedReset = "Not Acked/Reset";

        public const string Alarm_AckedReset = "Acked/Reset";

        public const string Alarm_Clear = "Clear";

        public const string Alarm_ClearAckTimeout = "Clear/Ack Timeout";

        public const string Alarm_Error = "Error";

        #endregion

        /// <summary>
        /// Plain words with no prefix in their text. Several door commands put "Secondary" in front
        /// of a command word, so a substring search for "Secondary" finds those too.
        /// </summary>
        public const string Routing_Primary = "Primary";

        public const string Routing_Secondary = "Secondary";

        #region Component version report strings

        /// <summary>
        /// This region mixes version labels with a retention setting and with the Schedule*
        /// task-kind names, so its title does not describe every entry inside it. Being a #region,
        /// it has no effect on compiled output.
        /// </summary>
        public const string DatabaseVersion = "Database Version";

        public const string SystemVersion = "Millennium Ultra Version";

        /// <summary>
        /// The X in this text is a literal letter, not a composite-format placeholder.
        /// string.Format leaves it as it is, so no day count is ever substituted into this label.
        /// </summary>
        public const string DeleteScheduledReportsOlderThanXDays = "Delete scheduled reports older than X days";

        public const string WebVersion = "Web site version";

        public const string SchedulerVersion = "Scheduler version";

        public const string RoutingManagerVersion = "Routing Manager version";

        public const string ControllerManagerVersion = "Controller Manager version";

        public const string CommunicatorsVersion = "Communicator";

        public const string ExTaskManagerVersion = "ExTask Manager version";

        public const string ExTaskVersion = "External Task";

        public const string DesktopClientVersion = "Desktop Client Version";

        /// <summary>
        /// The Schedule* entries name kinds of scheduled task. None of their texts repeats a
        /// Schedule_ label from the Schedule/Task region, so despite similar names the two groups
        /// are separate sets.
        /// </summary>
        public const string ScheduleDatabaseBackup = "Database Backup";

        public const string ScheduleOperatorCommand = "Operator Command";

        public const string ScheduleReportExecute = "Report Execute";

        public const string ScheduleHistoricalLogArchiving = "Historical Log Archiving";

        public const string ScheduleCCTVCameraSynchronization = "CCTV Camera Synchronization";

        public const string ScheduleNewDateStarted = "New Date Started";
        
        public const string ScheduleSearchChanges = "Cardholder changes searching";

        public const string ScheduleLicenseViolationSearch = "License Violation Search";

        #endregion

        

        #region Audit events strings

        /// <summary>
        /// Filter_All has the same text as All, and Filter_Operators the same as UI_Operators. Only
        /// the Filter_ names keep them apart in code, because they render identically.
        /// </summary>
        public const string Filter_All = "All";

        public const string Filter_Operators = "Operators";

        public const string Filter_AuditEvents = "Audit Events";

        #endregion

        #region report names

        /// <summary>
        /// Report_ entries are report titles. Some share text with UI_ headings: Report_Groups and
        /// UI_Groups are both "Groups", and Report_TimePeriods and UI_TimePeriods are both "Time
        /// Periods". A report and a screen that share a word cannot be told apart by title alone.
        /// </summary>
        public const string Report_AllAccessLevels = "All Access Levels";

        public const string Report_AlarmHistory = "Alarms History";

        public const string Report_CardHistory = "Card History";

        public const string Report_CardholderAccess = "Cardholder Access";

        public const string Report_Cardholders = "Cardholders";

        public const string Report_DoorsConfiguration = "Doors Configuration";

        public const string Report_DoorsStatus = "Doors Status";

        public const string Report_ElevatorsConfiguration = "Elevators Configuration";

        public const string Report_ElevatorsStatus = "Elevators Status";

        public const string Report_EventsReport = "Events Report";

        public const string Report_Holidays = "Holidays";

        public const string Report_InputsConfiguration = "Inputs Configuration";

        public const string Report_InputsStatus = "Inputs Status";

        public const string Report_OutputsConfiguration = "Outputs Configuration";

        public const string Report_OutputsStatus = "Outputs Status";

        public const string Report_TimePeriods = "Time Periods";

        public const string Report_OperatorLevelPrivileges = "Operator Level Privileges";

        public const string Report_OperatorList = "Operators List";

        public const string Report_AlarmRoutingTemplates = "Alarm Routing Templates";

        public const string Report_Groups = "Groups";

        public const string Report_ControllersConfiguration = "Controllers Configuration";

        public const string Report_AlarmsConfiguration = "Alarms Configuration";

        public const string Report_AlarmAcknowledgementTemplates = "Alarm Acknowledgement Templates";

        public const string Report_DoorsWithMoreThanOneAccessLevels = "Doors with more than one Access Level";

        public const string Report_CardsWithOverlappedAccessLevels = "Cards with overlapped Access Levels";

        public const string Report_DCDDoorStatus = "DCD Doors Status";

        public const string Report_DCDECUStatus = "DCD ECUs Status";

        public const string Report_DCDRCDsStatus = "DCD RCDs Status";

        public const string Report_DCDControllersStatus = "DCD Controllers Status";

        public const string Report_Schedules = "Schedules";

        public const string Report_ScheduleByDevices = "Schedules by Devices";

        /// <summary>
        /// The text ends in "by" and has no placeholder, so nothing marks where a qualifier
        /// belongs. string.Format returns it unchanged, and any qualifier has to be joined on as
        /// separate text.
        /// </summary>
        public const string Report_CardholdersBy = "Cardholders by";

        public const string Report_UserbyAccessGroup = "Users by Access Group";

        public const string Report_UserbyAccessPoint = "Users by Access Point";

        public const string Report_DevicesMap = "Devices Map";

        public const string Report_DoorsByTenants = "DCD Doors by Tenant";

        public const string Report_HistoryUserByDateRange = "User History by date range";

        public const string Report_HistoryDoorByDateRange = "DCD Door History by date range";

        public const string Report_HistoryCredentialCodeByDateRange = "Credential Code History by date range";

        public const string Report_HistoryOperatorByDateRange = "Operator History by date range";

        public const string Report_MusterTracAntiPassbackFaultsReport = "Anti-Passback Faults Report";

        public const string Report_MusterTracAttendance = "Attendance";

        /// <summary>
        /// The 16 in this title is literal text, not a format item, so formatting calls never
        /// change it.
        /// </summary>
        public const string Report_MusterTracAttendance16min = "Attendance 16 min";

        public const string Report_MusterTracEmployeesAbsent = "Employees Absent";

        public const string Report_MusterTracEmployeesPresent = "Employees Present";

        public const string Report_MusterTracOvertime = "Employees Overtime";

        public const string Report_MusterTracPunchInOut = "Punch IN-OUT";

        public const string Report_MusterTracTotalTime = "Total Time";

        public const string Report_InactiveUsers = "Inactive Users";

        public const string Report_NotUsedAccessLevels = "Not used Access Levels";

        public const string Report_TimePeriodsUsage = "Time Periods Usage";

        public const string Report_Visitors = "Visitors";

        public const string Report_VisitorsHistoryByDateRange = "Visitor history by date range";

        public const string Report_HistoryElevatorByDateRange = "DCD Elevators history by date range";

        public const string Report_HistoryFloorByDateRange = "DCD Floors history by date range";

        public const string Report_ObjectsByCardholder = "Doors/Floors by Cardholder";

        public const string Report_HistoryAllegionDoorByDateRange = "Allegion Doors History by date range";

        public const string Report_AtmaConfiguration = "Atma Configuration";

        public const string Report_Tenants = "Tenants";

        public const string Report_HistoryAtmaByDateRange = "Atma History by date range";

        public const string Report_AtmaStatus = "Atma Status";

        public const string Report_PMImportCardholdersByDate = "PM: Import Cardholders by date";

        public const string Report_PMImportEventsHistory = "PM: Import Events History";

        public const string Report_ParkingReport = "Parking Report";

        public const string Report_AtmaSchedules = "Atma Schedules";

        public const string Report_CardholdersCustom = "Cardholders (Custom)";

        #endregion

        #region VisitorLimit

        /// <summary>
        /// VisitorLimit_Days has the same text as the unprefixed Days constant declared further
        /// down. They are separate constants, so edits to one do not carry over.
        /// </summary>
        public const string VisitorLimit_Quantity = "Quantity";

        public const string VisitorLimit_Days = "Days";

        #endregion

        /// <summary>
        /// Door, Alarm and Controller also appear as the first word of many FloorMap_ texts below,
        /// such as "Door Opened". The FloorMap_ entries are written out in full rather than built
        /// from these constants, so changing a word here does not change them.
        /// </summary>
        public const string Door = "Door";

        public const string Alarm = "Alarm";

        public const string Controller = "Controller";

        #region FloorMap Strings

        /// <summary>
        /// Every FloorMap_ state comes as a pair: the base text and a twin whose text is the base
        /// text followed by " Selected". For example FloorMap_DoorOpened "Door Opened" pairs with
        /// FloorMap_DoorOpenedSelected "Door Opened Selected". There are 17 such pairs, 34 entries
        /// in all, so a new state should be added with its Selected twin.
        /// </summary>
        public const string FloorMap_DoorUndefined = "Door Undefined";

        public const string FloorMap_DoorUndefinedSelected = "Door Undefined Selected";

        public const string FloorMap_DoorOpened = "Door Opened";

        public const string FloorMap_DoorOpenedSelected = "Door Opened Selected";

        public const string FloorMap_DoorClosed = "Door Closed";

        public const string FloorMap_DoorClosedSelected = "Door Closed Selected";

        public const string FloorMap_DoorOpenedAndLocked = "Door Opened and Locked";

        public const string FloorMap_DoorOpenedAndLockedSelected = "Door Opened and Locked Selected";

        public const string FloorMap_DoorClosedAndLocked = "Door Closed and Locked";

        public const string FloorMap_DoorClosedAndLockedSelected = "Door Closed and Locked Selected";

        public const string FloorMap_DoorOffline = "Door Offline";

        public const string FloorMap_DoorOfflineSelected = "Door Offline Selected";

        public const string FloorMap_AlarmInactive = "Alarm Inactive";

        public const string FloorMap_AlarmInactiveSelected = "Alarm Inactive Selected";

        public const string FloorMap_AlarmActive = "Alarm Active";

        public const string FloorMap_AlarmActiveSelected = "Alarm Active Selected";

        public const string FloorMap_ControllerUndefined = "Controller Undefined";

        public const string FloorMap_ControllerUndefinedSelected = "Controller Undefined Selected";

        public const string FloorMap_ControllerOnline = "Controller Online";

        public const string FloorMap_ControllerOnlineSelected = "Controller Online Selected";

        public const string FloorMap_ControllerOffline = "Controller Offline";

        public const string FloorMap_ControllerOfflineSelected = "Controller Offline Selected";

        /// <summary>
        /// "Cctv Camera" here differs only in letter case from the text of ObjectType_CCTVCamera.
        /// An ordinal comparison treats the two as different strings.
        /// </summary>
        public const string FloorMap_CctvCamera = "Cctv Camera";

        public const string FloorMap_CctvCameraSelected = "Cctv Camera Selected";

        public const string FloorMap_DmpPanel = "DMP Panel";

        public const string FloorMap_DmpPanelSelected = "DMP Panel Selected";

        public const string FloorMap_DmpArea = "DMP Area";

        public const string FloorMap_DmpAreaSelected = "DMP Area Selected";

        public const string FloorMap_DmpAreaArmed = "DMP Area Armed";

        public const string FloorMap_DmpAreaArmedSelected = "DMP Area Armed Selected";

        public const string FloorMap_DmpZone = "DMP Zone";

        public const string FloorMap_DmpZoneSelected = "DMP Zone Selected";

        public const string FloorMap_Floor = "Floor";

        public const string FloorMap_FloorSelected = "Floor Selected";

        #endregion

        #region control strings

        /// <summary>
        /// Command_ texts are the names of operator and system commands. The short ones are generic
        /// words, so the constant name, not the text, identifies the command.
        /// </summary>
        public const string Command_Added = "Added";

        public const string Command_Updated = "Updated";

        public const string Command_Removed = "Removed";

        public const string Command_FullDownload = "Full Download";

        public const string Command_Reset = "Reset";

        /// <summary>
        /// Door command words recur for other targets: "Lock" is also the text of
        /// Command_Floor_Lock and Command_AtmaLock, and "Normal" that of Command_Output_Normal and
        /// ThreatNormal. A lookup from displayed text back to a command is therefore ambiguous.
        /// </summary>
        public const string Command_Door_Normal = "Normal";

        public const string Command_Door_Lock = "Lock";

        public const string Command_Door_Unlock = "Unlock";

        public const string Command_Door_Momentary = "Momentary";

        /// <summary>
        /// The doubled backslash is a C# escape, so the runtime text is Forgive Antipassback\Reset
        /// Last User Count, with one backslash between the two phrases.
        /// </summary>
        public const string Command_Door_Forgive_APB = "Forgive Antipassback\\Reset Last User Count";

        public const string Command_Door_Lockdown = "Lockdown";

        public const string Command_Door_ConditionalLockdown = "Conditional Lockdown";

        public const string Command_Door_UnLockdown = "Unlockdown";

        public const string Command_Door_ToggleOn = "Toggle On";

        public const string Command_Door_ToggleOff = "Toggle Off";

        public const string Command_Output_Activate = "Activate";

        public const string Command_Output_Pulse = "Pulse";

        public const string Command_Output_DeActivate = "Deactivate";

        public const string Command_Output_Normal = "Normal";

        /// <summary>
        /// "None" is also the text of DoorAntiPassbackMode_None, so two unrelated option lists show
        /// the same word.
        /// </summary>
        public const string Command_Floor_None = "None";

        public const string Command_Floor_Lock = "Lock";

        public const string Command_Floor_Unlock = "Unlock";

        public const string Command_Floor_RemoteUnlock = "Remote Unlock";

        public const string Command_Input_Shunt = "Shunt";

        public const string Command_Input_Clear_Shunt = "Clear Shunt";

        public const string Command_Operator_LogMessage = "Log Message";

        public const string Command_Alarm_AlarmAcknowledge = "Alarm Acknowledge";

        public const string Command_Alarm_Delete = "Delete";

        public const string Command_ThreatLevelChanged = "Threat Level Changed";

        public const string Command_RoutingTarget_Download = "Routing Targets Download";

        public const string Command_FirmwareDownload = "Firmware Download";

        public const string Command_CommunicatorsRestart = "Communicators Restart";

        public const string Command_CommunicatorsStop = "Communicators Stop";

        public const string Command_CommunicatorsStart = "Communicators Start";

        public const string Command_GetStatus = "Get Status";

        public const string Command_ExtTasksRestart = "ExTasks Restart";

        public const string Command_ExtTasksStop = "ExTasks Stop";

        public const string Command_ExtTasksStart = "ExTasks Start";

        public const string Command_DcdDeviceSearch = "DCD Device Search";

        public const string Command_AssaAbloyImportReaders = "Assa Abloy Import Readers";

        /// <summary>
        /// These reader commands use bare verbs. "Clear" also appears in Alarm_Clear and
        /// Command_AtmaClear. Enable and Disable differ from the Enabled and Disabled state words
        /// only by the final d, so an ordinal comparison keeps them apart.
        /// </summary>
        public const string Command_AssaAbloyConfirmReader = "Confirm";

        public const string Command_AssaAbloyReader_Enable = "Enable";

        public const string Command_AssaAbloyReader_Disable = "Disable";

        public const string Command_AssaAbloyReader_Clear = "Clear";

        public const string Command_AssaAbloyReader_SetDateTime = "Set DateTime";

        public const string Command_AssaAbloyAccessPoint_Reload = "Reload";

        public const string Command_Door_SecondaryNormal = "Secondary Normal";

        public const string Command_Door_SecondaryUnlock = "Secondary Unlock";

        public const string Command_Door_SecondaryLock = "Secondary Lock";

        public const string Command_Floor_Lockdown = "Lockdown";

        public const string Command_Floor_UnLockdown = "Unlockdown";

        /// <summary>
        /// Unlike the door and floor commands, each text in this group repeats the device prefix
        /// together with the object kind. All eight texts are therefore distinct from one another
        /// and from the door commands.
        /// </summary>
        public const string Command_DMPPanel_Download = "DMP Panel Download";

        public const string Command_DMPArea_Download = "DMP Area Download";

        public const string Command_DMPArea_Synchronize = "DMP Area Synhcronize";

        public const string Command_DMPArea_Arm = "DMP Area Arm";

        public const string Command_DMPArea_Disarm = "DMP Area Disarm";

        public const string Command_DMPZone_Download = "DMP Zone Download";

        public const string Command_DMPZone_ByPass = "DMP Zone ByPass";

        public const string Command_DMPZone_Reset = "DMP Zone Reset";

        public const string Command_AlarmEventDefinitionHotCommands_Changed = "Alarm Event Definition Hot Commands Changed";

        /// <summary>
        /// The set and clear texts are not a one-word swap: one starts "Set", the other "Turn Off",
        /// and both spell out the mode in full. Neither can be built from the other by replacing a
        /// single word.
        /// </summary>
        public const string Command_Enable_Emergency_Mode = "Set Door Emergency Mode";

        public const string Command_Disable_Emergency_Mode = "Turn Off Door Emergency Mode";

        public const string Command_Online = "Set Online";

        public const string Command_Offline = "Set Offline";

        public const string Command_Region_Reset_Count = "Region Reset Count";

        public const string Command_Region_Set_to_Maximum_Count = "Region Set to Maximum Count";

        public const string Command_Cardholder_Active = "Cardholder Active";

        public const string Command_Cardholder_Inactive = "Cardholder Inactive";

        public const string Command_Cardholder_Cardholder_InOut = "Cardholder In/Out";

        /// <summary>
        /// Elevator commands carry the word Elevator in their text, so "Elevator Lock" never
        /// collides with Command_Door_Lock's bare "Lock" when compared by text.
        /// </summary>
        public const string Command_Elevator_Lock = "Elevator Lock";

        public const string Command_Elevator_Normal = "Elevator Normal";

        public const string Command_Elevator_LockOut = "Elevator LockOut";

        public const string Command_Elevator_Unlock = "Elevator Unlock";

        public const string Command_Elevator_Momentary = "Elevator Momentary";

        /// <summary>
        /// Five commands end in Momentary. The door command is that bare word, while the others put
        /// a device word in front of it, so each of the five texts is distinct.
        /// </summary>
        public const string Command_FENRIVEX_Momentary = "FENRIVEX Momentary";

        /// <summary>
        /// These commands reuse generic words: Command_AtmaLock's "Lock" equals the door and floor
        /// Lock texts, and Command_AtmaClear's "Clear" equals the reader Clear. Only the constant
        /// name tells them apart.
        /// </summary>
        public const string Command_AtmaAccess = "Access";

        public const string Command_AtmaOpen = "Open";

        public const string Command_AtmaLock = "Lock";

        public const string Command_Synchronize = "Synchronize";

        public const string Command_AtmaClear = "Clear";

        public const string Command_LPR_Momentary = "LPR Momentary";

        public const string Command_ActivateTrigger = "Activate Trigger";

        public const string Command_FENRIVEX_CardRegistration = "FENRIVEX Card Registration";

        public const string Command_FaceRecognition_Momentary = "Face Recognition Momentary";

        public const string Command_MELLATOR_CreateClip = "Create Clip";

        #endregion

        /// <summary>
        /// Same text as UI_ControllerOwnerID, declared separately, so a heading and a field label
        /// can drift apart if only one of them is edited.
        /// </summary>
        public const string ControllerOwnerID = "Controller Owner ID";

        public const string Site = "Site";

        public const string Number = "Number";

        /// <summary>
        /// "On Line", written as two words, differs from Command_Online's "Set Online", so
        /// searching for one spelling misses the other.
        /// </summary>
        public const string OnLine = "On Line";

        public const string AltTenant = "Visible in Tenant";

        public const string Minutes = "Minutes";

        public const string DoorPin = "Door Pin";

        /// <summary>
        /// Three alarm-supervision mode labels. The ranges are inclusive: 1-4 means four alarms and
        /// 1-7 means seven. The four-state mode adds Open and Shorted to the Trigger and Reset pair
        /// of the two-state modes.
        /// </summary>
        public const string DoorAlarmMode_Alarm_1_4_TwoState = "Supervise Alarms 1-4 with Two States: Trigger/Reset";

        public const string DoorAlarmMode_Alarm_1_7_TwoState = "Supervise Alarms 1-7 with Two States: Trigger/Reset";

        public const string DoorAlarmMode_Alarm_1_7_FourState = "Supervise Alarms 1-7 with Four States: Trigger/Reset/Open/Shorted";

        /// <summary>
        /// Seven anti-passback mode names, starting with None. A substring match on "Entrance"
        /// finds three of them (Entrance, Timed Entrance and Global Entrance), and one on "Exit"
        /// finds two, so match whole strings.
        /// </summary>
        public const string DoorAntiPassbackMode_None = "None";

        public const string DoorAntiPassbackMode_Entrance = "Entrance";

        public const string DoorAntiPassbackMode_Exit = "Exit";

        public const string DoorAntiPassbackMode_TimedEntrance = "Timed Entrance";

        public const string DoorAntiPassbackMode_GlobalEntrance = "Global Entrance";

        public const string DoorAntiPassbackMode_GlobalExit = "Global Exit";

        public const string DoorAntiPassbackMode_TimeOutReset = "Time Out Reset";

        /// <summary>
        /// Eight lock-device type names, starting with Other. LockDeviceType_Other has exactly the
        /// same text as the unprefixed Other constant.
        /// </summary>
        public const string LockDeviceType_Other = "Other";

        public const string LockDeviceType_Cylindrical = "Cylindrical";

        public const string LockDeviceType_Electric_Strike = "Electric Strike";

        public const string LockDeviceType_Lever = "Lever";

        public const string LockDeviceType_Maglock = "Maglock";

        public const string LockDeviceType_Mortise = "Mortise";

        public const string LockDeviceType_Panic_Device = "Panic Device";

        public const string LockDeviceType_Rim_Cylinder = "Rim Cylinder";

        public const string ClockData = "Clock / Data";

        public const string ClockDataInverted = "Clock / Data Inverted";

        /// <summary>
        /// RelayMode_ entries name relay behaviours. ValidUser and AnyUser sit among them without
        /// the prefix. NoAction, AutoActivate and FirstUserAutoActivate, declared later, repeat the
        /// first three RelayMode_ texts exactly, so each of those three words has two constants.
        /// </summary>
        public const string RelayMode_NoAction = "No Action";

        public const string RelayMode_AutoActivate = "Auto Activate";

        public const string RelayMode_FirstUserAutoActivate = "First User Auto Activate";

        public const string ValidUser = "Valid User";

        public const string RelayMode_RejectUser = "Reject User";

        public const string AnyUser = "Any User";

        public const string RelayMode_DualCustody = "Dual Custody";

        /// <summary>
        /// Both texts are identical to door commands: RelayMode_ConditionalLockdown matches
        /// Command_Door_ConditionalLockdown, and RelayMode_Lockdown matches Command_Door_Lockdown
        /// and Command_Floor_Lockdown. A mode and a command cannot be told apart by text.
        /// </summary>
        public const string RelayMode_ConditionalLockdown = "Conditional Lockdown";

        public const string RelayMode_Lockdown = "Lockdown";

        public const string RelayMode_ToggleMode = "Toggle Mode";

        public const string RelayMode_SelectedAlarms = "Selected Alarms";

        public const string RelayMode_MirrorSelectedAlarms = "Mirror Selected Alarms";

        public const string RelayMode_LastPersonOut = "Last Person Out";

        public const string Pin = "Pin";

        public const string ECU = "ECU";

        public const string SecondsActive = "Seconds Active";

        public const string RelayMode = "Relay Mode";

        public const string ActiveTimePeriod = "Active Time Period";

        public const string RCD = "RCD";

        public const string TimeSeconds = "Time (Seconds)";

        /// <summary>
        /// The text is just "Mode", less specific than RelayMode's "Relay Mode". The two constants
        /// are not interchangeable even where both label a relay setting.
        /// </summary>
        public const string RcdRelayMode = "Mode";

        public const string Supervisor = "Supervisor";

        public const string TimeRelease = "Time Release";

        public const string TimeActivation = "Time Activation";

        public const string TimePeriodActivation = "Time Period Activation";

        public const string AlarmLatch = "Alarm Latch";

        public const string FirstEventActivation = "First Event Activation";

        public const string FirstEventRelease = "First Event Release";

        /// <summary>
        /// These three duplicate RelayMode_NoAction, RelayMode_AutoActivate and
        /// RelayMode_FirstUserAutoActivate text for text. Changing one copy leaves the other
        /// untouched.
        /// </summary>
        public const string NoAction = "No Action";

        public const string AutoActivate = "Auto Activate";

        public const string FirstUserAutoActivate = "First User Auto Activate";

        /// <summary>
        /// "Rejected User" differs from RelayMode_RejectUser's "Reject User" by two letters, so a
        /// comparison between them never matches.
        /// </summary>
        public const string RejectedUser = "Rejected User";

        public const string Tenant = "Tenant";

        public const string IPAddress = "IP Address";

        /// <summary>
        /// Fixed message with no placeholder, unlike RequiredAttributeErrorMessage, so the field
        /// name is written into the text itself.
        /// </summary>
        public const string IPAddressRequired = "IP Address is required";

        public const string IPPort = "IP Port";

        public const string TimeZone = "Time Zone";

        public const string MacAddress = "MAC Address";

        /// <summary>
        /// The example in the message has six two-character groups joined by five colons, 17
        /// characters in all (6 × 2 + 5). The pattern lives in the wording only; this constant
        /// checks nothing.
        /// </summary>
        public const string MacAddressWrong = "The field MAC Address must be like 00:00:00:00:00:00";

        public const string UseEncryption = "Use Encryption";

        public const string EncryptionKey = "Encryption Key";

        public const string EncryptionKeyWrong = "Wrong Encryption Key";

        public const string NetECU = "Net ECU";

        public const string AntiPassbackMode = "Anti-passback";

        public const string DayLightSavingEnabled = "Day-light Saving";

        public const string EnableCardTimeExpiration = "Enable card expiration time";

        public const string NotUsed = "Not Used";

        public const string Paired = "Paired";

        public const string Global = "Global";

        public const string CCTVType = "Camera type";

        public const string GroupedToken = "Grouped Token";

        public const string CreateClipOnAlarm = "Create Clip on Alarm";

        public const string IsCloudBased = "Is Cloud Based";

        public const string ServerUrl = "Server Url";

        public const string Login = "Login";

        public const string IntercomEmailField = "Intercom Email Field";

        public const string IntercomPhone = "Intercom Phone # Field";

        public const string IntercomPin = "Intercom Pin Code Field";

        public const string PBXExtention = "PBX Extension # Field";

        public const string Alarms = "Alarms";

        public const string Events = "Events";

        public const string From = "From";

        public const string To = "To";

        public const string TextFilter = "Text filter (log data including)";

        public const string Floor = "Floor";

        public const string ViewName = "View Name";

        public const string ViewNameValidateMessage = "Wrong sql view name";

        /// <summary>
        /// SessionTimeOut and NoSessionTimeOut, declared further down, are separate labels. The
        /// second is not derived from the first, so renaming the setting needs both edited.
        /// </summary>
        public const string SessionTimeOut = "Session Timeout";

        public const string DefaultTimeZone = "Default Time Zone";

        public const string ActivePeriodInDays = "Active period in days";

        public const string CardExpirationDate = "Card Expiration Date";

        public const string SecurityTicket = "Security Ticket";

        /// <summary>
        /// Both retention labels count in months, while DeleteScheduledReportsOlderThanXDays counts
        /// in days. The unit exists only in the wording, so a value shown beside a label has to use
        /// the unit that label names.
        /// </summary>
        public const string DeleteBakupAfter = "Delete database backup files after months";

        public const string DeleteHisLogAfter = "Delete historical log archives after months";

        public const string AutoLicenseUpdateEnabled = "License auto update enabled";

        public const string VisitorTenantsLimit = "Visitor tenant limitation";

        public const string VisitorTenantLimitType = "Visitor tenant limitation type";

        public const string LdapPort = "LDAP port";

        public const string LdapServer = "LDAP server";

        public const string OperatorDomainName = "Domain Name";

        /// <summary>
        /// Five password-policy labels: counts of digits, lower-case letters, upper-case letters
        /// and symbols, plus overall length. PasswordPolicyError, declared later, is one fixed
        /// sentence with no placeholder and does not say which count failed.
        /// </summary>
        public const string DigitsCount = "Digits count";

        public const string LowerCaseCount = "Lower case count";

        public const string UpperCaseCount = "Upper case count";

        public const string SymbolsCount = "Symbols count";

        public const string PasswordLength = "Password length";

        public const string TFARequiredForAllOperators = "Two-factor authentication is required for ALL operators";

        public const string IsFENRIVEXOnline = "FENRIVEX Online";

        public const string FENRIVEXCardholderSyncEnabled = "FENRIVEX Cardholder Synchronization Schedule Enabled";

        public const string Days = "Days";

        public const string Months = "Months";

        public const string Runat = "Run at";

        public const string MailServer = "Mail Server";

        public const string MailServerPort = "Mail Server Port";

        /// <summary>
        /// The bounds are literal text, not placeholders. 65535 is 2^16 − 1, the largest 16-bit
        /// port number, and 0 is left out. If an accepted range ever differs, this wording has to
        /// be edited by hand to match.
        /// </summary>
        public const string MailServerPortRange = "Mail Server Port must be in the range from 1 to 65535";

        public const string SystemEmail = "System E-mail";

        /// <summary>
        /// Fixed wording, unlike EmailValidationErrorMessage further down, which names the failing
        /// field through {0}. The two messages are independent, and neither is built from the
        /// other.
        /// </summary>
        public const string WrongEmail = "Invalid E-mail Address";

        public const string SmtpRequiredAuthentication = "Server requires authentication";

        public const string AccountName = "Account Name";

        public const string UseSsl = "Use secure connection (SSL)";

        public const string SiteName = "Site Name";

        public const string Address1 = "Address 1";

        public const string Address2 = "Address 2";

        public const string City = "City";

        public const string State = "State";

        public const string ZipPostalCode = "Zip / Postal Code";

        public const string Country = "Country";

        /// <summary>
        /// Folder-setting labels; the Path suffix appears only in the names, and no text holds an
        /// actual path. HistoricalLogPath's "Historical Log" equals UI_HistoricalLog, and
        /// ReportsPath's "Reports" equals UI_Reports.
        /// </summary>
        public const string HistoricalLogPath = "Historical Log";

        public const string CardholderImagesPath = "Cardholder Images";

        public const string CardholderSignsPath = "Cardholder Signs";

        public const string FloorImagesPath = "Floor Images";

        public const string ReportsPath = "Reports";

        public const string CCTVArcPath = "CCTV Archive";

        public const string DatabaseBackupPath = "Database Archive";

        public const string Badges = "Badges";

        public const string StartCommand = "Start Command";

        public const string EndCommand = "End Command";

        public const string SiteCode = "Site Code";

        public const string SiteKey = "Site Key";

        /// <summary>
        /// License_ entries name licensable features. Several repeat other texts exactly:
        /// License_ActiveOperators equals UI_ActiveOperators, License_Badging equals UI_Badging,
        /// and License_TimeAndAttendanceReports equals UI_MusterTrac and
        /// Report_TimeAndAttendanceReports.
        /// </summary>
        public const string License_ActiveOperators = "Active Operators";

        public const string License_DCD = "Doors DCD hardware";

        public const string License_Mercury = "Doors Mercury hardware";

        public const string License_Salto = "Doors Salto hardware";

        public const string License_ObjectManagement = "Object Management";

        public const string License_CCTVCameras = "CCTV cameras";

        /// <summary>
        /// Unlike most License_ entries, this one and License_EndDate label dates rather than
        /// features.
        /// </summary>
        public const string License_TechSupport = "Technical Support expiration date";

        public const string License_BioEntry = "BioEntry hardware";

        public const string License_DCDDoorToggleMode = "DCD Doors toggle mode";

        public const string License_AssaAbloy = "Doors Assa Abloy hardware";

        public const string License_VingCard = "Doors Ving Card hardware";

        public const string License_NETDcd2 = "NETDcd-2 Doors hardware";

        public const string License_DMP = "DMP Boards";

        public const string License_Allegion = "Allegion hardware";

        public const string License_ScuLinkBoards = "ScuLink boards";

        public const string License_DcdLinkBoards = "DcdLink boards";
        
        public const string License_Intercom2N = "2N Intercom";
        public const string License_Intercom2NUsers = "2N Intercom Users";

        public const string License_Atma = "Atma";

        public const string License_Odroid = "Odroid Doors hardware";

        public const string License_EndDate = "License End Date";

        public const string License_OdroidDoorToggleMode = "Odroid Doors toggle mode";

        public const string License_Mqtt = "Mqtt";

        public const string License_BoschIntrusion = "Bosch Intrusion";

        public const string License_DCDFloors = "Floors DCD hardware";

        public const string License_MobileLockOne = "Mobile Lock One";

        public const string License_MellaTorFaceRecognitionCameras = "Face Recognition cameras";

        public const string License_DataAnalytics = "Data Analytics";

        public const string License_PushNotifications = "Mobile Push Notifications";

        public const string License_CardsView = "Cards View Interface";

        public const string License_Badging = "Badging";

        public const string License_Tenants = "Tenants";

        public const string License_NewCardholderDownload = "New Cardholder Download";

        public const string License_WebInterface = "Web Interface";

        public const string License_MarchNetworkCCTV = "March Network CCTV";

        public const string License_PropertyManagement = "Property Management";

        public const string License_TFA = "Two-Factor Authentication";
        
        public const string License_MilestoneCCTV = "Milestone CCTV";

        public const string License_FENRIVEX = "Ultra Mobile Credential";

        public const string License_Dashboard = "Dashboard";

        public const string License_Visitors = "Visitors";

        public const string License_TimeAndAttendanceReports = "Time & Attendance Reports";

        public const string License_CardholdersImport = "Cardholders Auto Import";

        public const string License_DigitalWatchDogCCTV = "Digital Watchdog CCTV";

        public const string License_RestAPI = "REST API";

        public const string License_AvigilonCCTV = "Avigilon CCTV";
        public const string License_Tableau = "Tableau integration";

        public const string License_BoschCCTV = "Bosch CCTV";

        public const string License_MellaTor = "DORNEMEX CCTV";

        public const string License_VisitorsTenant = "Visitors Tenant";

        public const string License_SpeechControl = "Speech Control";

        public const string License_DahuaCamera = "Dahua camera integration";

        public const string License_Lanlato = "Lanlato";

        /// <summary>
        /// Inside this class the simple name DateTime refers to the string constant declared here,
        /// not to System.DateTime, because members of the enclosing type are found first. Code
        /// added to this class has to write System.DateTime to reach the type. The doubled
        /// backslash leaves a single backslash at runtime: Date \ Time.
        /// </summary>
        public const string Text = "Text";

        public const string DateTime = "Date \\ Time";

        public const string CheckBox = "Checkbox";

        public const string DropDownBox = "Drop Down Box";

        public const string SystemText = "System Text";

        public const string CompanyFullName = "Company Full Name";

        public const string CompanyShortName = "Company Short Name";

        public const string CompanyPhone = "Company Phone";

        public const string CompanyEmail = "Company E-mail";

        public const string CompanyContactName = "Company Contact Name";

        public const string DealerCompany = "Dealer Company";

        public const string ContactName = "Contact Name";

        public const string DealerEmail = "Dealer E-mail";

        public const string DealerPhone = "Dealer Phone";

        public const string VerticalMarket = "Vertical Market";

        public const string JobTitle = "Job Title";

        public const string Street = "Street";

        public const string Phone = "Phone";

        public const string EMail = "E-Mail";

        /// <summary>
        /// Both texts end with "within" and carry no placeholder, so the duration that completes
        /// the sentence must be shown as separate text.
        /// </summary>
        public const string PrimaryAcknowledgement = "Primary Acknowledgement required within";

        public const string AuxiliaryAcknowledgement = "Each Auxiliary Acknowledgement required within";

        public const string Priority = "Priority";

        public const string Acknowledgements = "Acknowledgements";

        public const string ActiveAlarmClear = "Active Alarm Clear";

        public const string AutoAlarmClear = "Auto Alarm Clear";

        public const string CommentRequired = "Acknowledgement Comment Required";

        public const string AlarmAckMessages = "Select Alarm Action Message";

        /// <summary>
        /// Composite format with one placeholder: string.Format(EmailValidationErrorMessage,
        /// PrimaryEmail) yields "The Primary e-mail field is not a valid e-mail address.".
        /// Formatting without an argument throws FormatException.
        /// </summary>
        public const string EmailValidationErrorMessage = "The {0} field is not a valid e-mail address.";

        public const string AlarmTriggerDelay = "Alarm Trigger Delay";

        public const string InputTimePeriod = "Input Time Period";

        public const string EventName = "Event Name";

        /// <summary>
        /// Three placeholders, all of which must be supplied: string.Format(HisLogContainsEvents,
        /// name, from, to) yields "name - Contains events from from to to". DateTime arguments are
        /// rendered in the current culture's general format unless a specifier such as {1:d} is
        /// added. Passing fewer than three arguments throws FormatException.
        /// </summary>
        public const string HisLogContainsEvents = "{0} - Contains events from {1} to {2}";
        
        public const string Common = "Common";

        public const string CCTV = "CCTV";

        public const string PasswordPolicyError = "Password does not meet password policy";

        public const string PrimaryEmail = "Primary e-mail";

        public const string SecondaryEmail = "Secondary e-mail";

        public const string NoSessionTimeOut = "No Session Timeout";

        public const string IsDomainAccount = "Is domain account";

        public const string NeedChangePassword = "Change password at next logon";

        public const string DisableAlways = "Disable Always time period for this operator";

        public const string EnablePushNotifications = "Enable Mobile Push Notifications";

        public const string OperatorLevel = "Operator Level";

        public const string MaxThreatLevel = "Max Threat Level";

        public const string EventColorScheme = "Event Color Scheme";

        public const string MidName = "Middle Name";

        public const string OperatorFilter = "Event Filter";

        public const string IsGlobalAdmin = "Has access to all tenants";

        public const string MaximumCardholders = "Maximum cardholders";

        public const string AssaAbloyAccessLevelType = "Type (AssaAbloy)";

        public const string HolidayLengthIsBad = "Holiday Length is bad";

        public const string IsEnabled = "Is Enabled";

        public const string AllHolidays = "All Holidays";

        /// <summary>
        /// One placeholder: string.Format(HolidayList, 2) yields "Holiday List 2". The argument is
        /// rendered with its ToString, so any value type or string fills it.
        /// </summary>
        public const string HolidayList = "Holiday List {0}";

        public const string AllDay = "All Day";

        public const string NotificationEmail = "Notification email";

        public const string SelectedReport = "Selected Report";

        /// <summary>
        /// Enabled and Disabled are state words. IsEnabled ("Is Enabled") is a separate label, and
        /// the reader commands Enable and Disable lack the final d, so none of these four texts
        /// compares equal to another.
        /// </summary>
        public const string Enabled = "Enabled";

        public const string Disabled = "Disabled";

        public const string TaskState = "Task state";
        
        public const string SelectedCardholders = "Selected Cardholders";

        public const string AvailableCardholders = "Available Cardholders";

        public const string UILanguage = "UI Language";

        public const string Address = "Address";

        public const string DisplayImageFor = "Display Image for";

        public const string WindowsOnScreen = "Windows on screen";

        /// <summary>
        /// Report category headings. Report_TimeAndAttendanceReports repeats UI_MusterTrac and
        /// License_TimeAndAttendanceReports exactly, so the same words label a category, a screen
        /// and a license feature.
        /// </summary>
        public const string Report_CardholderReports = "Cardholder Reports";

        public const string Report_ConfigurationReports = "Configuration Reports";

        public const string Report_EventReports = "Event Reports";

        public const string Report_StatusReports = "Status Reports";

        public const string Report_TimeAndAttendanceReports = "Time & Attendance Reports";

        public const string Report_VisitorsReports = "Visitors Reports";
        
        public const string License_MultilanguageSupport = "Multilanguage Support";

        public const string License_SingleSignOn = "Single Sign-On";

        #region Service Provider Settings

        /// <summary>
        /// Single sign-on settings labels. The words Url and Address appear in the text only;
        /// nothing here checks that a value entered beside them is a well-formed address.
        /// </summary>
        public const string Sso_LoginEndPoint = "Login End Point";

        public const string Sso_ApplicationID = "Application ID";

        public const string Sso_Certificate = "Certificate";

        public const string Sso_UltraPublicUrl = "Ultra Public Address";

        public const string Sso_ReplyWebUrl = "Reply Url for web";

        public const string Sso_ReplyDesktopUrl = "Reply Url for desktop";

        #endregion

        public const string Letter = "Letter";

        public const string CardFormat = "Card Format";

        public const string CardClass = "Card Class";

        public const string BadgeType = "Badge Type";

        public const string Department = "Department";

        public const string PrimaryLocation = "Primary Location";

        public const string EmployeeClass = "Employee Class";

        public const string ExpirationDate = "Expiration Date";

        public const string IntercomFollowMe = "PBX Follow Me Field";

        /// <summary>
        /// "Holiday Length day" is literal text ending with a singular unit. HolidayLengthIsBad,
        /// declared earlier, is a separate fixed message and does not include this label.
        /// </summary>
        public const string HolidayLength = "Holiday Length day";

        public const string Extended = "Extended";

        /// <summary>
        /// The four lowercase letters "null", not a null reference. NULL == null is false and
        /// string.IsNullOrEmpty(NULL) is false, so code that tests for a missing value does not
        /// treat this constant as missing.
        /// </summary>
        public const string NULL = "null";

    }
}
