/*
 * Synchronizes card records and their access levels for cardholders during a cardholder import,
 * working from DataRows whose columns are described by a list of field maps. Initialize must run
 * first: it points the data provider at the target database and caches the cards, the existing
 * card access levels, the card formats and the default expiration settings. ProcessCards and its
 * helpers then read and extend those caches as rows are processed. For each mapped card slot of a
 * row, ProcessCards deletes, updates, inserts or skips the card according to the import rules,
 * with PrepareCard turning cell text into card properties, and then ProcessAccessLevels writes
 * that slot's access levels. ObtainCards works the other way, copying stored card values into a
 * table keyed by cardholder ID, while outcomes are counted in the Cards* properties and reported
 * through the import logger.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon.Models;
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;

namespace GalleLin.ServerCommon.Services.CardholdersImport;

internal class ImportCardsHelper : IImportCardsHelper
{
    private readonly ILogger<ImportCardsHelper> logger;
    private readonly IMillenniumNet millenniumNet;
    /// <summary>
    /// In-memory copy of the cards loaded by Initialize; ProcessCards looks up existing cards here
    /// by cardholder ID and card number, and InsertCard appends new cards so a later row for the
    /// same slot is handled as an update.
    /// </summary>
    private IList<Card> Cards;
    /// <summary>
    /// Cached card access level records used to find a card's existing levels and occupied
    /// positions; ProcessAccessLevels adds entries for positions it writes so later rows in the
    /// same run see them as taken.
    /// </summary>
    private IList<CardImportInfo> CardAccessLevels;
    private IImportLogger importLogger;
    private Func<int, bool> IsCardField;
    /// <summary>
    /// Field maps for the import; entries with a non-zero Card belong to that card slot,
    /// SystemColumnID names the target card field, and UserColumnID selects the source column in
    /// the import row.
    /// </summary>
    private List<CardholderFieldMap> FieldsMap;
    private Func<DataRow, string> DisplayNameParent;
    /// <summary>
    /// Used by PrepareCard only as a filter: a mapped field whose SystemColumnID has no entry here
    /// is ignored.
    /// </summary>
    private Dictionary<int, string> FieldIDtoName;

    /// <summary>
    /// Defaults applied by PrepareCard when a card has no expiration date; Initialize reads which
    /// one applies from the customer options, using the period in days when the period option is on
    /// and the fixed date otherwise.
    /// </summary>
    private DateTime DefaultCardExpirationDate = DateTime.Today;
    private int DefaultCardExpirationPeriod = 720;
    private bool DefaultCardExpirationIsPeriod = false;
    /// <summary>
    /// When set, ProcessAccessLevels puts a new access level into the first free position for the
    /// card and tenant instead of the position named by its column, and does not move an existing
    /// level to the column's position.
    /// </summary>
    private bool DontReplaceAccessLevel;

    /// <summary>
    /// Lookups between card format names and IDs, filled by Initialize and used by PrepareCard to
    /// resolve the Card Format cell; formats with an empty name are left out of both.
    /// </summary>
    public Dictionary<string, int> CardFormatsNameToID { get; private set; }
    public Dictionary<int, string> CardFormatsIDToName { get; private set; }

    /// <summary>
    /// The format dictionaries are created once here and only cleared and refilled by Initialize,
    /// so the instances exposed by the properties stay the same across runs.
    /// </summary>
    public ImportCardsHelper(ILogger<ImportCardsHelper> logger, IMillenniumNet millenniumNet)
    {
        this.logger = logger;
        this.millenniumNet = millenniumNet;

        CardFormatsNameToID = new Dictionary<string, int>();
        CardFormatsIDToName = new Dictionary<int, string>();
    }

    /// <summary>
    /// Running totals for ProcessCards; Initialize does not reset them, so they add up across every
    /// call on this instance.
    /// </summary>
    public int CardsAdded { get; private set; }
    public int CardsUpdated { get; private set; }
    public int CardsDeleted { get; private set; }
    public int CardsSkipped { get; private set; }

    /// <summary>
    /// The parameters are stored before any database call, so they are set even if loading fails. A
    /// failure in the database steps is logged as an error and reported as a warning through the
    /// import logger instead of being thrown, and the remaining loading steps are not run.
    /// </summary>
    public async Task Initialize(string DatabaseName, IImportLogger importLogger, Func<int, bool> IsCardField, List<CardholderFieldMap> FieldsMap, Func<DataRow, string> DisplayNameParent, Dictionary<int, string> FieldIDtoName, bool DontReplaceAccessLevel)
    {
        try
        {
            this.FieldIDtoName = FieldIDtoName;
            this.IsCardField = IsCardField;
            this.importLogger = importLogger;
            this.FieldsMap = FieldsMap;
            this.DisplayNameParent = DisplayNameParent;
            this.DontReplaceAccessLevel = DontReplaceAccessLevel;

            // Clearing first keeps formats from a previously loaded database from surviving a
            // second Initialize.
            CardFormatsNameToID.Clear();
            CardFormatsIDToName.Clear();

            // The database is switched before opening so that every list read below comes from
            // DatabaseName.
            millenniumNet.ChangeDatabase(DatabaseName);
            await millenniumNet.OpenAsync();

            Cards = await millenniumNet.Cards_GetListAsync(null, null, null, null, null);

            CardAccessLevels = await millenniumNet.CardAccessLevels_CardholderImportHelperAsync();

            // If two formats share a name, the later one in the list wins in the name-to-ID map
            // while both IDs stay in the ID-to-name map.
            foreach (var cardFormat in await millenniumNet.CardFormats_GetListAsync(null))
            {
                if (!string.IsNullOrEmpty(cardFormat.Name))
                {
                    CardFormatsNameToID[cardFormat.Name] = cardFormat.ID;
                    CardFormatsIDToName[cardFormat.ID] = cardFormat.Name;
                }
            }

            var opts = await millenniumNet.CustomerOptions_GetListAsync();
            // The option values are converted with false, 720 and today plus two years passed as
            // the default arguments; only the setting that matches the period flag is read, so the
            // other default keeps its earlier value.
            DefaultCardExpirationIsPeriod = GalleLin.Common.Converter.ToBoolean(opts.FirstOrDefault(x => x.Name == GalleLin.Common.CustomerOption.Setup_Card_Prop_Period)?.Value, false);
            if (DefaultCardExpirationIsPeriod)
            {
                DefaultCardExpirationPeriod = GalleLin.Common.Converter.ToInt32(opts.FirstOrDefault(x => x.Name == GalleLin.Common.CustomerOption.Setup_Card_Prop_Period_Value)?.Value, 720);
            }
            else
            {
                DefaultCardExpirationDate = GalleLin.Common.Converter.ToDateTime(opts.FirstOrDefault(x => x.Name == GalleLin.Common.CustomerOption.Setup_Card_Prop_Default_Expir)?.Value, DateTime.Today.AddYears(2));
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, GalleLin.Common.Helpers.GetMethodFullName(this, nameof(Initialize)) + "(); Unable initialize ImportCardsHelper class");
            await importLogger.Write("Unable to read card formats: {0}", LogLevel.Warning, ex.Message);
        }
    }

    /// <summary>
    /// Reloads cards from the database rather than using the cache, and for each one whose
    /// CardholderID matches the table's primary key writes its values into columns named by the
    /// card number followed by the field name, so card number 2 fills "2Card_PrintedNumber".
    /// Rows.Find requires the table to have a primary key; cards without a matching row are
    /// ignored.
    /// </summary>
    public async Task ObtainCards(DataTable table)
    {
        var cards = await millenniumNet.Cards_GetListAsync(null, null, null, null, null);
        foreach (var card in cards)
        {
            var row = table.Rows.Find(card.CardholderID);
            if (row != null)
            {
                row[card.CardNumber.ToString() + CardholderField.Card_PrintedNumber.ToString()] = card.PrintedNumber;
                row[card.CardNumber.ToString() + CardholderField.Card_EncodedCardNumber.ToString()] = card.EncodedCardNumber;
                row[card.CardNumber.ToString() + CardholderField.Card_ActivationDate.ToString()] = card.ActivationDate;
                row[card.CardNumber.ToString() + CardholderField.Card_ExpirationDate.ToString()] = card.ExpirationDate;
                row[card.CardNumber.ToString() + CardholderField.Card_Active.ToString()] = card.Active;
                row[card.CardNumber.ToString() + CardholderField.Card_CardFormat.ToString()] = card.CardFormat;
                row[card.CardNumber.ToString() + CardholderField.Card_FacilityCode.ToString()] = card.FacilityCode;
                row[card.CardNumber.ToString() + CardholderField.Card_BadgeType.ToString()] = card.BadgeType;
                row[card.CardNumber.ToString() + CardholderField.Card_CardClass.ToString()] = card.CardClass;
                row[card.CardNumber.ToString() + CardholderField.Card_PINCode.ToString()] = card.PINCode;
                row[card.CardNumber.ToString() + CardholderField.Card_IssueCode.ToString()] = card.IssueCode;
                row[card.CardNumber.ToString() + CardholderField.Card_AssaAbloyUserFlag.ToString()] = card.AssaAbloyUserFlag;
                // AcceptChanges marks the row unchanged, so the values just copied in are not
                // reported as edits by the table's change tracking.
                row.AcceptChanges();
            }
        }
    }

    /// <summary>
    /// Handles one import row for an already known cardholder ID. Each group of field maps sharing
    /// a non-zero Card value is one card slot, processed in turn; a failure in one slot is logged
    /// with the card number and the loop moves on to the next slot.
    /// </summary>
    public async Task ProcessCards(DataRow importRow, DataRow localRow, ImportRules importRules, int cardholderId, bool AutoDetectTenantID)
    {
        var cardsFields = FieldsMap.Where(f => f.Card != 0).GroupBy(f => f.Card);
        foreach (var card in cardsFields)
        {
            string encodedCardNumberString = string.Empty;
            string facilityCodeString = string.Empty;
            var encodedCardField = card.FirstOrDefault(f => f.SystemColumnID == (int)CardholderField.Card_EncodedCardNumber);
            if (encodedCardField != null)
            {
                // A cell that is not a string, such as DBNull, gives null here and is treated like
                // an empty cell.
                encodedCardNumberString = importRow[encodedCardField.UserColumnID] as string;
            }

            // delete card
            if (string.Compare(encodedCardNumberString, "NULL", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                // The literal text NULL, in any case, in the Encoded Card Number column deletes
                // the card in this slot; the count and log line are only produced when the
                // provider reports at least one deleted row, and the slot is not updated or
                // inserted afterwards.
                var deletedCnt = await millenniumNet.Cards_DeleteAsync(null, cardholderId, card.Key);
                if (deletedCnt > 0)
                {
                    CardsDeleted++;
                    await importLogger.Write("Card {0} has been deleted for cardholder '{1}' by NULL value in column Encoded Card Number.", card.Key, DisplayNameParent(importRow));
                }
                continue;
            }

            try
            {
                // import card fields
                var localCard = Cards.FirstOrDefault(c => c.CardholderID == cardholderId && c.CardNumber == card.Key);
                // The match uses the cache from Initialize plus cards inserted in this run, not a
                // fresh database query.
                if (localCard != null)
                {
                    // update card
                    if (importRules == ImportRules.OnlyInsert)
                    {
                        CardsSkipped++;
                        await importLogger.Write("Card '{0}' has been skipped (Import rule is Only Insert)", LogLevel.Information, DisplayName(importRow, card));
                        continue;
                    }

                    // PrepareCard fills the cached card object itself, so the cache reflects the
                    // update too; cells left empty keep the card's current values.
                    var theCard = await PrepareCard(importRow, card, cardholderId, localCard);
                    millenniumNet.Cards_Update(theCard);
                    CardsUpdated++;
                }
                else
                {
                    // insert card
                    
                    long encodedCardNumber = -1;
                    // The -1 defaults mark a value that was absent. An empty cell leaves -1, and a
                    // value that does not parse is set back to -1, which makes the card skipped
                    // below, since both fields are needed to create a card.
                    int facilityCode = -1;
                    // long.TryParse writes 0 to encodedCardNumber on failure, which is why the
                    // value is put back to -1 after logging.
                    if (!string.IsNullOrEmpty(encodedCardNumberString) && !long.TryParse(encodedCardNumberString, out encodedCardNumber))
                    {
                        await importLogger.Write("Card {0} has invalid Encoded Card Number ({1}) for cardholder '{2}' and skipped.", card.Key, encodedCardNumberString, DisplayNameParent(importRow));
                        encodedCardNumber = -1;
                    }
                    // If no Facility Code column is mapped for this slot, facilityCode stays -1
                    // and the card cannot be inserted.
                    var facilityCodeFiled = card.FirstOrDefault(f => f.SystemColumnID == (int)CardholderField.Card_FacilityCode);
                    if (facilityCodeFiled != null)
                    {
                        facilityCodeString = importRow[facilityCodeFiled.UserColumnID] as string;

                        if (!string.IsNullOrEmpty(facilityCodeString) && !int.TryParse(facilityCodeString, out facilityCode))
                        {
                            await importLogger.Write("Card {0} has invalid Facility Code ({1}) for cardholder '{2}' and skipped.", card.Key, facilityCodeString, DisplayNameParent(importRow));
                            facilityCode = -1;
                        }
                    }

                    // For example, encoded number "123456" with facility "42" passes, while
                    // "123456" with an empty facility cell is skipped here; a cell holding -1
                    // itself is also treated as absent. This check runs before the OnlyUpdate
                    // rule, so under OnlyUpdate an incomplete new card is reported as missing
                    // fields rather than skipped by rule.
                    if (encodedCardNumber == -1 || facilityCode == -1)
                    {
                        CardsSkipped++;
                        await importLogger.Write("Cardholder '{1}', card #{0} has been skipped (Encoded Card Number and Facility Code are required to insert new card)", LogLevel.Warning, card.Key, DisplayNameParent(importRow));
                        continue;
                    }

                    if (importRules == ImportRules.OnlyUpdate)
                    {
                        CardsSkipped++;
                        await importLogger.Write("Card '{0}' has been skipped (Import rule is Only Update)", LogLevel.Information, DisplayName(importRow, card));
                        continue;
                    }

                    // InsertCard adds the card to the cache and counts it; a null result is
                    // counted as skipped instead.
                    localCard = await InsertCard(importRow, card, cardholderId);
                    if (localCard == null)
                    {
                        CardsSkipped++;
                        await importLogger.Write("Card '{0}' has not been inserted", LogLevel.Warning, DisplayName(importRow, card));
                        continue;
                    }
                }

                // Access levels are processed for both updated and newly inserted cards, with
                // localCard supplying the card ID.
                await ProcessAccessLevels(importRow, card, localCard, cardholderId, AutoDetectTenantID);
            }
            catch (Exception ex)
            {
                await importLogger.Write("Error occurs while importing card #{0} cardholder '{1}': " + ex.Message, LogLevel.Error, card.Key, DisplayNameParent(importRow));
            }
        }
    }

    /// <summary>
    /// Walks the slot's access level columns in ascending SystemColumnID order, each column being
    /// one access level position for the card, and handles each on its own so a failure is logged
    /// and the next column still runs. The cell must hold integer text: empty, DBNull, non-string
    /// and non-numeric cells are skipped, and the text of int.MinValue resets that position instead
    /// of assigning a level.
    /// </summary>
    private async Task ProcessAccessLevels(DataRow importRow, IGrouping<int, CardholderFieldMap> cardFields, Card localCard, int cardholderId, bool AutoDetectTenantID)
    {
        var accessLevels = cardFields.OrderBy(f => f.SystemColumnID)
            .Where(f => f.Card != 0 && f.SystemColumnID >= (int)CardholderField.Card_AccessLevel0 && f.SystemColumnID < (int)CardholderField.Card_ActivationDateAccessLevel0);
        foreach (var accessLevelField in accessLevels)
        {
            try
            {
                if (importRow[accessLevelField.UserColumnID] == null || Convert.IsDBNull(importRow[accessLevelField.UserColumnID])) continue;

                int accessLevelId = int.MinValue;
                if (!int.TryParse(importRow[accessLevelField.UserColumnID] as string, out accessLevelId)) continue;  

                // int.MinValue is the reset marker: InsertUpdateOrResetCardAccessLevel then
                // deletes the level for this card, tenant and position instead of adding one.
                if (accessLevelId == int.MinValue)
                {
                    InsertUpdateOrResetCardAccessLevel(localCard.ID, accessLevelField.SystemTenantID, accessLevelField.SystemColumnID, accessLevelId, null, null);
                    continue;
                }

                // Date columns for a position are matched by card, tenant and by their
                // SystemColumnID carrying the access level column's ID in its low 8 bits,
                // restricted to IDs at or above the first activation date column.
                var subFields = cardFields.Where(i => i.Card == accessLevelField.Card &&
                                                      i.SystemTenantID == accessLevelField.SystemTenantID &&
                                                     (i.SystemColumnID & 0xFF) == accessLevelField.SystemColumnID &&
                                                      i.SystemColumnID >= (int)CardholderField.Card_ActivationDateAccessLevel0);

                var activationDate = await ExtractDateTimeFromField(importRow, subFields, (int)CardholderField.Card_ActivationDateAccessLevel0);
                var expirationDate = await ExtractDateTimeFromField(importRow, subFields, (int)CardholderField.Card_ExpirationDateAccessLevel0);

                // An existing level is matched by cardholder, card number and access level ID,
                // ignoring tenant and position, so a level the card already has is updated where
                // it is rather than added again.
                var existingAccessLevel = CardAccessLevels.FirstOrDefault(ca => ca.CardholderID == cardholderId &&
                                                                                ca.CardNumber == accessLevelField.Card &&
                                                                                ca.AccessLevelID == accessLevelId);

                if (existingAccessLevel != null)
                {
                    var nameID = existingAccessLevel.AccessLevelNameID;
                    // Only with tenant auto-detection on and replacement allowed is the existing
                    // level moved to the position of the import column.
                    if (AutoDetectTenantID && !DontReplaceAccessLevel)
                        nameID = accessLevelField.SystemColumnID;

                    InsertUpdateOrResetCardAccessLevel(existingAccessLevel.CardID, existingAccessLevel.TenantID, nameID, accessLevelId, activationDate, expirationDate);
                }
                else
                {
                    // try to insert new access level
                    if (!DontReplaceAccessLevel || accessLevelId == int.MaxValue)
                    {
                        // Replacement is allowed or the level ID is int.MaxValue, so the level is
                        // written to the position named by the import column; the cache entry is
                        // added only when none exists for this cardholder, card, tenant and
                        // position, so repeated rows do not duplicate it.
                        InsertUpdateOrResetCardAccessLevel(localCard.ID, accessLevelField.SystemTenantID, accessLevelField.SystemColumnID, accessLevelId, activationDate, expirationDate);
                        if (!CardAccessLevels.Any(x => x.CardholderID == cardholderId &&
                                                x.CardNumber == accessLevelField.Card &&
                                                x.TenantID == accessLevelField.SystemTenantID &&
                                                x.AccessLevelNameID == accessLevelField.SystemColumnID))
                        {
                            CardAccessLevels.Add(new CardImportInfo
                            {
                                CardholderID = cardholderId,
                                CardID = localCard.ID,
                                AccessLevelNameID = accessLevelField.SystemColumnID,
                                TenantID = accessLevelField.SystemTenantID,
                                AccessLevelID = accessLevelId,
                                CardNumber = (byte)accessLevelField.Card
                            });
                        }
                    }
                    else
                    {
                        // unoin for all levels
                        var curLevel = CardAccessLevels.Where(ca => ca.CardholderID == cardholderId && ca.CardNumber == accessLevelField.Card && ca.TenantID == accessLevelField.SystemTenantID).OrderBy(x => x.AccessLevelNameID).Select(x => x.AccessLevelNameID - (int)CardholderField.Card_AccessLevel0).ToArray();

                        // Otherwise the level goes into the lowest free position for this
                        // cardholder, card and tenant. curLevel holds used positions as ascending
                        // offsets from Card_AccessLevel0: for {0, 1, 3} the range 0..3 leaves 2
                        // free, giving Card_AccessLevel0 + 2; for {0, 1, 2} nothing is free and
                        // offset 3 is used; with no used positions the first one is taken.
                        int newLevel;
                        if (curLevel.Length == 0)
                        {
                            newLevel = (int)CardholderField.Card_AccessLevel0;
                        }
                        else
                        {
                            int[] allLevels = new int[curLevel[curLevel.Length - 1] + 1];
                            for (int i = 0; i <= curLevel[curLevel.Length - 1]; i++)
                                allLevels[i] = i;

                            int[] freeLevels = allLevels.Except(curLevel).ToArray();
                            if (freeLevels.Length > 0)
                            {
                                newLevel = freeLevels[0] + (int)CardholderField.Card_AccessLevel0;
                            }
                            else
                            {
                                newLevel = curLevel.Length + (int)CardholderField.Card_AccessLevel0;
                            }
                        }
                        
                        // A position computed at or beyond 410 is not written and the level is
                        // dropped without a log entry; otherwise the new position is recorded in
                        // the cache so later rows do not reuse it.
                        if (newLevel < 410)
                        {
                            InsertUpdateOrResetCardAccessLevel(localCard.ID, accessLevelField.SystemTenantID, newLevel, accessLevelId, activationDate, expirationDate);
                            if (!CardAccessLevels.Any(x => x.CardholderID == cardholderId &&
                                                x.CardNumber == accessLevelField.Card &&
                                                x.TenantID == accessLevelField.SystemTenantID &&
                                                x.AccessLevelNameID == newLevel))
                            {
                                CardAccessLevels.Add(new CardImportInfo
                                {
                                    AccessLevelID = accessLevelId,
                                    AccessLevelNameID = newLevel,
                                    CardholderID = cardholderId,
                                    CardID = localCard.ID,
                                    CardNumber = (byte)accessLevelField.Card,
                                    TenantID = accessLevelField.SystemTenantID
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The card number reported is that of localCard, which for these cards is the slot
                // being processed.
                await importLogger.Write("Error occurs while importing access level for card #{0} cardholder '{1}': " + ex.Message, LogLevel.Error, localCard.CardNumber, DisplayNameParent(importRow));
            }
        }
    }

    /// <summary>
    /// Writes one access level position through the provider: any ID above int.MinValue is added or
    /// updated with the given dates, while int.MinValue deletes the entry identified by card,
    /// tenant and position. Both provider calls here are synchronous.
    /// </summary>
    private void InsertUpdateOrResetCardAccessLevel(int cardID, int tenantID, int accessLevelNameID, int accessLevelId, DateTime? activationDate, DateTime? expirationDate)
    {
        CardAccessLevel al = new CardAccessLevel();
        al.CardID = cardID;
        al.AccessLevelNameID = accessLevelNameID;
        al.TenantID = tenantID;
        al.ActivationTime = activationDate;
        al.ExpirationTime = expirationDate;

        if (accessLevelId > int.MinValue)
        {
            al.AccessLevelID = accessLevelId;
            millenniumNet.CardAccessLevels_AddUpdate(al);
        }
        else
        {
            millenniumNet.CardAccessLevels_Delete(al);
        }
    }

    /// <summary>
    /// Returns the date from the sub-field whose SystemColumnID has every bit of mask set.
    /// SingleOrDefault runs outside the try, so if more than one sub-field matches it throws to the
    /// caller, where the access level is logged as an error.
    /// </summary>
    private async Task<DateTime?> ExtractDateTimeFromField(DataRow row, IEnumerable<CardholderFieldMap> subFields, int mask)
    {
        var field = subFields.SingleOrDefault(i => (i.SystemColumnID & mask) == mask);
        if (field == null) return null;

        try
        {
            var strValue = row[field.UserColumnID] as string;
            // An empty cell returns null while the text NULL returns 1 January 1900, so the two
            // cases reach the provider as different values. Parsing uses the current culture; a
            // failed parse is logged as a warning and yields null.
            if (string.IsNullOrEmpty(strValue)) return null;
            if (string.Compare(strValue, "NULL", StringComparison.InvariantCultureIgnoreCase) == 0) return new DateTime(1900, 01, 01);

            DateTime value;
            if (!DateTime.TryParse(row[field.UserColumnID] as string, out value))
            {
                await importLogger.Write("Cardholder '{0}' contains invalid date in field {1}.", LogLevel.Warning, DisplayNameParent(row), field.SystemColumnName);
                return null;
            }

            return value;
        }
        catch (Exception ex)
        {
            await importLogger.Write("Cardholder '{0}' contains invalid date in field {1}. Reason: {2}", LogLevel.Warning, DisplayNameParent(row), field.SystemColumnName, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Builds a new card from the row, adds it through the provider and caches the returned object,
    /// which later lookups and ProcessAccessLevels use for the card ID.
    /// </summary>
    private async Task<Card> InsertCard(DataRow row, IGrouping<int, CardholderFieldMap> card, int cardholderId)
    {
        var newCard = await PrepareCard(row, card, cardholderId);
        newCard = millenniumNet.Cards_Add(newCard);
        Cards.Add(newCard);
        CardsAdded++;

        return newCard;
    }

    /// <summary>
    /// Copies the slot's cells onto crd, or onto a new card for the cardholder and slot when crd is
    /// null. Cells whose value is not a non-empty string are skipped, as is every cell that fails
    /// conversion or its range check, so the card keeps its previous value for that field. Missing
    /// dates are filled in at the end.
    /// </summary>
    private async Task<Card> PrepareCard(DataRow row, IGrouping<int, CardholderFieldMap> card, int cardholderId, Card crd = null)
    {
        if (crd == null)
        {
            crd = new Card { CardholderID = cardholderId, CardNumber = (byte)card.Key };
        }
        foreach (var field in card)
        {
            if (!FieldIDtoName.ContainsKey(field.SystemColumnID)) continue;

            var value = row[field.UserColumnID];

            if (string.IsNullOrEmpty(value as string))
            {
                continue;
            }

            switch (field.SystemColumnID)
            {
                case (int)CardholderField.Card_ActivationDate:
                case (int)CardholderField.Card_ExpirationDate:
                    //fill only if value is provided
                    var strValue = value?.ToString();
                    if (string.IsNullOrEmpty(strValue))
                    {
                        continue;
                    }
                    DateTime dtValue;
                    // Dates that do not parse are skipped without a log entry; parsed dates are
                    // passed to SqlDateTime, whose constructor throws when the value is outside
                    // the SQL Server datetime range, for example year 1500, and that case is
                    // logged and skipped.
                    if (DateTime.TryParse(value as string, out dtValue))
                    {
                        try
                        {
                            new System.Data.SqlTypes.SqlDateTime(dtValue);
                        }
                        catch (Exception ex)
                        {
                            await importLogger.Write("Cardholder '{0}' contains invalid date in field {1}. {2}", LogLevel.Warning, DisplayNameParent(row), field.SystemColumnName, ex.Message);
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }
                    switch (field.SystemColumnID)
                    {
                        case (int)CardholderField.Card_ActivationDate: crd.ActivationDate = dtValue; break;
                        case (int)CardholderField.Card_ExpirationDate: crd.ExpirationDate = dtValue; break;
                    }
                    break;
                case (int)CardholderField.Card_EncodedCardNumber:
                    //fill only if value is provided
                    var s = value?.ToString();
                    if (string.IsNullOrEmpty(s))
                    {
                        continue;
                    }
                    // The -1 passed as default and any other value at or below 0 are treated as
                    // not provided, leaving the card's number unchanged.
                    var encodedCardNumber = value is long ? (long)value : GalleLin.Common.Converter.ToInt64(value, -1);
                    if (encodedCardNumber <= 0)
                    {
                        continue;
                    }
                    crd.EncodedCardNumber = encodedCardNumber;
                    break;
                case (int)CardholderField.Card_FacilityCode:
                    //fill only if value is provided
                    var szString = value?.ToString();
                    if (string.IsNullOrEmpty(szString))
                    {
                        continue;
                    }
                    // Facility codes are read as 16-bit values; as with the card number, anything
                    // at or below 0 leaves the card unchanged.
                    var facilityCode = value is short ? (short)value : GalleLin.Common.Converter.ToInt16(value, -1);
                    if (facilityCode <= 0)
                    {
                        continue;
                    }
                    crd.FacilityCode = facilityCode;
                    break;
                case (int)CardholderField.Card_BadgeType:
                case (int)CardholderField.Card_CardClass:
                case (int)CardholderField.Card_PINCode:
                case (int)CardholderField.Card_IssueCode:
                    //fill only if value is provided
                    var sval = value?.ToString();
                    if (string.IsNullOrEmpty(sval))
                    {
                        continue;
                    }
                    // These four fields accept 0 but not negative numbers.
                    var val = value is int ? (int)value : GalleLin.Common.Converter.ToInt32(value, -1);
                    if (val < 0)
                    {
                        continue;
                    }

                    switch (field.SystemColumnID)
                    {
                        case (int)CardholderField.Card_BadgeType: crd.BadgeType = val; break;
                        case (int)CardholderField.Card_CardClass: crd.CardClass = val; break;
                        case (int)CardholderField.Card_PINCode: crd.PINCode = val; break;
                        case (int)CardholderField.Card_IssueCode: crd.IssueCode = val; break;
                    }
                    break;
                case (int)CardholderField.Card_PrintedNumber:
                    // The printed number is copied as text without any checks.
                    crd.PrintedNumber = value as string;
                    break;
                case (int)CardholderField.Card_Active:
                case (int)CardholderField.Card_TemporaryCardUse:
                    var boolVal = value?.ToString();
                    if (string.IsNullOrEmpty(boolVal))
                    {
                        continue;
                    }
                    bool active;
                    // Accepts "0" and "1" as well as text bool.TryParse understands, such as
                    // "True" or "false"; any other text is skipped.
                    if (boolVal == "0")
                    {
                        active = false;
                    }
                    else if (boolVal == "1")
                    {
                        active = true;
                    }
                    else
                    {
                        if (!bool.TryParse(value as string, out active))
                        {
                            continue;
                        }
                    }
                    crd.Active = active;
                    break;
                case (int)CardholderField.Card_AssaAbloyUserFlag:
                    //fill only if value is provided
                    var assaabloyflag = value != null ? value.ToString() : null;
                    if (string.IsNullOrEmpty(assaabloyflag))
                    {
                        continue;
                    }
                    var assaabloyuserflag = GalleLin.Common.Converter.ToEnum<CardUserFlag>(value);
                    // A flag that converts to None is treated as not provided.
                    if (assaabloyuserflag == CardUserFlag.None)
                    {
                        continue;
                    }
                    crd.AssaAbloyUserFlag = assaabloyuserflag;
                    break;
                case (int)CardholderField.Card_CardFormat:
                    //fill only if value is provided
                    var sval2 = value?.ToString();
                    if (string.IsNullOrEmpty(sval2))
                    {
                        continue;
                    }
                    // Numeric text is taken as a format ID and must exist in CardFormatsIDToName;
                    // other text is looked up by exact, case-sensitive name. A format whose name
                    // is itself a number is therefore resolved by ID, so "26" means format ID 26.
                    // Either failure is logged as a warning and the field is skipped.
                    if (int.TryParse(value as string, out var iCardFormat))
                    {
                        // card format is numeric, match it by ID
                        if (!CardFormatsIDToName.ContainsKey(iCardFormat))
                        {
                            await importLogger.Write("Cardholder '{0}' contains invalid card format value in field {1}: {2}", LogLevel.Warning, DisplayNameParent(row), field.SystemColumnName, iCardFormat);
                            continue;
                        }

                        value = iCardFormat;
                    }
                    else
                    {
                        // card format not numeric, match it by name
                        var cardFormatName = value.ToString();
                        int cardFormat;
                        if (CardFormatsNameToID.TryGetValue(cardFormatName, out cardFormat))
                        {
                            value = cardFormat;
                        }
                        else
                        {
                            await importLogger.Write("Cardholder '{0}' contains invalid card format value in field {1}: {2}", LogLevel.Warning, DisplayNameParent(row), field.SystemColumnName, cardFormatName);
                            continue;
                        }
                    }

                    // value holds the resolved int ID here, since both paths that reach this line
                    // assign it.
                    crd.CardFormat = (int)value;
                    break;
            }
        }
        // Defaults apply only when the card still has no date after the cells, which for an
        // existing card means none was stored. For example, with the period option on and 720
        // days, a card prepared today expires 720 days from today.
        if (!crd.ActivationDate.HasValue)
        {
            crd.ActivationDate = DateTime.Today;
        }
        if (!crd.ExpirationDate.HasValue)
        {
            if (DefaultCardExpirationIsPeriod)
            {
                crd.ExpirationDate = DateTime.Today.AddDays(DefaultCardExpirationPeriod);
            }
            else
            {
                crd.ExpirationDate = DefaultCardExpirationDate;
            }
        }
        return crd;
    }

    /// <summary>
    /// Builds a label for log lines from the slot's Encoded Card Number and Facility Code cells,
    /// read by user column name and joined with ", ", such as "123456, 42"; empty or non-string
    /// cells are left out, so the result can be empty.
    /// </summary>
    private static string DisplayName(DataRow importRow, IGrouping<int, CardholderFieldMap> cardFields)
    {
        int[] fields = new int[] { (int)CardholderField.Card_EncodedCardNumber, (int)CardholderField.Card_FacilityCode };
        var strings = cardFields.Where(c => fields.Contains(c.SystemColumnID)).Select(c => c.UserColumnName);
        var values = strings.Select(k => importRow[k] as string).Where(k => !string.IsNullOrEmpty(k));
        return string.Join(", ", values);
    }
}
