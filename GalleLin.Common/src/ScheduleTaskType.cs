/*
 * Scheduled task kinds: implicit values run from Unknown (0) through BackupDatabase (12), then
 * explicit values resume at Command (15), leaving 13, 14, 16 to 21 and 26 unused.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common 
{
    public enum ScheduleTaskType
    {
        Unknown,

        [Display(Name = "Database Backup")]
        DatabaseBackup,

        [Display(Name = "Operator Command")]
        OperatorCommand,

        [Display(Name = "Report Execute")]
        ReportExecute,

        [Display(Name = "Historical Log Archiving")]
        HistoricalLogArchiving,

        [Display(Name = "CCTV Camera Synchronization")]
        CCTVCameraSynchronization,

        [Display(Name = "New Date Started")]
        NewDateStarted,

        /// <summary>
        /// Its Display name does not echo the member name, unlike its neighbours.
        /// </summary>
        [Display(Name = "Cardholder changes searching")]
        SearchChanges,

        [Display (Name = "License Violation Search")]
        LicenseViolationSearch,

        /// <summary>
        /// No Display names are given from here on.
        /// </summary>
        SchedulerLogger,

        CheckLicenseOnline,

        FENRIVEXCardholderSynchronization,
        BackupDatabase,
        Command = 15,
        Remote = 22,
        Report = 23,
        Reports = 24,
        RunCommandsForOperators = 25,
        ViewAction = 27,
    }
}
