/*
 * Runs a cardholder export as a long operation. It prepares a working folder, looks up the
 * company's database in the master store, and loads the drop-down, card format and tenant names.
 * It then streams cardholder rows through a Writer (CSV or Excel) and packs the data file, plus
 * any image and signature files the rows reference, into a zip kept in a shared temp folder.
 * CardholderExportStart stores the options in fields that CardholdersExport and
 * AddCardholderRecord then read. Progress goes to ILongOperation at 10, 15 and 100 percent, and
 * failures are reported at 100 with the error text.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumMaster;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Scheduler;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Models;

namespace GalleLin.Services.Scheduler.CardholdersImportExport
{
    public class CardholderExport : ICardholderExportBackgroundTask
    {
        private readonly ILoggerAdapter<CardholderExport> logger;
        private readonly ILongOperation longOperation;
        private readonly IFilesHelper filesHelper;
        private readonly IServiceScopeFactory factory;

        /// <summary>
        /// Prefixed to every failure message sent to the long-operation status.
        /// </summary>
        private readonly string cardholdersExportErrorCaption = "Cardholders export failed.";
        /// <summary>
        /// Options copied in by CardholderExportStart and read by both private methods; cards and
        /// tenants are never null once it has run.
        /// </summary>
        private int companyID;
        private int operatorID;
        private ExportFileFormat exportFormat;
        private List<CardholderFieldMap> fields;
        private List<int> cards;
        private List<int> tenants;
        /// <summary>
        /// Null or empty exports every cardholder the list procedure returns in one pass; otherwise
        /// each ID gets its own query.
        /// </summary>
        private int[] IDs;

        public CardholderExport(ILoggerAdapter<CardholderExport> logger, ILongOperation longOperation, IFilesHelper filesHelper, IServiceScopeFactory factory)
        {
            this.logger = logger;
            this.longOperation = longOperation;
            this.filesHelper = filesHelper;
            this.factory = factory;
        }

        /// <summary>
        /// May be cleared during an export when neither an image folder nor a signature folder is
        /// configured.
        /// </summary>
        private bool incudeImages;
        /// <summary>
        /// Working folder and data file inside it, set at the start of each export; the folder is
        /// deleted when the main stage ends.
        /// </summary>
        private string directory;
        private string exportFile;
        private Writer writer;

        /// <summary>
        /// Returns the export task itself, so awaiting it waits for the whole export. Null cards
        /// and tenants become empty lists, so no card columns (for empty cards) and no access-level
        /// columns (for either empty list) are produced.
        /// </summary>
        public Task CardholderExportStart(int companyID, int operatorID, ExportFileFormat exportFormat, List<CardholderFieldMap> fields, List<int> cards, List<int> tenants, bool incudeImages, int[] IDs)
        {
            this.companyID = companyID;
            this.operatorID = operatorID;
            this.exportFormat = exportFormat;
            this.fields = fields;
            this.cards = cards ?? new List<int>();
            this.tenants = tenants;
            this.incudeImages = incudeImages;
            this.IDs = IDs;
            if (this.tenants == null)
            {
                this.tenants = new List<int>();
            }
            return CardholdersExport();
        }

        /// <summary>
        /// Error paths report through the long-operation status and return instead of throwing, so
        /// callers learn of failure only from that status.
        /// </summary>
        private async Task CardholdersExport()
        {
            string zipFileName = string.Empty;
            string DatabaseName = string.Empty;

            Dictionary<int, string> dropDownEntities = new Dictionary<int, string>();
            Dictionary<int, string> cardFormats = new Dictionary<int, string>();
            Dictionary<int, string> tenantNames = new Dictionary<int, string>();

            try
            {
                directory = filesHelper.CreateTempDirectory();
                directory = Path.Combine(directory, $"{companyID}-{operatorID}");
                // Both a folder and a file at the working path are removed before it is created,
                // so it starts empty; company 5 and operator 7 give a subfolder named 5-7.
                filesHelper.DeleteDirectory(directory, false);
                filesHelper.DeleteFile(directory, false);
                Directory.CreateDirectory(directory);
                // Only Excel gets .xlsx; tab, semicolon and every other format get .csv.
                exportFile = Path.Combine(directory, $"Cardholders-{companyID}-{operatorID}" + (exportFormat == ExportFileFormat.Excel ? ".xlsx" : ".csv"));
            }
            catch (Exception ex)
            {
                // This return happens before the main try, so its finally, which deletes the
                // folder, does not run for this failure.
                await longOperation.UpdateStatusInfo(LongOperationInfo.LongOperationType.CardHolderExport, companyID, operatorID, 100, cardholdersExportErrorCaption + Environment.NewLine + "Prepare temporary directory for cardholders export failed.").ConfigureAwait(false);
                logger.LogError("CardholderExport.CardholdersExport({0}, {1})\r\nPrepare temporary directory for cardholders export failed.", ex, companyID, operatorID);
                return;
            }

            try
            {
                using (var scope = factory.CreateScope())
                {
                    // The master connection is used only to map the company ID to its database
                    // name.
                    var connProvider = scope.ServiceProvider.GetService<IMillenniumMaster>();
                    connProvider.Open();
                    var companies = await connProvider.Companies_GetListAsync(companyID).ConfigureAwait(false);
                    DatabaseName = companies.FirstOrDefault()?.DatabaseName ?? string.Empty;
                    // A missing company is reported and the method returns; the finally below
                    // still deletes the working folder.
                    if (string.IsNullOrEmpty(DatabaseName))
                    {
                        await longOperation.UpdateStatusInfo(LongOperationInfo.LongOperationType.CardHolderExport, companyID, operatorID, 100, $"{cardholdersExportErrorCaption}{Environment.NewLine}Company with ID = {companyID} not found.").ConfigureAwait(false);
                        return;
                    }
                    await longOperation.UpdateStatusInfo(LongOperationInfo.LongOperationType.CardHolderExport, companyID, operatorID, 10, string.Empty).ConfigureAwait(false);
                    // The zip goes under the temp path outside the working folder, so it survives
                    // the cleanup; company 5 and operator 7 give CardholderExport_5_7.zip.
                    zipFileName = Path.Combine(filesHelper.GetTempPath(), $@"MillenniumGalleLin", string.Format("CardholderExport_{0}_{2}.zip", companyID, DateTime.Now, operatorID));
                    // Removed first because FileMode.OpenOrCreate below would otherwise open the
                    // old file rather than start a new one.
                    filesHelper.DeleteFile(zipFileName, false);

                    var oConn = scope.ServiceProvider.GetService<GalleLin.DataProvider.Interfaces.IMillenniumNet>();
                    oConn.ChangeDatabase(DatabaseName);
                    oConn.Open();
                    // Lookups are keyed by ID, so a repeated ID keeps the last name returned.
                    foreach (CardholderDropDownEntity entity in await oConn.CardholderDropDownEntities_GetListAsync().ConfigureAwait(false))
                    {
                        dropDownEntities[entity.ID] = entity.Name;
                    }
                    foreach (CardFormat cardFormat in await oConn.CardFormats_GetListAsync(null).ConfigureAwait(false))
                    {
                        cardFormats[cardFormat.ID] = cardFormat.Name;
                    }
                    // Only tenants in the requested list get names, and this dictionary drives the
                    // per-tenant access-level columns.
                    foreach (var tenant in await oConn.Tenants_GetListAsync().ConfigureAwait(false))
                    {
                        if (tenants.Contains(tenant.ID))
                        {
                            tenantNames[tenant.ID] = tenant.Name;
                        }
                    }

                    CardholdersFoldersInformation folders = new CardholdersFoldersInformation();
                    if (incudeImages)
                    {
                        var options = await oConn.CustomerOptions_GetListAsync(null).ConfigureAwait(false);
                        // Options are matched by name; a missing option leaves the path null.
                        folders.CardholderImagesPath = options.FirstOrDefault(x => x.Name == GalleLin.Common.CustomerOption.CardholderImagesPath)?.Value;
                        folders.CardholderSignsPath = options.FirstOrDefault(x => x.Name == GalleLin.Common.CustomerOption.CardholderSignsPath)?.Value;
                        if (string.IsNullOrEmpty(folders.CardholderImagesPath) && string.IsNullOrEmpty(folders.CardholderSignsPath))
                        {
                            incudeImages = false;
                        }
                    }
                    await longOperation.UpdateStatusInfo(LongOperationInfo.LongOperationType.CardHolderExport, companyID, operatorID, 15, string.Empty).ConfigureAwait(false);

                    // Comma is the fallback for any format not listed.
                    switch (exportFormat)
                    {
                        case ExportFileFormat.TabDelimited:
                            writer = new CsvHelper("\t", exportFile, fields, cards, tenantNames, dropDownEntities, cardFormats, IDs);
                            break;
                        case ExportFileFormat.Semicolon:
                            writer = new CsvHelper(";", exportFile, fields, cards, tenantNames, dropDownEntities, cardFormats, IDs);
                            break;
                        case ExportFileFormat.Excel:
                            writer = new ExcelHelperEx(exportFile, fields, cards, tenantNames, dropDownEntities, cardFormats, IDs);
                            break;
                        default:
                            writer = new CsvHelper(",", exportFile, fields, cards, tenantNames, dropDownEntities, cardFormats, IDs);
                            break;
                    }

                    // The writer is disposed inside the zip block before the data file is added,
                    // so the file is complete and closed when it is read into the archive.
                    using (FileStream zipFile = new FileStream(zipFileName, FileMode.OpenOrCreate))
                    {
                        using (ZipArchive zip = new ZipArchive(zipFile, ZipArchiveMode.Create))
                        {
                            using (writer)
                            {
                                writer.PrepareFile();
                                // Shared across all per-ID calls, so an image file referenced more
                                // than once enters the archive only once.
                                List<string> addedFiles = new List<string>();
                                if (IDs != null && IDs.Length > 0)
                                {
                                    foreach (var id in IDs)
                                    {
                                        AddCardholderRecord(id, oConn, addedFiles, folders, zip, scope, DatabaseName);
                                    }
                                }
                                else
                                {
                                    // -1 is sent to the procedure as a null ID, which requests the
                                    // full list in one query.
                                    AddCardholderRecord(-1, oConn, addedFiles, folders, zip, scope, DatabaseName);
                                }
                                writer.CloseFile();
                            }
                            zip.CreateEntryFromFile(exportFile, Path.GetFileName(exportFile));
                        }
                    }

                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        // On Windows the zip gets permissions for the world SID through
                        // filesHelper.
                        filesHelper.ChangeFilePermissions(zipFileName, WellKnownSidType.WorldSid);
                    }
                }
                // Success reports 100 with an empty message and only the zip's file name.
                await longOperation.UpdateStatusInfo(LongOperationInfo.LongOperationType.CardHolderExport, companyID, operatorID, 100, string.Empty, Path.GetFileName(zipFileName)).ConfigureAwait(false);
                logger.LogInformation("Export finished. File to export:" + zipFileName);
            }
            catch (Exception ex)
            {
                // Any exception from the main stage is logged and reported with its message at 100
                // percent.
                logger.LogError(ex, "CardholderExport.CardholdersExport({0}, {1})", companyID, exportFormat);
                await longOperation.UpdateStatusInfo(LongOperationInfo.LongOperationType.CardHolderExport, companyID, operatorID, 100, cardholdersExportErrorCaption + Environment.NewLine + ex.Message).ConfigureAwait(false);
            }
            finally
            {
                // Removes the working folder, including the data file already copied into the zip.
                filesHelper.DeleteDirectory(directory, false);
            }

        }

        /// <summary>
        /// Exports one cardholder (ID above 0) or all of them (ID -1). It opens a cardholder reader
        /// plus four child readers, and the writer consumes the child rows alongside each
        /// cardholder row. Image rows are merged here into zip entries.
        /// </summary>
        private void AddCardholderRecord(int ID, GalleLin.DataProvider.Interfaces.IMillenniumNet oConn, List<string> addedFiles, CardholdersFoldersInformation folders, ZipArchive zip, IServiceScope scope, string DatabaseName)
        {
            // Each child command gets its own resolved connection, switched to the company
            // database, so all five readers can be open together.
            var oConn4 = scope.ServiceProvider.GetService<GalleLin.DataProvider.Interfaces.IMillenniumNet>();
            var oConn5 = scope.ServiceProvider.GetService<GalleLin.DataProvider.Interfaces.IMillenniumNet>();
            var oConn6 = scope.ServiceProvider.GetService<GalleLin.DataProvider.Interfaces.IMillenniumNet>();
            var oConn7 = scope.ServiceProvider.GetService<GalleLin.DataProvider.Interfaces.IMillenniumNet>();
            oConn4.ChangeDatabase(DatabaseName);
            oConn4.Open();
            oConn5.ChangeDatabase(DatabaseName);
            oConn5.Open();
            oConn6.ChangeDatabase(DatabaseName);
            oConn6.Open();
            oConn7.ChangeDatabase(DatabaseName);
            oConn7.Open();

            using (var commandCardholder = oConn.LoadStoredProc("Cardholders_GetList").WithSqlParam("OperatorID", DbType.Int32, operatorID).WithSqlParam("ID", DbType.Int32, ID > 0 ? ID : null))
            using (var commandCards = oConn4.LoadStoredProc("Cards_GetList"))
            using (var commandAccessLevels = oConn5.LoadStoredProc("CardAccessLevels_GetList"))
            using (var commandImages = oConn6.LoadStoredProc("CardholderImages_GetList"))
            using (var commandCustomFields = oConn7.LoadStoredProc("CardholderCustomFieldDatas_GetList"))
            {
                // With no cards selected, cards and access levels are queried with -1 filters
                // instead of being left unfiltered.
                if (cards.Count == 0)
                {
                    commandCards.WithSqlParam("CardholderID", DbType.Int32, -1);
                    commandAccessLevels.WithSqlParam("CardID", DbType.Int32, -1);
                }
                else if (!fields.Any(x => x.SystemColumnID >= (int)CardholderField.Card_AccessLevel0))
                {
                    commandAccessLevels.WithSqlParam("CardID", DbType.Int32, -1);
                }

                // Images are filtered to -1 when not wanted, to the single ID when one is given,
                // and left unfiltered for a full export.
                if (!incudeImages)
                {
                    commandImages.WithSqlParam("CardholderID", DbType.Int32, -1);
                }
                else if (ID > 0)
                {
                    commandImages.WithSqlParam("CardholderID", DbType.Int32, ID);
                }
                // For a single cardholder every child query is narrowed to that ID; otherwise only
                // the -1 filters above apply.
                if (ID > 0)
                {
                    commandCards.WithSqlParam("CardholderID", DbType.Int32, ID);
                    commandAccessLevels.WithSqlParam("CardholderID", DbType.Int32, ID);
                    commandCustomFields.WithSqlParam("CardholderID", DbType.Int32, ID);
                }
                using (var cardholderReader = commandCardholder.ExecuteReader())
                using (var cardsDbReader = commandCards.ExecuteReader())
                using (var accessLevelsReader = commandAccessLevels.ExecuteReader())
                using (var imagesReader = commandImages.ExecuteReader())
                using (var customFieldsReader = commandCustomFields.ExecuteReader())
                {
                    // Each child reader is moved to its first row before the loop and closed at
                    // once if empty, so IsClosed later signals that no rows remain.
                    if (!cardsDbReader.Read())
                    {
                        cardsDbReader.Close();
                    }
                    if (!accessLevelsReader.Read())
                    {
                        accessLevelsReader.Close();
                    }
                    if (!imagesReader.Read())
                    {
                        imagesReader.Close();
                    }
                    if (!customFieldsReader.Read())
                    {
                        customFieldsReader.Close();
                    }

                    // AddRecord returns the cardholder ID it wrote, which bounds the image rows
                    // handled for that cardholder.
                    while (cardholderReader.Read())
                    {
                        bool skip = false;
                        int cardholderID = writer.AddRecord(cardholderReader, cardsDbReader, accessLevelsReader, customFieldsReader);

                        if (incudeImages && !imagesReader.IsClosed)
                        {
                            // A do-while is used because the current row is already loaded, either
                            // by the first Read above or left by an earlier break.
                            do
                            {
                                // A row for a later cardholder ends this pass and stays current
                                // for the next one. For example, with image rows for IDs 3, 3 and
                                // 8 and cardholder 3, both ID-3 rows are zipped and the pass stops
                                // on the ID-8 row.
                                if ((int)imagesReader["CardholderID"] > cardholderID)
                                {
                                    skip = true;
                                    break;
                                }
                                string filePath = string.Empty;
                                string folder = string.Empty;
                                // Image rows go to the Images folder and every other type to
                                // Signs.
                                if (imagesReader["ImageTypeID"].ToEnum<ImageType>() == ImageType.Image)
                                {
                                    // An unset folder leaves the path empty, which File.Exists
                                    // rejects, so the row adds nothing.
                                    filePath = string.IsNullOrEmpty(folders.CardholderImagesPath) ? string.Empty : Path.Combine(folders.CardholderImagesPath, (string)imagesReader["FileName"]);
                                    folder = "Images";
                                }
                                else
                                {
                                    filePath = string.IsNullOrEmpty(folders.CardholderSignsPath) ? string.Empty : Path.Combine(folders.CardholderSignsPath, (string)imagesReader["FileName"]);
                                    folder = "Signs";
                                }
                                // Entries keep only the file name under Images/ or Signs/, and a
                                // file already added is skipped.
                                if (File.Exists(filePath) && !addedFiles.Contains(filePath))
                                {
                                    addedFiles.Add(filePath);
                                    zip.CreateEntryFromFile(filePath, Path.Combine(folder, Path.GetFileName(filePath)));
                                }
                            }
                            while (imagesReader.Read());
                            // Without a skip the reader has run out; closing it makes later
                            // cardholders bypass the image step.
                            if (!skip)
                            {
                                imagesReader.Close();
                            }
                        }
                    }
                    // Child readers still open are closed before the cardholder reader.
                    if (!accessLevelsReader.IsClosed)
                    {
                        accessLevelsReader.Close();
                    }
                    if (!cardsDbReader.IsClosed)
                    {
                        cardsDbReader.Close();
                    }
                    if (!customFieldsReader.IsClosed)
                    {
                        customFieldsReader.Close();
                    }
                    cardholderReader.Close();
                }
            }
        }
    }
}
