/*
 * Runs a database update script as a single command. The connection string comes from
 * ChangeConnection when one was given; otherwise it comes from the PostgreConnection or
 * MsSqlConnection template, chosen by Ultra:ServerType. Either way, the database name in the
 * string is overwritten with the target database. UpdateMaster aims at the master database name;
 * UpdateDataBase aims at a named company database. The script file is read whole and run with no
 * timeout, and any database error propagates to the caller.
 */
using System;
using System.Data.Common;
using System.IO;
using Microsoft.Extensions.Configuration;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.Scheduler
{
    /// <summary>
    /// Runs a database update script: against the master database, or against a company's data or
    /// log database. The connection comes from the settings (Ultra:ServerType picks PostgreSQL or
    /// SQL Server) until ChangeConnection gives another one.
    /// </summary>
    public class SqlServerUpdater : ISqlServerUpdater
    {
        private readonly ILoggerAdapter<SqlServerUpdater> logger;
        private readonly IConfiguration configuration;
        /// <summary>
        /// Null until ChangeConnection is called. Once set, it is used for every later run, with
        /// only its database name replaced.
        /// </summary>
        private string connectionString;

        public SqlServerUpdater(ILoggerAdapter<SqlServerUpdater> logger, IConfiguration configuration)
        {
            this.logger = logger;
            this.configuration = configuration;
        }

        /// <summary>
        /// Any server type other than MsSqlServer selects the Npgsql path.
        /// </summary>
        private bool IsPostgre => Converter.ToEnum<ServerCommon.SqlServerType>(configuration["Ultra:ServerType"]) != ServerCommon.SqlServerType.MsSqlServer;

        public void ChangeConnection(string ConnectionString)
        {
            connectionString = ConnectionString;
        }

        public void UpdateMaster(string FileName, Version dbVersion)
        {
            Run(ServerCommon.PublicConst.MasterDatabaseName, FileName, dbVersion);
        }

        public void UpdateDataBase(string dbType, string Database, string FileName, Version dbVersion)
        {
            // dbType is used only in this log line.
            logger.LogInformation($"{nameof(UpdateDataBase)}: {dbType} database {Database}");
            Run(Database, FileName, dbVersion);
        }

        private void Run(string database, string fileName, Version dbVersion)
        {
            logger.LogInformation($"Updating {database} to {dbVersion} with {fileName}");
            using DbConnection connection = IsPostgre
                ? new Npgsql.NpgsqlConnection(new Npgsql.NpgsqlConnectionStringBuilder(connectionString ?? string.Format(configuration.GetConnectionString("PostgreConnection"), database, nameof(SqlServerUpdater))) { Database = database }.ConnectionString)
                : new Microsoft.Data.SqlClient.SqlConnection(new Microsoft.Data.SqlClient.SqlConnectionStringBuilder(connectionString ?? string.Format(configuration.GetConnectionString("MsSqlConnection"), database, nameof(SqlServerUpdater))) { InitialCatalog = database }.ConnectionString);
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = File.ReadAllText(fileName);
            // In ADO.NET a timeout of 0 means no limit, so long scripts are not cut off.
            command.CommandTimeout = 0;
            // Affected rows are ignored. The connection and command are disposed by their using
            // declarations, even when execution throws.
            command.ExecuteNonQuery();
        }
    }
}
