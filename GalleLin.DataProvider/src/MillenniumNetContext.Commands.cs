namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        // Stored procedure names used by the _PrepareCommand callers, in the pattern of
        // MobileLockOneLock_UpdateCmd = "MobileLockOneLock_Update": the name without "Cmd".
        private const string LanlatoHubs_AddCmd = "LanlatoHubs_Add";
        /// <summary>
        /// The string, not the constant name, is what reaches the database. Editing a value changes
        /// which procedure runs, while renaming a constant changes nothing there.
        /// </summary>
        private const string LanlatoHubs_DeleteCmd = "LanlatoHubs_Delete";
        private const string LanlatoHubs_GetListCmd = "LanlatoHubs_GetList";
        private const string LanlatoHubs_UpdateCmd = "LanlatoHubs_Update";
        private const string LanlatoLock_AddCmd = "LanlatoLock_Add";
        private const string LanlatoLock_DeleteCmd = "LanlatoLock_Delete";
        private const string LanlatoLock_UpdateCmd = "LanlatoLock_Update";
        private const string LanlatoLocks_GetListCmd = "LanlatoLocks_GetList";
        /// <summary>
        /// The configuration procedures join "Configuration" and the verb with no underscore, as in
        /// Lanlato_ConfigurationGetList rather than Lanlato_Configuration_GetList. The string must
        /// match the procedure name exactly.
        /// </summary>
        private const string Lanlato_ConfigurationGetListCmd = "Lanlato_ConfigurationGetList";
        private const string Lanlato_ConfigurationUpdateCmd = "Lanlato_ConfigurationUpdate";
        private const string MobileLockOneAccessLevel_GetToDownloadCmd = "MobileLockOneAccessLevel_GetToDownload";
        private const string MobileLockOneCardMap_DeleteCmd = "MobileLockOneCardMap_Delete";
        private const string MobileLockOneCardMap_GetListCmd = "MobileLockOneCardMap_GetList";
        private const string MobileLockOneCardMap_UpdateCmd = "MobileLockOneCardMap_Update";
        /// <summary>
        /// Here the entity is singular, MobileLockOneCard, while the neighbouring names use
        /// MobileLockOneCardholders and MobileLockOneCardMap; keep the text as written.
        /// </summary>
        private const string MobileLockOneCard_GetToDownloadListCmd = "MobileLockOneCard_GetToDownloadList";
        private const string MobileLockOneCardholders_DeleteCmd = "MobileLockOneCardholders_Delete";
        private const string MobileLockOneCardholders_GetFullNameCmd = "MobileLockOneCardholders_GetFullName";
        private const string MobileLockOneCardholders_GetListCmd = "MobileLockOneCardholders_GetList";
        private const string MobileLockOneCardholders_UpdateCmd = "MobileLockOneCardholders_Update";
        private const string MobileLockOneEKeyMap_GetListCmd = "MobileLockOneEKeyMap_GetList";
        private const string MobileLockOneEKeyMap_UpdateCmd = "MobileLockOneEKeyMap_Update";
        private const string MobileLockOneGateways_AddCmd = "MobileLockOneGateways_Add";
        private const string MobileLockOneGateways_GetListCmd = "MobileLockOneGateways_GetList";
        private const string MobileLockOneTimePeriod_GetToDownloadCmd = "MobileLockOneTimePeriod_GetToDownload";
        private const string MobileLockOne_ConfigurationGetListCmd = "MobileLockOne_ConfigurationGetList";
        private const string MobileLockOne_ConfigurationUpdateCmd = "MobileLockOne_ConfigurationUpdate";
        private const string OperatorDeviceTokens_AddCmd = "OperatorDeviceTokens_Add";
        private const string OperatorDeviceTokens_DeleteCmd = "OperatorDeviceTokens_Delete";
        private const string OperatorDeviceTokens_GetListCmd = "OperatorDeviceTokens_GetList";
    }
}
