/*
 * Shared server constants: database name bases and prototype names, PostgreSQL command-line
 * argument templates for backup, restore and script updates, upgrade script file names, a proxy
 * header name, the single-company ID, and fixed IDs for built-in schedules.
 */
namespace GalleLin.ServerCommon
{
    public static class PublicConst
    {
        public const string PostgreAdminPassword = "<postgres-admin-password>";
        public const string MasterDatabaseName = "MillenniumMaster";
        public const string MainDatabaseNameBase = "MillenniumNet";
        public const string LogDatabaseNameBase = "MillenniumLog";
        public const string MainDatabaseName = "MillenniumNet - Prototype";
        public const string LogDatabaseName = "MillenniumLog - Prototype";
        /// <summary>
        /// {0} takes the port, so formatting needs three arguments, for example 5432, the output
        /// file and the database name.
        /// </summary>
        public const string PostgreBackupOption = @"-h localhost -p {0} -w -b -f ""{1}"" {2}";//{1} - Folder+file name; {2} Database name
        public const string PostgreRestoreOption = @"-h localhost -p {0} -d {1} -w  -e ""{2}""";//{1} - Database name; {2} Folder+file name
        /// <summary>
        /// The trailing &gt; nul discards the command's console output on Windows.
        /// </summary>
        public const string PostgreUpdateOption = @"-h localhost -p {0} -d ""{1}"" -w  -f ""{2}"" > nul";//{1} Database name; {2} Folder+file name
        public const string PostgreMasterUpgrade = "PostgreMaster.sql";
        public const string PostgreDataUpgrade = "PostgreData.sql";
        public const string PostgreLogUpgrade = "PostgreLog.sql";

        /// <summary>
        /// Name of the standard proxy header that carries the original client address.
        /// </summary>
        public const string ForwardedIP = "X-Forwarded-For";

        /// <summary>
        /// Company ID used when the server runs for a single company.
        /// </summary>
        public const int SingleModeCompanyID = 1;

        /// <summary>
        /// The stored end date of a schedule that has none; a date alone, so it reads back equal from
        /// either database.
        /// </summary>
        public static readonly DateTime MaxDateTime = new DateTime(9999, 12, 31);

        /// <summary>
        /// Fixed negative IDs, -1 to -4, mark the built-in schedules.
        /// </summary>
        public const int NewDateStartedScheduleID = -1;
        public const int CardholdersSearchChangesScheduleID = -2;
        public const int CheckLicenseInSingleCustomerModeScheduleID = -3;
        public const int FenrivexCardholderSynchronizationScheduleID = -4;

        public const string LicenseCheckServer = "https://dp.vendor.example/";
        public const string FaceRecognitionServer = @"https://facerecognition.cctv.vendor.example:17700";
        public const string LPRServer = @"https://lpr.cctv.vendor.example:17700";
        public const string FenrivexGrpcServer = @"https://fenrivex.vendor.example:18001";
    }
}
