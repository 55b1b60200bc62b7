/*
 * Turns the rows of one cardholder and its cards, access levels and custom fields into a
 * CardholderRecord, and then into the text of any mapped export field. PrepareFile, AddRecord and
 * CloseFile are left to the derived writers, and Dispose calls CloseFile. GetCardholder pulls each
 * secondary reader forward in step with the cardholder reader through TakeRows, so cardholders
 * must be handed in by ascending ID. GetCardholderValue sorts a field ID with GetFieldType and
 * reads the matching part of the record. Stored IDs for card formats and drop-down entries are
 * turned into names through the maps given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon.Models;

namespace GalleLin.Services.Scheduler.CardholdersImportExport
{
    /// <summary>
    /// Base of the cardholder export writers (CsvHelper, ExcelHelperEx): builds one cardholder from
    /// the cardholder row and the card, access-level and custom-field rows read alongside it, and
    /// gives the value of an export field. The secondary readers stand on their first row (or are
    /// closed) and are read while their CardholderID is the current cardholder's, so all of them are
    /// expected in CardholderID order. Field IDs are those of the import: cardholder columns as
    /// CardholderField names them, card fields 15-26 per card number, access levels 200-209 per card
    /// and tenant (their activation and expiration dates 256-511 and 512-767, low byte the level's
    /// ID), custom fields 768-1023.
    /// </summary>
    abstract class Writer : IDisposable
    {
        /// <summary>
        /// The groups GetFieldType sorts a field ID into; GetCardholderValue reads each group from
        /// a different part of CardholderRecord.
        /// </summary>
        protected enum FieldType
        {
            Cardholder,
            Card,
            AccessLevel,
            CustomField
        }

        /// <summary>
        /// One exported cardholder: its row's values by column name, its cards by card number and
        /// its custom-field values by field ID.
        /// </summary>
        protected class CardholderRecord
        {
            public int ID { get; set; }
            /// <summary>
            /// Column names are compared without regard to case, so the names from fieldIDtoName
            /// match whatever case the reader reports; DBNull columns are stored as null.
            /// </summary>
            public Dictionary<string, object> Values { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Keyed by card number, so a later card row with the same number replaces the earlier
            /// one.
            /// </summary>
            public Dictionary<int, Card> Cards { get; } = new Dictionary<int, Card>();
            public Dictionary<int, string> CustomFields { get; } = new Dictionary<int, string>();
        }

        /// <summary>
        /// Built once and shared by every writer; it maps a cardholder field ID to the column name
        /// looked up in CardholderRecord.Values.
        /// </summary>
        private static readonly Dictionary<int, string> fieldIDtoName = new CardholderIdToNameMap().FieldIDtoName;

        protected readonly string fileName;
        protected readonly List<CardholderFieldMap> fields;
        protected readonly List<int> cards;
        protected readonly Dictionary<int, string> tenants;
        protected readonly Dictionary<int, string> dropDownEntities;
        protected readonly Dictionary<int, string> cardFormats;

        /// <summary>
        /// Null collections become empty ones so that later lookups need no null checks; fileName
        /// is kept as given.
        /// </summary>
        protected Writer(string fileName, List<CardholderFieldMap> fields, List<int> cards, Dictionary<int, string> tenants, Dictionary<int, string> dropDownEntities, Dictionary<int, string> cardFormats, int[] IDs)
        {
            this.fileName = fileName;
            this.fields = fields ?? new List<CardholderFieldMap>();
            this.cards = cards ?? new List<int>();
            this.tenants = tenants ?? new Dictionary<int, string>();
            this.dropDownEntities = dropDownEntities ?? new Dictionary<int, string>();
            this.cardFormats = cardFormats ?? new Dictionary<int, string>();
        }

        public abstract void PrepareFile();

        /// <summary>
        /// Writes the cardholder the reader stands on; returns its ID, or -1 when none was built.
        /// </summary>
        public abstract int AddRecord(IDataReader cardholderReader, IDataReader cardsDbReader, IDataReader accessLevelsReader, IDataReader customFieldsReader);

        public abstract void CloseFile();

        /// <summary>
        /// Disposing closes the output through the derived writer's CloseFile.
        /// </summary>
        public void Dispose()
        {
            CloseFile();
        }

        /// <summary>
        /// Order matters: the access-level ranges are tested before the card range, and an ID that
        /// matches none of the three tests, 1024 or above for instance, counts as a cardholder
        /// column.
        /// </summary>
        protected static FieldType GetFieldType(int systemColumnID)
        {
            if ((systemColumnID >= (int)CardholderField.Card_AccessLevel0 && systemColumnID < 210) || (systemColumnID >= (int)CardholderField.Card_ActivationDateAccessLevel0 && systemColumnID < 768))
            {
                return FieldType.AccessLevel;
            }
            if (systemColumnID >= (int)CardholderField.PrintedCardNumber && systemColumnID <= (int)CardholderField.AssaAbloyCardUserFlag)
            {
                return FieldType.Card;
            }
            if (systemColumnID >= 768 && systemColumnID < 1024)
            {
                return FieldType.CustomField;
            }
            return FieldType.Cardholder;
        }

        protected CardholderRecord GetCardholder(IDataReader cardholderReader, IDataReader cardsDbReader, IDataReader accessLevelsReader, IDataReader customFieldsReader)
        {
            // This ID keys the record and also selects the matching rows in the three secondary
            // readers.
            int id = Convert.ToInt32(cardholderReader["ID"]);
            var cardholder = new CardholderRecord { ID = id };
            for (int i = 0; i < cardholderReader.FieldCount; i++)
            {
                cardholder.Values[cardholderReader.GetName(i)] = cardholderReader.IsDBNull(i) ? null : cardholderReader.GetValue(i);
            }

            // Access-level rows point to a card by its database ID, not by card number, so this
            // map links the two; a card row without an ID column gets no access levels.
            var cardsByID = new Dictionary<int, Card>();
            foreach (var row in TakeRows(cardsDbReader, id))
            {
                // Missing or null columns give null from GetValueOrDefault, so the ?? falls back
                // to zero or false, and the as casts leave the dates and printed number null.
                var card = new Card
                {
                    CardNumber = Convert.ToByte(row["CardNumber"]),
                    EncodedCardNumber = Convert.ToInt64(row.GetValueOrDefault("EncodedCardNumber") ?? 0L),
                    PrintedCardNumber = row.GetValueOrDefault("PrintedNumber") as string,
                    FaciltyCode = Convert.ToInt16(row.GetValueOrDefault("FacilityCode") ?? (short)0),
                    Active = Convert.ToBoolean(row.GetValueOrDefault("Active") ?? false),
                    ActivationDate = row.GetValueOrDefault("ActivationDate") as DateTime?,
                    ExpirationDate = row.GetValueOrDefault("ExpirationDate") as DateTime?,
                    CardFormat = Name(cardFormats, row.GetValueOrDefault("CardFormat")),
                    BadgeType = Name(dropDownEntities, row.GetValueOrDefault("BadgeType")),
                    CardClass = Name(dropDownEntities, row.GetValueOrDefault("CardClass")),
                    IssueCode = Convert.ToInt32(row.GetValueOrDefault("IssueCode") ?? 0),
                    PinCode = Convert.ToInt32(row.GetValueOrDefault("PINCode") ?? 0),
                    AssaAbloyUserFlag = row.GetValueOrDefault("AssaAbloyUserFlag")?.ToString()
                };
                cardholder.Cards[card.CardNumber] = card;
                if (row.TryGetValue("ID", out var cardID) && cardID != null)
                {
                    cardsByID[Convert.ToInt32(cardID)] = card;
                }
            }

            foreach (var row in TakeRows(accessLevelsReader, id))
            {
                // Rows whose CardID matches none of this cardholder's cards are dropped.
                if (cardsByID.TryGetValue(Convert.ToInt32(row["CardID"]), out var card))
                {
                    card.AccessLevels.Add(new CardAccessLevel
                    {
                        CardID = Convert.ToInt32(row["CardID"]),
                        AccessLevelID = Convert.ToInt32(row["AccessLevelID"]),
                        AccessLevelNameID = Convert.ToInt32(row["AccessLevelNameID"]),
                        TenantID = Convert.ToInt32(row.GetValueOrDefault("TenantID") ?? 0),
                        ActivationTime = row.GetValueOrDefault("ActivationTime") as DateTime?,
                        ExpirationTime = row.GetValueOrDefault("ExpirationTime") as DateTime?
                    });
                }
            }

            foreach (var row in TakeRows(customFieldsReader, id))
            {
                // Keyed by the row's FieldID; when a FieldID repeats, the last row wins.
                cardholder.CustomFields[Convert.ToInt32(row["FieldID"])] = row.GetValueOrDefault("Value")?.ToString();
            }
            return cardholder;
        }

        /// <summary>
        /// The value of a field for the cardholder: for card fields that of card number card, for
        /// access levels that of card number card in tenant tenantID (accessLevelField is the
        /// level's or its date's field ID). Drop-down columns are given as their entries' names.
        /// </summary>
        protected string GetCardholderValue(CardholderRecord cardholder, CardholderFieldMap field, int card = 0, int accessLevelField = 0, int tenantID = 0)
        {
            switch (GetFieldType(field.SystemColumnID))
            {
                case FieldType.Card:
                    // When the cardholder has no card with this number, every card field is null.
                    if (!cardholder.Cards.TryGetValue(card, out var c))
                        return null;
                    switch ((CardholderField)field.SystemColumnID)
                    {
                        case CardholderField.PrintedCardNumber: return c.PrintedCardNumber;
                        case CardholderField.EncodedCardNumber: return c.EncodedCardNumber.ToString();
                        case CardholderField.ActivationDate: return Text(c.ActivationDate);
                        case CardholderField.ExpirationDate: return Text(c.ExpirationDate);
                        case CardholderField.Active: return c.Active.ToString();
                        case CardholderField.CardFormat: return c.CardFormat;
                        case CardholderField.FacilityCode: return c.FaciltyCode.ToString();
                        case CardholderField.BadgeType: return c.BadgeType;
                        case CardholderField.CardClass: return c.CardClass;
                        case CardholderField.PinCode: return c.PinCode.ToString();
                        case CardholderField.IssueCode: return c.IssueCode.ToString();
                        // Every card field ID not listed above lands here and gives the user flag.
                        default: return c.AssaAbloyUserFlag;
                    }
                case FieldType.AccessLevel:
                    if (!cardholder.Cards.TryGetValue(card, out var levelCard))
                        return null;
                    // The low byte of accessLevelField picks the level by name ID, so 0x105 (261)
                    // looks for name ID 5 in the given tenant; when several match, the first one
                    // is used.
                    var level = levelCard.AccessLevels.FirstOrDefault(x => x.AccessLevelNameID == (accessLevelField & 0xFF) && x.TenantID == tenantID);
                    if (level == null)
                        return null;
                    // Field IDs below the activation-date base give the level's ID; the rest give
                    // the activation time below the expiration-date base and the expiration time
                    // from there on.
                    if (accessLevelField < (int)CardholderField.Card_ActivationDateAccessLevel0)
                        return level.AccessLevelID.ToString();
                    return Text(accessLevelField < (int)CardholderField.Card_ExpirationDateAccessLevel0 ? level.ActivationTime : level.ExpirationTime);
                case FieldType.CustomField:
                    // A custom field the cardholder has no value for gives null.
                    return cardholder.CustomFields.GetValueOrDefault(field.SystemColumnID);
                default:
                    // The ID must map to a column name and the record must hold a non-null value
                    // there; otherwise the result is null.
                    if (!fieldIDtoName.TryGetValue(field.SystemColumnID, out var column) || !cardholder.Values.TryGetValue(column, out var value) || value == null)
                        return null;
                    // Any int value that is a key in dropDownEntities is given as that entry's
                    // name.
                    if (value is int entityID && dropDownEntities.TryGetValue(entityID, out var entity))
                        return entity;
                    return value is DateTime date ? Text(date) : value.ToString();
            }
        }

        /// <summary>The rows of reader whose CardholderID is id; rows of lower IDs are passed over. A reader that runs out is closed.</summary>
        private static List<Dictionary<string, object>> TakeRows(IDataReader reader, int id)
        {
            var rows = new List<Dictionary<string, object>>();
            // Example: with CardholderIDs 3, 5, 5, 8 and id 5, row 3 is passed over, both rows of
            // 5 are taken, and the loop stops on 8.
            while (!reader.IsClosed)
            {
                int rowID = Convert.ToInt32(reader["CardholderID"]);
                // A higher ID belongs to a later cardholder, so the reader stays on that row for
                // the next call.
                if (rowID > id)
                    break;
                if (rowID == id)
                {
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    rows.Add(row);
                }
                // Closing the reader once it runs out ends this loop, and later calls then return
                // no rows at once.
                if (!reader.Read())
                    reader.Close();
            }
            return rows;
        }

        /// <summary>
        /// A null ID gives null and an ID missing from the map gives its own text, so a card format
        /// of 7 with no entry becomes "7".
        /// </summary>
        private static string Name(Dictionary<int, string> names, object id) =>
            id == null ? null : names.GetValueOrDefault(Convert.ToInt32(id), id.ToString());

        /// <summary>
        /// A null date gives null; any other date gives the fixed pattern year-month-day then
        /// 24-hour time.
        /// </summary>
        private static string Text(DateTime? date) => date?.ToString("yyyy-MM-dd HH:mm:ss");
    }
}
