/*
 * Numbers every report type with an explicit value and, for most of the lower values, attaches a
 * DataAnnotations Display name and or a NotImplemented mark, which are read by reflection on the
 * enum fields. The report's number, its display text and whether it is marked unavailable are
 * three separate facts, so none can be inferred from another. A second enum holds display labels
 * for report settings, each with a Display name and an explicit value.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common
{
    /// <summary>
    /// The values are explicit. 17 is unused, and Unknown = 0 is the default, marked NotImplemented
    /// with no display name.
    /// </summary>
    public enum ReportTypes
    {
        /// <summary>
        /// A report type that was never assigned reads as this member, which is a different value
        /// from None further down.
        /// </summary>
        [NotImplemented]
        Unknown = 0,

        /// <summary>
        /// The Display text often differs from the member name in spacing and plurals, so
        /// AllAccessLevels shows as "All Access Levels"; a lookup by display text and a lookup by
        /// member name are not interchangeable.
        /// </summary>
        [Display(Name = "All Access Levels")]
        AllAccessLevels = 1,

        [Display(Name = "Alarms History")]
        AlarmHistory = 2,

        /// <summary>
        /// This member carries both a Display name and NotImplemented, like several others here, so
        /// having a display name does not mean a report is available.
        /// </summary>
        [Display(Name = "Card History")]
        [NotImplemented]
        CardHistory = 3,

        [Display(Name = "Cardholder Access")]
        CardholderAccess = 4,

        /// <summary>
        /// Occupancy, like CardViewHistory at 26, has NotImplemented and no Display, so there is no
        /// text to show for it either.
        /// </summary>
        [NotImplemented]
        Occupancy = 5,

        [Display(Name = "Cardholders")]
        Cardholder = 6,

        [Display(Name = "Doors Configuration")]
        DoorConfiguration = 7,

        [Display(Name = "Doors Status")]
        DoorStatus = 8,

        [Display(Name = "Elevators Configuration")]
        ElevatorConfiguration = 9,

        [Display(Name = "Elevators Status")]
        ElevatorStatus = 10,

        [Display(Name = "Events Report")]
        EventReport = 11,

        [Display(Name = "Holidays")]
        Holidays = 12,

        [Display(Name = "Inputs Configuration")]
        InputConfiguration = 13,

        /// <summary>
        /// InputStatus and OutputStatus are marked NotImplemented while InputConfiguration at 13
        /// and OutputConfiguration at 15 are not, so each status and configuration pair is checked
        /// separately.
        /// </summary>
        [NotImplemented]
        [Display(Name = "Inputs Status")]
        InputStatus = 14,

        [Display(Name = "Outputs Configuration")]
        OutputConfiguration = 15,

        [NotImplemented]
        [Display(Name = "Outputs Status")]
        OutputStatus = 16,

        /// <summary>
        /// The number jumps from 16 to 18 here. The unused 17 should not be given to a new type
        /// without checking that no stored 17 exists.
        /// </summary>
        [Display(Name = "Time Periods")]
        TimePeriods = 18,

        [Display(Name = "Operator Level Privileges")]
        OperatorLevelPrivileges = 19,

        [Display(Name = "Operators List")]
        OperatorList = 20,

        [Display(Name = "Alarm Routing Templates")]
        AlarmRoutingTemplate = 21,

        [Display(Name = "Groups")]
        Group = 22,

        [Display(Name = "Controllers Configuration")]
        ControllerConfiguration = 23,

        [Display(Name = "Alarms Configuration")]
        AlarmsConfiguration = 24,

        [Display(Name = "Alarm Acknowledgement Templates")]
        AlarmAcknowledgementTemplate = 25,

        [NotImplemented]
        CardViewHistory = 26,

        [Display(Name = "Doors with more than one Access Level")]
        DoorsWithMoreThanOneAccessLevels = 27,

        [Display(Name = "Cards with overlapped Access Levels")]
        CardsWithOverlappedAccessLevels = 28,

        [Display(Name = "DCD Doors Status")]
        DCDDoorStatus = 29,

        [Display(Name = "DCD ECUs Status")]
        DCDECUStatus = 30,

        [Display(Name = "DCD RCDs Status")]
        DCDRCDStatus = 31,

        [Display(Name = "DCD Controllers Status")]
        DCDControllerStatus = 32,

        [Display(Name = "Tenants")]
        Tenants = 33,

        [Display(Name = "Schedules")]
        Schedule = 34,

        [Display(Name = "Schedules by Devices")]
        ScheduleByDevices = 35,

        /// <summary>
        /// This display text is shown exactly as written.
        /// </summary>
        [Display(Name = "Cardholders by")]
        CardholdersBy = 36,

        [Display(Name = "Users by Access Group")]
        UserbyAccessGroup = 37,

        [Display(Name = "Users by Access Point")]
        UserbyAccessPoint = 38,

        [Display(Name = "Devices Map")]
        DeviceMap = 39,

        /// <summary>
        /// The member name and the display text diverge here: DoorByTenants shows as "DCD Doors by
        /// Tenant". Code that matches on either must use the exact form.
        /// </summary>
        [Display(Name = "DCD Doors by Tenant")]
        DoorByTenants = 40,

        [Display(Name = "User History by date range")]
        HistoryUserByDateRange = 41,

        [Display(Name = "DCD Door History by date range")]
        HistoryDoorByDateRange = 42,

        [Display(Name = "Credential Code History by date range")]
        HistoryCredentialCodeByDateRange = 43,

        [Display(Name = "Operator History by date range")]
        HistoryOperatorByDateRange = 44,

        /// <summary>
        /// The MusterTrac members (45 to 52) have display names that leave out the MusterTrac
        /// prefix.
        /// </summary>
        [Display(Name = "Anti-Passback Faults Report")]
        MusterTracAntiPassbackFaultsReport = 45,

        [Display(Name = "Attendance")]
        MusterTracAttendance = 46,

        [Display(Name = "Attendance 16 min")]
        MusterTracAttendance16min = 47,

        [Display(Name = "Employees Absent")]
        MusterTracEmployeesAbsent = 48,

        [Display(Name = "Employees Present")]
        MusterTracEmployeesPresent = 49,

        [Display(Name = "Employees Overtime")]
        MusterTracOvertime = 50,

        [Display(Name = "Punch IN-OUT")]
        MusterTracPunchInOut = 51,

        [Display(Name = "Total Time")]
        MusterTracTotalTime = 52,

        [Display(Name = "Inactive Users")]
        InactiveUsers = 53,

        [Display(Name = "Not used Access Levels")]
        NotUsedAccessLevels = 54,

        [Display(Name = "Time Periods Usage")]
        TimePeriodsUsage = 55,

        [Display(Name = "Visitors")]
        Visitors = 56,

        [Display(Name = "Visitor history by date range")]
        VisitorsHistoryByDateRange = 57,

        [Display(Name = "DCD Elevators history by date range")]
        HistoryElevatorByDateRange = 58,

        [Display(Name = "DCD Floors history by date range")]
        HistoryFloorByDateRange = 59,

        [Display(Name = "Doors/Floors by Cardholder")]
        ObjectsByCardholder = 60,

        /// <summary>
        /// Every member from 61 to 68 has both a display name and NotImplemented, so this whole run
        /// can be shown by name but is marked unavailable.
        /// </summary>
        [NotImplemented]
        [Display(Name = "Allegion Doors History by date range")]
        HistoryAllegionDoorByDateRange = 61,

        [NotImplemented]
        [Display(Name = "Atma Configuration")]
        AtmaConfiguration = 62,

        [NotImplemented]
        [Display(Name = "Atma History by date range")]
        HistoryAtmaByDateRange = 63,

        [NotImplemented]
        [Display(Name = "Atma Status")]
        AtmaStatus = 64,

        [NotImplemented]
        [Display(Name = "PM: Import Cardholders by date")]
        PMImportCardholdersByDate = 65,

        [NotImplemented]
        [Display(Name = "PM: Import Events History")]
        PMImportEventsHistory = 66,

        [NotImplemented]
        [Display(Name = "Parking Report")]
        ParkingReport = 67,

        [NotImplemented]
        [Display(Name = "Atma Schedules")]
        AtmaSchedules = 68,

        /// <summary>
        /// This is the highest value in use, so the next new report type would take 70.
        /// </summary>
        [Display(Name = "Cardholders (Custom)")]
        CardholdersCustom = 69,
        /// <summary>
        /// The members from 70 to 144 carry no attributes at all, so they have no Display name and
        /// are not marked NotImplemented. They are numbered in the ordinal order of their names,
        /// with upper case before lower case, so CHAccessLevels comes before CardholderBadgesAPB. A
        /// new name placed among them by that order must not shift any existing number.
        /// </summary>
        AccessLevelAssignment = 70,
        AccessLevelAssignmentAnyCH = 71,
        AccessLevelAssignmentCounts = 72,
        /// <summary>
        /// AccessLevels at 73 is a distinct value from AllAccessLevels at 1, so a stored 1 never
        /// reads as AccessLevels.
        /// </summary>
        AccessLevels = 73,
        Alarms = 74,
        AlarmsOperators = 75,
        AtmaFiringLogs = 76,
        AtmaSiteApTrees = 77,
        AtmaTreeParameters = 78,
        AuditConfigurationChanges = 79,
        BadDemServerConfiguration = 80,
        BusinessToBusinessDataSchedule = 81,
        CHAccessLevels = 82,
        CHExceptions = 83,
        CHPoints = 84,
        CardholderBadgesAPB = 85,
        CardholderInactivity = 86,
        CriticalControllerAlarms = 87,
        /// <summary>
        /// The Dcd members from 88 to 102 are separate values from the DCD status and history
        /// reports between 29 and 59 and carry no display text of their own.
        /// </summary>
        DcdAlarmSummary = 88,
        DcdCardholderTransactions = 89,
        DcdControllerAlarmSummaryDetails = 90,
        DcdControllerDiagnosticDetails = 91,
        DcdControllerDiagnosticSummary = 92,
        DcdDriverTransactions = 93,
        DcdFeeDetails = 94,
        DcdFeeSummary = 95,
        DcdRawTransactions = 96,
        DcdSessionSchedule = 97,
        DcdSites = 98,
        DcdSummaryTransactions = 99,
        DcdSupportedProtocols = 100,
        DcdSystemAlarmsComprehensive = 101,
        DcdTransactionTypeSummary = 102,
        DeviceInfo = 103,
        DoorDiagnostic = 104,
        EventLog = 105,
        FloorPresets = 106,
        GatewayInterfacedPointsSchedule = 107,
        GatewayPointSchedule = 108,
        GatewayTables = 109,
        HardwareFirmwareStatus = 110,
        HostElevatorBankExceptions = 111,
        HostFloorExceptions = 112,
        IntegratedGateways = 113,
        MusterTrController = 114,
        /// <summary>
        /// MusterTracOvertimeSummary at 119 is distinct from MusterTracOvertime at 50. Only the
        /// lower one has a display name, "Employees Overtime".
        /// </summary>
        MusterTracApbConfig = 115,
        MusterTracDetailController = 116,
        MusterTracDetailCrossControllers = 117,
        MusterTracInOutTimeStudy = 118,
        MusterTracOvertimeSummary = 119,
        MusterTracSummaryCrossControllers = 120,
        /// <summary>
        /// None at 121 is an ordinary member, not the default; an unset value is 0, which is
        /// Unknown, so a test against None does not catch an unset report type.
        /// </summary>
        None = 121,
        OperatorLogins = 122,
        PMGroups = 123,
        PMTenantUsers = 124,
        Pagescreen = 125,
        ParkingSessionList = 126,
        ParkingUsers = 127,
        PendingLabelChanges = 128,
        PointDataSheetATCASBACNET = 129,
        PointDataSheetApollo = 130,
        PointDataSheetBACNETMSTP = 131,
        PointDataSheetHochikiESpiral = 132,
        PresenceTracking = 133,
        PresetMoves = 134,
        ReadersExceptions = 135,
        SettingsReports = 136,
        TimeSchedules = 137,
        TimeSchedulesController = 138,
        TimeSchedulesDetailed = 139,
        UnexpectedDevices = 140,
        /// <summary>
        /// VisitorHistory at 141 and VisitorsHistoryByDateRange at 57 are two different numbers, so
        /// code that handles one does not handle the other.
        /// </summary>
        VisitorHistory = 141,
        VisitorsOnsite = 142,
        VmsAlarmHistoryReport = 143,
        /// <summary>
        /// At 144, VmsAlarmsReport is the highest value, so a type appended after it would take
        /// 145.
        /// </summary>
        VmsAlarmsReport = 144,
    }

    /// <summary>
    /// Enabled is 0 and is the default value, and Disabled is 1.
    /// </summary>
    public enum ReportsModelLocalizedText
    {
        /// <summary>
        /// The values are explicit here as in ReportTypes, and the display text follows the member
        /// name with spaces added, as in TaskState shown as "Task state".
        /// </summary>
        [Display(Name = "Enabled")]
        Enabled = 0,

        [Display(Name = "Disabled")]
        Disabled = 1,

        /// <summary>
        /// From 2 on, the members are text labels rather than states, so only 0 and 1 form the
        /// Enabled and Disabled pair.
        /// </summary>
        [Display(Name = "Task state")]
        TaskState = 2,

        [Display(Name = "Selected Cardholders")]
        SelectedCardholders = 3,

        /// <summary>
        /// AvailableCardholders at 4 is the highest value, so a new label would take 5.
        /// </summary>
        [Display(Name = "Available Cardholders")]
        AvailableCardholders = 4,
    }
}
