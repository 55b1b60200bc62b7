/*
 * Writes the cardholder export as delimited text through the CsvHelper library's CsvWriter, using
 * the delimiter passed in. PrepareFile creates the file and writes the header row, AddRecord
 * writes one row per cardholder, and CloseFile releases the writers, so they must be called in
 * that order. The header and each row walk fields, cards and tenants in the same nested order,
 * which keeps each value under its heading.
 */
using CsvHelper.Configuration;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using GalleLin.ServerCommon.Models;
using CsvWriter = CsvHelper.CsvWriter;

namespace GalleLin.Services.Scheduler.CardholdersImportExport
{
    class CsvHelper : Writer
    {
        /// <summary>
        /// Created in PrepareFile; null before that and after CloseFile.
        /// </summary>
        private CsvWriter writer = null;

        private StreamWriter streamWriter;

        private string delimeter;

        public CsvHelper(string delimeter, string fileName, List<CardholderFieldMap> fields, List<int> cards, Dictionary<int, string> tenants, Dictionary<int, string> dropDownEntities, Dictionary<int, string> cardFormats, int[] IDs) : base(fileName, fields, cards, tenants, dropDownEntities, cardFormats, IDs)
        {
            this.delimeter = delimeter;
        }

        /// <summary>
        /// Card fields give one value per selected card, access-level fields one per card and
        /// tenant, and other fields a single value; null values become empty strings. Returns the
        /// cardholder ID for the image merge, or -1 with no row written when GetCardholder gives
        /// null.
        /// </summary>
        public override int AddRecord(IDataReader cardholderReader, IDataReader cardsDbReader, IDataReader accessLevelsReader, IDataReader customFieldsReader)
        {
            var cardholder = GetCardholder(cardholderReader, cardsDbReader, accessLevelsReader, customFieldsReader);
            if (cardholder is null) { return -1; }

            foreach (var field in fields)
            {
                var fieldType = GetFieldType(field.SystemColumnID);
                if (fieldType == FieldType.AccessLevel || fieldType == FieldType.Card)
                {
                    foreach (var card in cards)
                    {
                        if (fieldType == FieldType.Card)
                        {
                            writer.WriteField(GetCardholderValue(cardholder, field, card, 0, 0) ?? string.Empty);
                        }
                        else if (fieldType == FieldType.AccessLevel)
                        {
                            foreach (var entity in tenants)
                            {
                                writer.WriteField(GetCardholderValue(cardholder, field, card, field.SystemColumnID, entity.Key) ?? string.Empty);
                            }
                        }
                    }
                }
                else
                {
                    writer.WriteField(GetCardholderValue(cardholder, field) ?? string.Empty);
                }
            }
            writer.NextRecord();
            return cardholder.ID;
        }

        /// <summary>
        /// Does nothing when no file is open, and clears both references, so a second call also
        /// does nothing.
        /// </summary>
        public override void CloseFile()
        {
            if (streamWriter != null)
            {
                if (writer != null)
                {
                    writer.Dispose();
                    writer = null;
                }
                streamWriter.Close();
                streamWriter.Dispose();
                streamWriter = null;
            }
        }

        /// <summary>
        /// With fields Name and an access-level field AL, cards [1, 2] and tenants A and B, the
        /// header is Name, Card 1 AL [A], Card 1 AL [B], Card 2 AL [A], Card 2 AL [B].
        /// </summary>
        public override void PrepareFile()
        {
            var config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                HasHeaderRecord = true,
                Delimiter = delimeter
            };
            streamWriter = System.IO.File.CreateText(fileName);
            // The false argument means the CsvWriter does not leave the stream open, so disposing
            // it also closes the stream writer.
            writer = new CsvWriter(streamWriter, config, false);

            foreach (var field in fields)
            {
                var fieldType = GetFieldType(field.SystemColumnID);
                if ((fieldType == FieldType.AccessLevel) || (fieldType == FieldType.Card))
                {
                    foreach (var card in cards)
                    {
                        if (fieldType == FieldType.Card)
                        {
                            writer.WriteField($"Card {card} {field.SystemColumnName}");
                        }
                        else if (fieldType == FieldType.AccessLevel)
                        {
                            foreach (var entity in tenants)
                            {
                                writer.WriteField($"Card {card} {field.SystemColumnName} [{entity.Value}]");
                            }
                        }
                    }
                }
                else
                {
                    writer.WriteField(field.SystemColumnName);
                }
            }
            // Ends the header row so the first AddRecord starts on the next line.
            writer.NextRecord();
        }
    }
}
