/*
 * Backs up and restores a company's main database and its historical log database as work queued
 * on the background task queue. BackupDatabase and RestoreDatabase only queue a closure over their
 * arguments and return true at once. The queued BackupRestoreDbBackground call later creates its
 * own DI scope and looks the company up in the master database. The Ultra:ServerType setting then
 * picks either the PostgreSQL command-line tools or SQL Server's BACKUP/RESTORE statements.
 * Exceptions are caught and logged rather than returned, so callers never learn the outcome.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumMaster;
using GalleLin.ServerCommon.Interfaces;
using CustomerOption = GalleLin.Common.CustomerOption;

namespace GalleLin.Services.Scheduler
{
    /// <summary>
    /// Backs up and restores a company's database on the background queue: the call returns once
    /// the work is queued, and the outcome is logged.
    /// </summary>
    public class BackupRestoreDbHolder : IBackupRestoreDatabase
    {
        /// <summary>
        /// Holds the long-running half of the work, so the holder above does nothing but queue
        /// calls to it with the queue's cancellation token.
        /// </summary>
        public interface IBackupRestoreDbBackground
        {
            Task Backup(int CompanyID, bool IncludeCardholderImages, string FileNamePrefix, CancellationToken token);
            Task Restore(int CompanyID, string BackupFile, bool RestoreHistoricalLog, CancellationToken token);
        }

        private readonly IBackgroundTaskQueue queue;
        private readonly IBackupRestoreDbBackground background;

        public BackupRestoreDbHolder(IBackgroundTaskQueue queue, IBackupRestoreDbBackground background)
        {
            this.queue = queue;
            this.background = background;
        }

        /// <summary>
        /// The true result only means the work item was queued, not that the backup succeeded.
        /// </summary>
        public Task<bool> BackupDatabase(int CompanyID, bool IncludeCardholderImages, string FileNamePrefix)
        {
            queue.QueueBackgroundWorkItem(token => background.Backup(CompanyID, IncludeCardholderImages, FileNamePrefix, token));
            return Task.FromResult(true);
        }

        public Task<bool> RestoreDatabase(int CompanyID, string BackupFile, bool RestoreHistoricalLog)
        {
            queue.QueueBackgroundWorkItem(token => background.Restore(CompanyID, BackupFile, RestoreHistoricalLog, token));
            return Task.FromResult(true);
        }

        /// <summary>
        /// On PostgreSQL the company database (and its log database) is dumped with pg_dump into a
        /// zip in the company's DatabaseBackupPath (the temp folder when that option is empty), with
        /// the cardholder images when asked; restore reads such a zip back with pg_restore. On SQL
        /// Server the server's BACKUP/RESTORE DATABASE does the same into .bak files.
        /// </summary>
        public class BackupRestoreDbBackground : IBackupRestoreDbBackground
        {
            private readonly ILoggerAdapter<BackupRestoreDbBackground> logger;
            private readonly IServiceScopeFactory factory;
            private readonly IConfiguration configuration;
            private readonly IFilesHelper filesHelper;

            public BackupRestoreDbBackground(ILoggerAdapter<BackupRestoreDbBackground> logger, IServiceScopeFactory factory, IConfiguration configuration, IFilesHelper filesHelper)
            {
                this.logger = logger;
                this.factory = factory;
                this.configuration = configuration;
                this.filesHelper = filesHelper;
            }

            /// <summary>
            /// Reads the company's options from its own database, dumps both databases into a work
            /// directory, and zips them. It then adds the cardholder images if asked and removes
            /// the work directory.
            /// </summary>
            public async Task Backup(int CompanyID, bool IncludeCardholderImages, string FileNamePrefix, CancellationToken token)
            {
                try
                {
                    using var scope = factory.CreateScope();
                    var company = await GetCompany(scope, CompanyID).ConfigureAwait(false);
                    var net = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    // The database is switched before OpenAsync, so the option list comes from the
                    // company's database rather than the default one.
                    net.ChangeDatabase(company.DatabaseName);
                    await net.OpenAsync().ConfigureAwait(false);
                    var options = await net.CustomerOptions_GetListAsync(null).ConfigureAwait(false);
                    // A missing option and an empty value both fall back to a fresh temp
                    // directory.
                    var folder = options.FirstOrDefault(x => x.Name == CustomerOption.DatabaseBackupPath)?.Value;
                    if (string.IsNullOrEmpty(folder))
                        folder = filesHelper.CreateTempDirectory();
                    Directory.CreateDirectory(folder);

                    // The work directory only holds the raw dumps until they are copied into the
                    // zip.
                    var work = filesHelper.CreateNewTempDirectory();
                    // The name is prefix, database name and local time to the second, e.g. prefix
                    // "Daily_" and database "Acme" give Daily_Acme_yyyyMMddHHmmss.zip in the
                    // chosen folder.
                    var zipName = Path.Combine(folder, $"{FileNamePrefix}{company.DatabaseName}_{DateTime.Now:yyyyMMddHHmmss}.zip");
                    using (var zip = ZipFile.Open(zipName, ZipArchiveMode.Create))
                    {
                        // Each database is dumped to <name>.backup and stored under that same name
                        // at the zip root. Restore looks for exactly these entry names.
                        foreach (var database in new[] { company.DatabaseName, company.HistoricalLog })
                        {
                            var file = Path.Combine(work, database + ".backup");
                            await BackupOne(scope, database, file, token).ConfigureAwait(false);
                            zip.CreateEntryFromFile(file, Path.GetFileName(file));
                        }
                        var images = options.FirstOrDefault(x => x.Name == CustomerOption.CardholderImagesPath)?.Value;
                        // Directory.Exists returns false for a null path, so a missing images
                        // option just skips this step. Only top-level files are copied, each under
                        // Images/ in the zip.
                        if (IncludeCardholderImages && Directory.Exists(images))
                        {
                            foreach (var image in Directory.GetFiles(images))
                                zip.CreateEntryFromFile(image, Path.Combine("Images", Path.GetFileName(image)));
                        }
                    }
                    // Runs after the using block has disposed the zip, so the archive is complete
                    // before its source files go.
                    filesHelper.DeleteDirectory(work, false);
                    logger.LogInformation($"Database of company {CompanyID} backed up into {zipName}");
                }
                catch (Exception ex)
                {
                    // The error is only logged, since the queued work has no caller waiting for
                    // it.
                    logger.LogError(ex, $"{nameof(BackupRestoreDbBackground)}.{nameof(Backup)}({CompanyID}, {IncludeCardholderImages}, {FileNamePrefix})");
                }
            }

            /// <summary>
            /// Extracts the zip into a new work directory and restores the main database from it.
            /// The historical log is restored only when RestoreHistoricalLog is set.
            /// </summary>
            public async Task Restore(int CompanyID, string BackupFile, bool RestoreHistoricalLog, CancellationToken token)
            {
                try
                {
                    using var scope = factory.CreateScope();
                    var company = await GetCompany(scope, CompanyID).ConfigureAwait(false);
                    var work = filesHelper.CreateNewTempDirectory();
                    // The true argument lets extraction overwrite files of the same name.
                    ZipFile.ExtractToDirectory(BackupFile, work, true);
                    // The file is found by the company's current DatabaseName, so a zip made under
                    // another database name has no matching entry and the restore fails.
                    await RestoreOne(scope, company.DatabaseName, Path.Combine(work, company.DatabaseName + ".backup"), token).ConfigureAwait(false);
                    if (RestoreHistoricalLog)
                        await RestoreOne(scope, company.HistoricalLog, Path.Combine(work, company.HistoricalLog + ".backup"), token).ConfigureAwait(false);
                    filesHelper.DeleteDirectory(work, false);
                    logger.LogInformation($"Database of company {CompanyID} restored from {BackupFile}");
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, $"{nameof(BackupRestoreDbBackground)}.{nameof(Restore)}({CompanyID}, {BackupFile}, {RestoreHistoricalLog})");
                }
            }

            /// <summary>
            /// Throws ExecutionException when no company has the ID; Backup and Restore catch and
            /// log it.
            /// </summary>
            private static async Task<DataProvider.Models.MillenniumMaster.Company> GetCompany(IServiceScope scope, int CompanyID)
            {
                var master = scope.ServiceProvider.GetRequiredService<IMillenniumMaster>();
                await master.OpenAsync().ConfigureAwait(false);
                return (await master.Companies_GetListAsync(CompanyID).ConfigureAwait(false)).FirstOrDefault()
                    ?? throw new ExecutionException($"Company with ID={CompanyID} not found", true);
            }

            /// <summary>
            /// Anything not parsed as MsSqlServer is treated as PostgreSQL, and the setting is
            /// re-read on every access.
            /// </summary>
            private bool IsPostgre => Converter.ToEnum<ServerCommon.SqlServerType>(configuration["Ultra:ServerType"]) != ServerCommon.SqlServerType.MsSqlServer;

            private Task BackupOne(IServiceScope scope, string database, string file, CancellationToken token)
            {
                if (IsPostgre)
                    return RunPostgreTool("pg_dump", database, port => string.Format(ServerCommon.PublicConst.PostgreBackupOption, port, file, $"\"{database}\"") + " -Fc", token);
                // Doubling "]" keeps the name inside the brackets. The file path goes in as the
                // @file parameter, not as text in the SQL.
                return RunSqlServer($"BACKUP DATABASE [{database.Replace("]", "]]")}] TO DISK = @file WITH INIT", file, token);
            }

            private Task RestoreOne(IServiceScope scope, string database, string file, CancellationToken token)
            {
                if (IsPostgre)
                    return RunPostgreTool("pg_restore", database, port => string.Format(ServerCommon.PublicConst.PostgreRestoreOption, port, $"\"{database}\"", file) + " -c --if-exists", token);
                // WITH REPLACE lets the restore overwrite an existing database of that name.
                return RunSqlServer($"RESTORE DATABASE [{database.Replace("]", "]]")}] FROM DISK = @file WITH REPLACE", file, token);
            }

            private async Task RunSqlServer(string sql, string file, CancellationToken token)
            {
                // Connects to master, as the database being restored is the target of the
                // statement, not the connection.
                using var connection = new Microsoft.Data.SqlClient.SqlConnection(string.Format(configuration.GetConnectionString("MsSqlConnection"), "master", nameof(BackupRestoreDbHolder)));
                await connection.OpenAsync(token).ConfigureAwait(false);
                // A timeout of 0 means no limit, since a backup or restore can take long.
                using var command = new Microsoft.Data.SqlClient.SqlCommand(sql, connection) { CommandTimeout = 0 };
                command.Parameters.AddWithValue("@file", file);
                await command.ExecuteNonQueryAsync(token).ConfigureAwait(false);
            }

            /// <summary>
            /// Runs the PostgreSQL tool with the given options; the server's port, role and password
            /// come from the connection string of the settings.
            /// </summary>
            private async Task RunPostgreTool(string tool, string database, Func<int, string> arguments, CancellationToken token)
            {
                // The connection string is formatted with the database and tool name, but only its
                // port, username and password are used.
                var builder = new Npgsql.NpgsqlConnectionStringBuilder(string.Format(configuration.GetConnectionString("PostgreConnection"), database, tool));
                var info = new ProcessStartInfo(tool, arguments(builder.Port)) { RedirectStandardError = true, UseShellExecute = false };
                // Credentials go through PGUSER and PGPASSWORD in the child's environment, so the
                // password does not appear in the command line.
                info.Environment["PGUSER"] = builder.Username;
                info.Environment["PGPASSWORD"] = builder.Password;
                using var process = Process.Start(info);
                // stderr is read to the end before waiting for exit. Otherwise a full pipe buffer
                // could block the tool while this code waits on it.
                var error = await process.StandardError.ReadToEndAsync(token).ConfigureAwait(false);
                await process.WaitForExitAsync(token).ConfigureAwait(false);
                // A nonzero exit becomes an exception carrying the tool's stderr text, which the
                // caller logs.
                if (process.ExitCode != 0)
                    throw new ExecutionException($"{tool} {database}: {error}");
            }
        }
    }
}
