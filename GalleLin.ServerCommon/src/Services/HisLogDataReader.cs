/*
 * Feeds historical log records through caller-supplied callbacks from three sources in turn: the
 * main historical log database, each extra log database listed for the time range, and each zipped
 * XML file in the log folder. ConfigureCommand is applied to every command, so the same
 * caller-defined query runs against each database, and DataFromDb is called once per row.
 * StartTime and EndTime only choose which extra databases and files are read and never filter rows
 * directly. Errors are logged and rethrown, so rows already delivered to the callbacks stay
 * delivered.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Xml;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumLog;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ServerCommon.Services
{
    public class HisLogDataReader : IHisLogDataReader
    {
        private readonly ILoggerAdapter<HisLogDataReader> logger;

        public HisLogDataReader(ILoggerAdapter<HisLogDataReader> logger)
        {
            this.logger = logger;
        }

        public async Task GetData(DateTime StartTime, DateTime EndTime, Action<IUltraDbCommand> ConfigureCommand, Action<IUltraDbDataReader> DataFromDb, Action<XmlReader> DataFromFile,
            string HistoricalLogDatabase, string HistoricalLogFolder, IServiceProvider serviceProvider)
        {
            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    IFilesHelper filesHelper = scope.ServiceProvider.GetRequiredService<IFilesHelper>();
                    IMillenniumLog millenniumLog = scope.ServiceProvider.GetRequiredService<IMillenniumLog>();
                    // The main log instance both serves the first query and supplies the lists of
                    // extra databases and files, so it must stay in scope until the end.
                    millenniumLog.ChangeDatabase(HistoricalLogDatabase);

                    using (IUltraDbCommand command = millenniumLog.CreateCommand())
                    {
                        ConfigureCommand(command);
                        using (var reader = await command.ExecuteReaderAsync().ConfigureAwait(false))
                        {
                            while (await reader.ReadAsync().ConfigureAwait(false))
                            {
                                DataFromDb(reader);
                            }
                        }
                    }
                    IList<LogDatabase> databases = await millenniumLog.LogDatabases_GetListAsync(StartTime, EndTime).ConfigureAwait(false);
                    foreach (LogDatabase cDatabase in databases)
                    {
                        // Each listed database gets its own scope and IMillenniumLog instance, so
                        // its connection is disposed as soon as its rows are read.
                        using (var scope2 = serviceProvider.CreateScope())
                        {
                            IMillenniumLog cLog = scope2.ServiceProvider.GetRequiredService<IMillenniumLog>();
                            // The connection string comes from the listed database record, and the
                            // connection must be opened before the command is created.
                            cLog.ChangeConnection(cDatabase.ConnectionString);
                            await cLog.OpenAsync().ConfigureAwait(false);

                            using (IUltraDbCommand command = cLog.CreateCommand())
                            {
                                ConfigureCommand(command);
                                using (var reader = await command.ExecuteReaderAsync().ConfigureAwait(false))
                                {
                                    while (await reader.ReadAsync().ConfigureAwait(false))
                                    {
                                        DataFromDb(reader);
                                    }
                                }
                            }
                        }
                    }
                    // One temporary directory is reused for every archive.
                    string tmpDir = filesHelper.CreateNewTempDirectory();
                    var files = await millenniumLog.LogFiles_GetListAsync(StartTime, EndTime).ConfigureAwait(false);
                    foreach (LogFile cFile in files)
                    {
                        string fullName = Path.Combine(HistoricalLogFolder, cFile.FileName);
                        // A listed file that is missing from HistoricalLogFolder is skipped
                        // without error.
                        if (File.Exists(fullName))
                        {
                            // The directory is cleared and recreated before each extraction,
                            // because ExtractToDirectory throws if a file it writes already
                            // exists.
                            filesHelper.DeleteDirectory(tmpDir, false);
                            Directory.CreateDirectory(tmpDir);
                            using (var archive = ZipFile.OpenRead(fullName))
                            {
                                archive.ExtractToDirectory(tmpDir);
                            }

                            // Each archive must hold HistoricalLog.xml at its root; otherwise
                            // opening it throws and the whole call fails through the catch below.
                            using (StreamReader sr = new StreamReader(Path.Combine(tmpDir, "HistoricalLog.xml"), System.Text.Encoding.UTF8))
                            {
                                using (XmlReader reader1 = XmlReader.Create(sr))
                                {
                                    // MoveToContent skips the declaration and whitespace, so
                                    // DataFromFile receives the reader on the root element.
                                    reader1.MoveToContent();
                                    DataFromFile(reader1);
                                }
                            }

                        }
                    }
                    // The temporary directory is removed only once every file has been read.
                    filesHelper.DeleteDirectory(tmpDir, false);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this, "GetData"));
                // Rethrowing lets callers see the failure while the log keeps the method's full
                // name.
                throw;
            }
        }
    }

}
