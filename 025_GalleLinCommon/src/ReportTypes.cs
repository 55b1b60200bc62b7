using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common
{
    /// <summary>
    /// The values are explicit. 17 is unused, and Unknown = 0 is the default, marked NotImplemented
    /// with no display name.
    /// </summary>
    public enum ReportTypes
    {
        [NotImplemented]
        Unknown = 0,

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
    }

    /// <summary>
    /// Enabled is 0 and is the default value, and Disabled is 1.
    /// </summary>
    public enum ReportsModelLocalizedText
    {
        [Display(Name = "Enabled")]
        Enabled = 0,

        [Display(Name = "Disabled")]
        Disabled = 1,

        [Display(Name = "Task state")]
        TaskState = 2,

        [Display(Name = "Selected Cardholders")]
        SelectedCardholders = 3,

        [Display(Name = "Available Cardholders")]
        AvailableCardholders = 4,
    }
}
