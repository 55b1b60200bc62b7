namespace GalleLin.ServerCommon
{
    // Moved here from GalleLin.ServerCommon/src/Enums.cs (same namespace) to break the cycle
    // DataProvider -> ServerCommon (this enum) / ServerCommon -> DataProvider (IMillenniumNet).
    public enum SqlServerType
    {
        /// <summary>
        /// Listed first, so it is 0 and is the default of SqlServerType.
        /// </summary>
        MsSqlServer,
        PostgreSql
    }
}
