/*
 * Imports cardholders from a table already read from an import file, or deletes them. The longer
 * Initialize overload first runs the shorter one, which switches to and opens the database and
 * stores the field map, logger and event callback. It then prepares the drop-down, access-level
 * and card helpers; card columns and card rows are handled only after this.
 * CollectCardholdersFullData builds the local table that Import and Delete match rows against, and
 * Import adds each cardholder it creates to that table and its index. Counters build up in fields
 * until LogSummary or LogSummaryDeleted writes them to the import log and sends one event.
 */
using System.Data;
using System.Reflection;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon.Models;
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;

namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    /// <summary>
    /// The cardholder import engine run by CardholderImport and CardholdersDelete: each row of the
    /// import table is matched to the local cardholders (by EmployeeID when it must be unique and
    /// is mapped, otherwise by first, middle and last name), then added, updated, skipped or deleted
    /// by the import rules. Drop-down names and access-level names become IDs first (the drop-down
    /// and access-level helpers), and the mapped custom fields (ID | 768), image and signature
    /// (10001, 10002), tenants and cards (ImportCardsHelper) follow each cardholder.
    /// </summary>
    internal class ImportCardholdersHelper : IImportCardholdersHelper
    {
        /// <summary>
        /// A mapped column ID at or above this flag and below ImageFieldID is a custom field. Its
        /// custom field ID is the column ID with the flag bits cleared: 773 &amp; ~768 gives 5.
        /// </summary>
        private const int CustomFieldFlag = 768;
        /// <summary>
        /// Both picture IDs lie above the custom-field range, so ProcessCustomFields never picks
        /// them up. ProcessImages matches them without looking at Card.
        /// </summary>
        private const int ImageFieldID = 10001;
        private const int SignFieldID = 10002;

        private readonly ILogger<ImportCardholdersHelper> logger;
        private readonly IMillenniumNet millenniumNet;
        private readonly ICardholdersCommon cardholdersCommon;
        private readonly IDropDownEntitiesHelper dropDownEntitiesHelper;
        private readonly IImportCardsHelper importCardsHelper;
        private readonly IAccessLevelsHelper accessLevelsHelper;

        private int CompanyID;
        private List<CardholderFieldMap> fieldsMap = new List<CardholderFieldMap>();
        private bool IsEmployeeIDIsUnique;
        private IImportLogger importLogger;
        private bool importNewDropDownEntries;
        private string imagesPath = string.Empty;
        private string signPath = string.Empty;
        private Action<HardwareEventMessage> sendEvent;
        private string AssignToTenant = string.Empty;
        /// <summary>
        /// Set only at the end of the longer Initialize overload, after the three helpers are
        /// ready. With it false, the card columns, ProcessCards, the card counts in HasChanges and
        /// the card lines of LogSummary are all left out.
        /// </summary>
        private bool cardsInitialized;

        /// <summary>
        /// Added and updated cardholders and drop-down entries are kept in summary; skipped and
        /// deleted ones are counted beside it. Nothing in this class resets these counters, so they
        /// add up across every Import and Delete on the instance.
        /// </summary>
        private readonly ImportSummary summary = new ImportSummary();
        private int cardholdersSkipped;
        private int cardholdersDeleted;

        public ImportCardholdersHelper(ILogger<ImportCardholdersHelper> logger, IMillenniumNet millenniumNet, ICardholdersCommon cardholdersCommon,
            IDropDownEntitiesHelper dropDownEntitiesHelper, IImportCardsHelper importCardsHelper, IAccessLevelsHelper accessLevelsHelper)
        {
            this.logger = logger;
            this.millenniumNet = millenniumNet;
            this.cardholdersCommon = cardholdersCommon;
            this.dropDownEntitiesHelper = dropDownEntitiesHelper;
            this.importCardsHelper = importCardsHelper;
            this.accessLevelsHelper = accessLevelsHelper;
        }

        /// <summary>
        /// Skipped rows and added drop-down entries or access levels do not count. For example, a
        /// run with 0 cardholders added or updated but 2 cards updated reports true, but only when
        /// cards were set up.
        /// </summary>
        public bool HasChanges => summary.CardholdersAdded + summary.CardholdersUpdated + cardholdersDeleted
            + (cardsInitialized ? importCardsHelper.CardsAdded + importCardsHelper.CardsUpdated + importCardsHelper.CardsDeleted : 0) > 0;
        /// <summary>
        /// Overwritten by each cardholder that is processed, so after a run it describes the last
        /// one.
        /// </summary>
        public CardholderImportCardholder ImportResult { get; } = new CardholderImportCardholder();
        public string ImagesSourcePath { get; set; } = string.Empty;
        public string SignsSourcePath { get; set; } = string.Empty;

        /// <summary>
        /// The shorter overload runs first, so this.fieldsMap is already non-null when it is handed
        /// to the card helper. A null path or tenant list is stored as empty. If any helper's
        /// Initialize throws, cardsInitialized stays false.
        /// </summary>
        public async Task Initialize(int CompanyID, string DatabaseName, List<CardholderFieldMap> fieldsMap, bool IsEmployeeIDIsUnique, IImportLogger importLogger, bool importNewDropDownEntries, string workingDirPath, string imagesPath, string signPath, bool DontReplaceAccessLevel, Action<HardwareEventMessage> sendEvent, string AssignToTenant)
        {
            await Initialize(CompanyID, DatabaseName, fieldsMap, IsEmployeeIDIsUnique, importLogger, workingDirPath, sendEvent).ConfigureAwait(false);
            this.importNewDropDownEntries = importNewDropDownEntries;
            this.imagesPath = imagesPath ?? string.Empty;
            this.signPath = signPath ?? string.Empty;
            this.AssignToTenant = AssignToTenant ?? string.Empty;

            await dropDownEntitiesHelper.Initialize(DatabaseName, importLogger).ConfigureAwait(false);
            await accessLevelsHelper.Initialize(DatabaseName, importLogger).ConfigureAwait(false);
            // The card helper receives DisplayNameParent and the cardholdersCommon delegates as
            // callbacks, so it names and classifies fields the same way this class does.
            await importCardsHelper.Initialize(DatabaseName, importLogger, cardholdersCommon.IsCardField, this.fieldsMap, DisplayNameParent, cardholdersCommon.FieldIDtoName, DontReplaceAccessLevel).ConfigureAwait(false);
            cardsInitialized = true;
        }

        public async Task Initialize(int CompanyID, string DatabaseName, List<CardholderFieldMap> fieldsMap, bool IsEmployeeIDIsUnique, IImportLogger importLogger, string workingDirPath, Action<HardwareEventMessage> sendEvent)
        {
            this.CompanyID = CompanyID;
            // A null map becomes an empty list, so the LINQ queries over fieldsMap in the other
            // methods can run without a null check.
            this.fieldsMap = fieldsMap ?? new List<CardholderFieldMap>();
            this.IsEmployeeIDIsUnique = IsEmployeeIDIsUnique;
            this.importLogger = importLogger;
            this.sendEvent = sendEvent;
            // The pictures of an unpacked archive lie in its Images and Signs folders, as the
            // cardholder export writes them.
            ImagesSourcePath = Path.Combine(workingDirPath, "Images");
            SignsSourcePath = Path.Combine(workingDirPath, "Signs");

            // The database is switched and opened before cardholdersCommon is initialised.
            // FieldIDtoName, which CardholderProperties and FillCardholder read, comes from that
            // object.
            millenniumNet.ChangeDatabase(DatabaseName);
            await millenniumNet.OpenAsync().ConfigureAwait(false);
            await cardholdersCommon.Initialize(DatabaseName, false).ConfigureAwait(false);
        }

        /// <summary>
        /// The local cardholders as a table keyed by ID, one column per cardholder field (named as
        /// CardholderField names it) and, when the cards are loaded, one per card field of each
        /// card number in use (card number + field name, as ImportCardsHelper.ObtainCards fills them).
        /// </summary>
        public async Task<DataTable> CollectCardholdersFullData(int? operatorID, int[]? IDs = null)
        {
            var table = new DataTable();
            table.Columns.Add("ID", typeof(int));
            // With ID as the primary key, adding two rows with the same ID throws, so each
            // cardholder appears once.
            table.PrimaryKey = new[] { table.Columns["ID"] };
            // Materialised once so the reflection lookup is not repeated for every cardholder, and
            // the columns and the row values use the same property list.
            var properties = CardholderProperties().ToList();
            foreach (var property in properties)
                table.Columns.Add(property.Name, typeof(object));

            // Every cardholder the operator may see is loaded and then filtered in memory. A null
            // IDs array keeps all of them; otherwise IDs.Contains scans the array once per
            // cardholder.
            foreach (var cardholder in await millenniumNet.Cardholders_GetListAsync(OperatorID: operatorID).ConfigureAwait(false))
            {
                if (IDs != null && !IDs.Contains(cardholder.ID))
                    continue;
                var row = table.NewRow();
                row["ID"] = cardholder.ID;
                foreach (var property in properties)
                    row[property.Name] = property.GetValue(cardholder) ?? DBNull.Value;
                table.Rows.Add(row);
            }

            if (cardsInitialized)
            {
                CardholderField[] cardFields = { CardholderField.Card_PrintedNumber, CardholderField.Card_EncodedCardNumber, CardholderField.Card_ActivationDate,
                    CardholderField.Card_ExpirationDate, CardholderField.Card_Active, CardholderField.Card_CardFormat, CardholderField.Card_FacilityCode,
                    CardholderField.Card_BadgeType, CardholderField.Card_CardClass, CardholderField.Card_PINCode, CardholderField.Card_IssueCode, CardholderField.Card_AssaAbloyUserFlag };
                // Each distinct card number gets twelve columns named by the number followed by
                // the field name; card number 1 gives 1Card_PrintedNumber, 1Card_Active and so on.
                // Distinct matters because Columns.Add throws on a repeated name.
                foreach (var cardNumber in (await millenniumNet.Cards_GetListAsync().ConfigureAwait(false)).Select(c => c.CardNumber).Distinct())
                    foreach (var field in cardFields)
                        table.Columns.Add(cardNumber.ToString() + field.ToString(), typeof(object));
                await importCardsHelper.ObtainCards(table).ConfigureAwait(false);
            }
            // Marks every row as Unchanged, so later edits to the table can be told apart from the
            // loaded data by RowState.
            table.AcceptChanges();
            return table;
        }

        public async Task Import(DataTable importTable, DataTable localTable, ImportRules importRules, bool AutoDetectTenantID)
        {
            // KeyFields throws when the names needed for matching are not mapped, so the whole
            // import stops before any row is touched.
            var keyFields = KeyFields();
            // The index is built once. Import keeps it current for the cardholders it adds, so
            // later rows of the same file find them.
            var localRows = IndexLocalRows(localTable, keyFields);
            bool hasCardFields = fieldsMap.Any(f => f.Card != 0);

            foreach (DataRow row in importTable.Rows)
            {
                // The name is taken before the try so that the catch can log it.
                string name = DisplayNameParent(row);
                try
                {
                    // Drop-down and access-level names are turned into IDs in the row itself
                    // before anything reads it. FillCardholder parses those IDs as ints, and
                    // ProcessTenants looks the access-level IDs up. The same flag that allows new
                    // drop-down entries also allows new access levels.
                    await dropDownEntitiesHelper.ProcessDropDownEntities(row, fieldsMap, importNewDropDownEntries).ConfigureAwait(false);
                    await accessLevelsHelper.ProcessAccessLevels(row, fieldsMap, importNewDropDownEntries, AutoDetectTenantID).ConfigureAwait(false);

                    // Null means a key cell the match needs is empty, so the row cannot be matched
                    // and is counted as skipped.
                    var key = ImportKey(row, keyFields);
                    if (key == null)
                    {
                        await Skipped(name, $"{string.Join(", ", keyFields)} is empty").ConfigureAwait(false);
                        continue;
                    }
                    // With no match, matches stays null and the row becomes a new cardholder. More
                    // than one match is ambiguous, so nothing is written for the row.
                    localRows.TryGetValue(key, out var matches);
                    if (matches?.Count > 1)
                    {
                        cardholdersSkipped++;
                        await importLogger.Write("Cardholder '{0}' has been skipped because {1} cardholders match it", LogLevel.Warning, name, matches.Count).ConfigureAwait(false);
                        continue;
                    }

                    var localRow = matches?.FirstOrDefault();
                    Cardholder cardholder;
                    bool isNew = localRow == null;
                    if (isNew)
                    {
                        if (importRules == ImportRules.OnlyUpdate)
                        {
                            await Skipped(name, "Import rule is Only Update").ConfigureAwait(false);
                            continue;
                        }
                        // The names are checked after filling the cardholder because, when rows
                        // are matched by EmployeeID, the name cells may be unmapped or hold NULL,
                        // and NULL clears them.
                        cardholder = new Cardholder { CardholderType = CardholderType.Cardholder };
                        await FillCardholder(cardholder, row, name).ConfigureAwait(false);
                        if (string.IsNullOrWhiteSpace(cardholder.FirstName) || string.IsNullOrWhiteSpace(cardholder.LastName))
                        {
                            await Skipped(name, "First Name and Last Name are required for a new cardholder").ConfigureAwait(false);
                            continue;
                        }
                        var added = await millenniumNet.Cardholders_AddAsync(cardholder).ConfigureAwait(false);
                        // Cardholders_Add takes only part of the fields: the rest is written by the
                        // update that follows.
                        cardholder.ID = added.ID;
                        await millenniumNet.Cardholders_UpdateAsync(cardholder).ConfigureAwait(false);
                        summary.CardholdersAdded++;
                        await importLogger.Write("Cardholder '{0}' created", name).ConfigureAwait(false);

                        // A later row of the file for the same cardholder finds this one.
                        localRow = localTable.NewRow();
                        localRow["ID"] = cardholder.ID;
                        foreach (var property in CardholderProperties())
                            localRow[property.Name] = property.GetValue(cardholder) ?? DBNull.Value;
                        localTable.Rows.Add(localRow);
                        localRows[key] = new List<DataRow> { localRow };
                    }
                    else
                    {
                        // The local row supplies only the ID. The cardholder is reloaded, so
                        // fields not in the import keep their stored values when it is updated. If
                        // the cardholder is gone, First throws and the catch counts the row as
                        // skipped.
                        int id = (int)localRow["ID"];
                        cardholder = (await millenniumNet.Cardholders_GetListAsync(ID: id).ConfigureAwait(false)).First();
                        if (importRules == ImportRules.OnlyInsert)
                        {
                            // The cardholder stays as it is; its cards still follow the rule in
                            // ImportCardsHelper (new cards are added).
                            cardholdersSkipped++;
                            await importLogger.Write("Cardholder '{0}' has been skipped because: {1}", LogLevel.Information, name, "Import rule is Only Insert").ConfigureAwait(false);
                        }
                        else
                        {
                            await FillCardholder(cardholder, row, name).ConfigureAwait(false);
                            await millenniumNet.Cardholders_UpdateAsync(cardholder).ConfigureAwait(false);
                            summary.CardholdersUpdated++;
                            await importLogger.Write("Cardholder '{0}' updated", name).ConfigureAwait(false);
                        }
                    }

                    // Tenants, custom fields and pictures are written only for a cardholder that
                    // was added or updated in this row.
                    if (isNew || importRules != ImportRules.OnlyInsert)
                    {
                        await ProcessTenants(cardholder, row, isNew, AutoDetectTenantID, name).ConfigureAwait(false);
                        await ProcessCustomFields(cardholder.ID, row, name).ConfigureAwait(false);
                        await ProcessImages(cardholder.ID, row, name).ConfigureAwait(false);
                        SetImportResult(cardholder);
                    }
                    // Cards are processed whenever the map has card columns and the card helper is
                    // set up. This includes an existing cardholder skipped under OnlyInsert, so
                    // such a cardholder can be counted as skipped while its cards change.
                    if (hasCardFields && cardsInitialized)
                    {
                        await importCardsHelper.ProcessCards(row, localRow, importRules, cardholder.ID, AutoDetectTenantID).ConfigureAwait(false);
                        SetImportResult(cardholder);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure ends only this row, and the loop goes on. A row that fails after
                    // its cardholder was added is counted both as added and as skipped.
                    cardholdersSkipped++;
                    logger.LogError(ex, $"{Helpers.GetMethodFullName(this, nameof(Import))}(); cardholder '{name}'");
                    // The exception text becomes part of the format string, so its braces are
                    // doubled; a brace in the message then prints as written instead of being read
                    // as a placeholder.
                    await importLogger.Write("Error occurs while importing cardholder '{0}': " + ex.Message.Replace("{", "{{").Replace("}", "}}"), LogLevel.Error, name).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Matches rows the same way Import does, but without converting drop-down or access-level
        /// values, because only the key cells are read.
        /// </summary>
        public async Task Delete(DataTable importTable, DataTable localTable)
        {
            var keyFields = KeyFields();
            var localRows = IndexLocalRows(localTable, keyFields);
            foreach (DataRow row in importTable.Rows)
            {
                string name = DisplayNameParent(row);
                try
                {
                    var key = ImportKey(row, keyFields);
                    // Covers an empty key cell as well as a key that has no local cardholder.
                    if (key == null || !localRows.TryGetValue(key, out var matches) || matches.Count == 0)
                    {
                        cardholdersSkipped++;
                        await importLogger.Write("Cardholder deleting. Cardholder {0} not found.", LogLevel.Warning, name).ConfigureAwait(false);
                        continue;
                    }
                    if (matches.Count > 1)
                    {
                        cardholdersSkipped++;
                        await importLogger.Write("Cardholder '{0}' has been skipped because {1} cardholders match it", LogLevel.Warning, name, matches.Count).ConfigureAwait(false);
                        continue;
                    }
                    int id = (int)matches[0]["ID"];
                    await millenniumNet.Cardholders_DeleteAsync(id).ConfigureAwait(false);
                    // Removing the key makes a repeated row of the file report "not found" instead
                    // of trying to delete the same cardholder again.
                    localRows.Remove(key);
                    cardholdersDeleted++;
                    ImportResult.CardholderID = id;
                    // The names come from the local row, which still exists after the delete. A
                    // DBNull cell gives an empty string.
                    ImportResult.FirstName = matches[0]["FirstName"] as string ?? string.Empty;
                    ImportResult.LastName = matches[0]["LastName"] as string ?? string.Empty;
                    ImportResult.MiddleName = matches[0]["MiddleName"] as string ?? string.Empty;
                    await importLogger.Write("Cardholder '{0}' deleted", name).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    cardholdersSkipped++;
                    logger.LogError(ex, $"{Helpers.GetMethodFullName(this, nameof(Delete))}(); cardholder '{name}'");
                    await importLogger.Write("Error occurs while deleting cardholder '{0}': " + ex.Message.Replace("{", "{{").Replace("}", "}}"), LogLevel.Error, name).ConfigureAwait(false);
                }
            }
        }

        public async Task LogSummary()
        {
            // The drop-down count lives in the helper and is copied into summary only here, when
            // the summary is written.
            summary.DropDownEntryAdded = dropDownEntitiesHelper.DropDownEntryAdded;
            var lines = new List<string>
            {
                $"Cardholders added: {summary.CardholdersAdded}",
                $"Cardholders updated: {summary.CardholdersUpdated}",
                $"Cardholders skipped: {cardholdersSkipped}",
                $"Drop down entries added: {summary.DropDownEntryAdded}",
                $"Access levels added: {accessLevelsHelper.AccessLevelsAdded}",
            };
            if (cardsInitialized)
            {
                lines.Add($"Cards added: {importCardsHelper.CardsAdded}");
                lines.Add($"Cards updated: {importCardsHelper.CardsUpdated}");
                lines.Add($"Cards deleted: {importCardsHelper.CardsDeleted}");
                lines.Add($"Cards skipped: {importCardsHelper.CardsSkipped}");
            }
            await WriteSummary(lines, EventStateValue.CardholderImport.ExecutionStatus.ValueIDs.ImportSummary).ConfigureAwait(false);
        }

        public Task LogSummaryDeleted()
        {
            return WriteSummary(new List<string>
            {
                $"Cardholders deleted: {cardholdersDeleted}",
                $"Cardholders skipped: {cardholdersSkipped}",
            }, EventStateValue.CardholderImport.ExecutionStatus.ValueIDs.DeleteSummary);
        }

        /// <summary>
        /// Each line is written to the import log on its own, then all of them, joined with CRLF,
        /// become the AdditionalInfo of a single event. With no sendEvent callback, only the log is
        /// written.
        /// </summary>
        private async Task WriteSummary(List<string> lines, EventStateValue.CardholderImport.ExecutionStatus.ValueIDs valueID)
        {
            foreach (var line in lines)
                await importLogger.Write(line).ConfigureAwait(false);
            sendEvent?.Invoke(new HardwareEventMessage
            {
                ObjectTypeID = ObjectType.CardholderImport,
                ObjectID = 0,
                Time = DateTime.Now,
                StateValueID = new EventStateValue.CardholderImport.ExecutionStatus(valueID),
                FormatArgs = null,
                ObjectName = "Cardholder import",
                Tenants = new List<int>() { 0 },
                AdditionalInfo = string.Join("\r\n", lines),
                CompanyID = CompanyID
            });
        }

        /// <summary>
        /// The cardholder's own fields: the writable members of CardholderBase named as a
        /// CardholderField.
        /// </summary>
        private IEnumerable<PropertyInfo> CardholderProperties()
        {
            // Distinct keeps a name that several field IDs share from producing a second column of
            // the same name. Names with no matching property, or a read-only one, are dropped,
            // which the null-forgiving operator then relies on.
            return cardholdersCommon.FieldIDtoName.Values.Distinct()
                .Select(name => typeof(CardholderBase).GetProperty(name))
                .Where(p => p != null && p.CanWrite)!;
        }

        /// <summary>
        /// Leaves out card columns and every column at or above CustomFieldFlag, which includes the
        /// custom fields and both picture columns.
        /// </summary>
        private static bool IsCardholderField(CardholderFieldMap item) =>
            item.Card == 0 && item.SystemColumnID < CustomFieldFlag;

        /// <summary>
        /// Writes the mapped cardholder fields of the row into the cardholder: an empty cell keeps
        /// the value, the text NULL clears it, a drop-down ID of -1 clears it.
        /// </summary>
        private async Task FillCardholder(Cardholder cardholder, DataRow row, string name)
        {
            foreach (var item in fieldsMap.Where(IsCardholderField))
            {
                // A column ID that cardholdersCommon does not know is skipped without a message.
                if (!cardholdersCommon.FieldIDtoName.TryGetValue(item.SystemColumnID, out var fieldName))
                    continue;
                var property = typeof(CardholderBase).GetProperty(fieldName);
                if (property == null || !property.CanWrite)
                    continue;
                var text = row[item.UserColumnID]?.ToString()?.Trim();
                if (string.IsNullOrEmpty(text))
                    continue;
                if (string.Compare(text, "NULL", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    property.SetValue(cardholder, null);
                    continue;
                }

                // Nullable property types are unwrapped, so an int? property is parsed the same
                // way as an int one.
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (type == typeof(string))
                {
                    property.SetValue(cardholder, text);
                }
                else if (type == typeof(DateTime))
                {
                    // The date is parsed with the current culture. An unparsable date is logged,
                    // and the property keeps its value.
                    if (DateTime.TryParse(text, out var date))
                        property.SetValue(cardholder, date);
                    else
                        await importLogger.Write("Cardholder '{0}' contains invalid date in field {1}.", LogLevel.Warning, name, item.SystemColumnName ?? fieldName).ConfigureAwait(false);
                }
                else if (type == typeof(int))
                {
                    // "7" stores 7 and "-1" stores null. Text that is not a number is logged and
                    // leaves the value as it was.
                    if (int.TryParse(text, out var number))
                        property.SetValue(cardholder, number == -1 ? null : number);
                    else
                        await importLogger.Write("Cardholder '{0}' contains invalid value '{1}' in field {2}.", LogLevel.Warning, name, text, item.SystemColumnName ?? fieldName).ConfigureAwait(false);
                }
                else if (type == typeof(bool))
                {
                    // "1" is true and "0" is false; any other text goes through
                    // Converter.ToBoolean with false as its fallback. Property types other than
                    // string, DateTime, int and bool are not written.
                    property.SetValue(cardholder, text == "1" || (text != "0" && Converter.ToBoolean(text, false)));
                }
            }
        }

        private async Task ProcessTenants(Cardholder cardholder, DataRow row, bool isNew, bool AutoDetectTenantID, string name)
        {
            try
            {
                // For example, "3; 5,,x" yields 3 and 5. Entries that convert to a negative
                // number, including the -1 fallback, are dropped.
                var tenants = AssignToTenant.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => Converter.ToInt32(x.Trim(), -1)).Where(x => x >= 0).ToList();
                // By this point the access-level cells hold IDs as text, because
                // ProcessAccessLevels has run. The int.MinValue written for NULL, and any ID not
                // in the map, add no tenant.
                if (AutoDetectTenantID)
                {
                    // The tenants of the access levels given in the row.
                    foreach (var item in fieldsMap.Where(f => f.Card != 0 && f.SystemColumnID >= (int)CardholderField.Card_AccessLevel0 && f.SystemColumnID < (int)CardholderField.Card_ActivationDateAccessLevel0))
                        if (int.TryParse(row[item.UserColumnID] as string, out var accessLevelID) && accessLevelsHelper.AccessLevelsIDToTenantID.TryGetValue(accessLevelID, out var tenantID))
                            tenants.Add(tenantID);
                }
                if (tenants.Count == 0)
                    return;
                // A new cardholder has no tenants yet, so the database read is skipped for it.
                var assigned = isNew ? new List<int>() : (await millenniumNet.CardholderTenants_GetListAsync(cardholder.ID).ConfigureAwait(false)).Select(x => x.TenantID).ToList();
                // Only tenants not already assigned are added, each once. Existing assignments are
                // never removed here.
                foreach (var tenantID in tenants.Distinct().Except(assigned))
                    await millenniumNet.CardholderTenants_AddAsync(new CardholderTenant { CardholderID = cardholder.ID, TenantID = tenantID }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The failure is logged but not rethrown, so the cardholder still counts as added
                // or updated.
                await importLogger.Write("Unable to process tenants for cardholder '{0}'. Reason: {1}", LogLevel.Error, name, ex.Message).ConfigureAwait(false);
            }
        }

        private async Task ProcessCustomFields(int cardholderID, DataRow row, string name)
        {
            // Empty cells leave the stored value alone, and NULL stores a null value. Each field
            // has its own try, so one failing field does not stop the others.
            foreach (var item in fieldsMap.Where(f => f.Card == 0 && f.SystemColumnID >= CustomFieldFlag && f.SystemColumnID < ImageFieldID))
            {
                var text = row[item.UserColumnID]?.ToString()?.Trim();
                if (string.IsNullOrEmpty(text))
                    continue;
                try
                {
                    await millenniumNet.CardholderCustomFieldDatas_UpdateAsync(new CardholderCustomFieldData
                    {
                        CardholderID = cardholderID,
                        FieldID = item.SystemColumnID & ~CustomFieldFlag,
                        Field = item.SystemColumnName ?? string.Empty,
                        Value = string.Compare(text, "NULL", StringComparison.InvariantCultureIgnoreCase) == 0 ? null : text,
                    }).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    await importLogger.Write("Unable to process custom fields for cardholder '{0}'. Reason: {1}", LogLevel.Error, name, ex.Message).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// The image and signature cells name a file of the archive (Images, Signs or its root): it is
        /// copied into the customer's folder and recorded for the cardholder.
        /// </summary>
        private async Task ProcessImages(int cardholderID, DataRow row, string name)
        {
            // Card is not checked here, unlike the other field filters in this class.
            foreach (var item in fieldsMap.Where(f => f.SystemColumnID == ImageFieldID || f.SystemColumnID == SignFieldID))
            {
                var fileName = row[item.UserColumnID]?.ToString()?.Trim();
                if (string.IsNullOrEmpty(fileName))
                    continue;
                bool isImage = item.SystemColumnID == ImageFieldID;
                var type = isImage ? ImageType.CardholderImage : ImageType.CardholderSign;
                var folder = isImage ? imagesPath : signPath;
                try
                {
                    // Path.GetFileName drops any folders in the cell, so only the file name is
                    // used. For example, "x/ann.jpg" is looked for as ann.jpg, first in Images or
                    // Signs and then in the archive root, which is the parent of ImagesSourcePath.
                    var source = Path.Combine(isImage ? ImagesSourcePath : SignsSourcePath, Path.GetFileName(fileName));
                    if (!File.Exists(source))
                        source = Path.Combine(Path.GetDirectoryName(ImagesSourcePath) ?? string.Empty, Path.GetFileName(fileName));
                    // With no target folder, or no file found, the picture is skipped without a
                    // message.
                    if (string.IsNullOrEmpty(folder) || !File.Exists(source))
                        continue;
                    // An existing file of the same name in the target folder is overwritten. The
                    // stored record is then deleted and re-added, so the cardholder keeps one
                    // picture of this type.
                    File.Copy(source, Path.Combine(folder, Path.GetFileName(fileName)), true);
                    await millenniumNet.CardholderImages_DeleteAsync(cardholderID, type).ConfigureAwait(false);
                    await millenniumNet.CardholderImages_AddAsync(new CardholderImage { CardholderID = cardholderID, ImageTypeID = type, FileName = Path.GetFileName(fileName) }).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    await importLogger.Write("Unable to insert image for cardholder '{0}'. Reason: {1}", LogLevel.Error, name, ex.Message).ConfigureAwait(false);
                }
            }
        }

        private Task Skipped(string name, string reason)
        {
            cardholdersSkipped++;
            return importLogger.Write("Cardholder '{0}' has been skipped because: {1}", LogLevel.Warning, name, reason);
        }

        private void SetImportResult(Cardholder cardholder)
        {
            ImportResult.CardholderID = cardholder.ID;
            ImportResult.FirstName = cardholder.FirstName ?? string.Empty;
            ImportResult.LastName = cardholder.LastName ?? string.Empty;
            ImportResult.MiddleName = cardholder.MiddleName ?? string.Empty;
        }

        /// <summary>
        /// The fields a row is matched by: EmployeeID when it must be unique and is mapped, else
        /// the names. A file without them cannot be matched.
        /// </summary>
        private List<CardholderField> KeyFields()
        {
            // A field counts as mapped only through a non-card column, which is the same test Cell
            // uses.
            bool Mapped(CardholderField field) => fieldsMap.Any(f => f.Card == 0 && f.SystemColumnID == (int)field);
            if (IsEmployeeIDIsUnique && Mapped(CardholderField.EmployeeID))
                return new List<CardholderField> { CardholderField.EmployeeID };
            if (!Mapped(CardholderField.FirstName))
                throw new ExecutionException("Import file does not has field FirstName.", true);
            if (!Mapped(CardholderField.LastName))
                throw new ExecutionException("Import file does not has field LastName.", true);
            var fields = new List<CardholderField> { CardholderField.FirstName, CardholderField.LastName };
            if (Mapped(CardholderField.MiddleName))
                fields.Add(CardholderField.MiddleName);
            return fields;
        }

        /// <summary>
        /// Values are trimmed and upper-cased, so matching ignores case and surrounding spaces.
        /// They are joined with the unit-separator character, so "AB"+"C" and "A"+"BC" give
        /// different keys. For example, ["Ann ", "lee", null] gives "ANN␟LEE␟", with ␟ standing for
        /// the separator.
        /// </summary>
        private static string MatchKey(IEnumerable<string?> values) =>
            string.Join("\u001F", values.Select(v => (v ?? string.Empty).Trim().ToUpperInvariant()));

        private string? ImportKey(DataRow row, List<CardholderField> keyFields)
        {
            var values = keyFields.Select(field => Cell(row, field)).ToList();
            // Names: both first and last are needed; EmployeeID: it is needed.
            if (values.Take(keyFields[0] == CardholderField.EmployeeID ? 1 : 2).Any(string.IsNullOrWhiteSpace))
                return null;
            // A middle name is optional, so an empty middle cell gives an empty last part, which
            // matches a local row whose middle name is DBNull.
            return MatchKey(values);
        }

        /// <summary>
        /// A key column missing from the local table counts as empty. Local rows with empty keys
        /// are indexed too, but ImportKey never produces the empty key such rows would need.
        /// </summary>
        private static Dictionary<string, List<DataRow>> IndexLocalRows(DataTable localTable, List<CardholderField> keyFields)
        {
            var index = new Dictionary<string, List<DataRow>>();
            foreach (DataRow row in localTable.Rows)
            {
                var key = MatchKey(keyFields.Select(field => localTable.Columns.Contains(field.ToString()) ? row[field.ToString()]?.ToString() : null));
                if (!index.TryGetValue(key, out var rows))
                    index[key] = rows = new List<DataRow>();
                rows.Add(row);
            }
            return index;
        }

        private string? Cell(DataRow row, CardholderField field)
        {
            var item = fieldsMap.FirstOrDefault(f => f.Card == 0 && f.SystemColumnID == (int)field);
            // Takes the first non-card column mapped to the field. An unmapped field gives null,
            // and a DBNull cell gives an empty string.
            return item == null ? null : row[item.UserColumnID]?.ToString()?.Trim();
        }

        /// <summary>
        /// The cardholder of an import row as the log names it: "Last, First", or the EmployeeID.
        /// </summary>
        private string DisplayNameParent(DataRow row)
        {
            var last = Cell(row, CardholderField.LastName);
            var first = Cell(row, CardholderField.FirstName);
            if (string.IsNullOrWhiteSpace(last) && string.IsNullOrWhiteSpace(first))
                return Cell(row, CardholderField.EmployeeID) ?? string.Empty;
            // "Lee" and "Ann" give "Lee, Ann". With only a first name "Ann", ", Ann" is trimmed to
            // "Ann". With neither name, the EmployeeID or an empty string is used.
            return $"{last}, {first}".Trim(' ', ',');
        }
    }
}
