using System;

namespace GalleLin.ServerCommon.Interfaces
{
    /// <summary>
    /// Methods for updating SQL Server databases.
    /// </summary>
    public interface ISqlServerUpdater
    {
        /// <summary>
        /// Synchronous. The target database version is passed as a System.Version.
        /// </summary>
        void UpdateMaster(string FileName, Version dbVersion);
        void UpdateDataBase(string dbType, string Database, string FileName, Version dbVersion);
        void ChangeConnection(string ConnectionString);
    }
}
