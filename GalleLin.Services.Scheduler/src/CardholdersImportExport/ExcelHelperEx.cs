/*
 * Writes an Excel export of cardholders. PrepareFile creates the workbook and writes the header
 * row, each AddRecord call appends one row, and CloseFile saves the file to fileName. PrepareFile
 * must run first, because AddRecord writes into the sheet that PrepareFile creates. Both methods
 * walk fields, cards and tenants in the same nested order, so each value lands under its own
 * header; a change to one loop must be made in the other as well.
 */
using System.Collections.Generic;
using System.Data;
using ClosedXML.Excel;
using GalleLin.ServerCommon.Models;

namespace GalleLin.Services.Scheduler.CardholdersImportExport
{
    /// <summary>
    /// Writes cardholders into one worksheet of an .xlsx file, with the same columns, in the same
    /// order, as CsvHelper: a header row, then one row per cardholder. The file is saved by
    /// CloseFile.
    /// </summary>
    class ExcelHelperEx : Writer
    {
        /// <summary>
        /// Created by PrepareFile, and null both before that call and after CloseFile.
        /// </summary>
        private XLWorkbook workbook;
        private IXLWorksheet sheet;
        /// <summary>
        /// Holds the last row written. It is 1 after PrepareFile, so the first record goes to row
        /// 2.
        /// </summary>
        private int row;

        public ExcelHelperEx(string fileName, List<CardholderFieldMap> fields, List<int> cards, Dictionary<int, string> tenants, Dictionary<int, string> dropDownEntities, Dictionary<int, string> cardFormats, int[] IDs) : base(fileName, fields, cards, tenants, dropDownEntities, cardFormats, IDs)
        {
        }

        public override void PrepareFile()
        {
            workbook = new XLWorkbook();
            sheet = workbook.Worksheets.Add("Cardholders");
            row = 1;
            int column = 1;
            foreach (var field in fields)
            {
                var fieldType = GetFieldType(field.SystemColumnID);
                // Card and access-level fields spread over several columns; every other field
                // takes a single column.
                if (fieldType == FieldType.Card || fieldType == FieldType.AccessLevel)
                {
                    foreach (var card in cards)
                    {
                        if (fieldType == FieldType.Card)
                        {
                            sheet.Cell(row, column++).Value = $"Card {card} {field.SystemColumnName}";
                        }
                        else
                        {
                            // An access-level field gets one column per card per tenant. With
                            // cards [1, 2] and three tenants, that is six columns: headers take
                            // the tenant's value, and cells are filled by the tenant's key.
                            foreach (var entity in tenants)
                            {
                                sheet.Cell(row, column++).Value = $"Card {card} {field.SystemColumnName} [{entity.Value}]";
                            }
                        }
                    }
                }
                else
                {
                    sheet.Cell(row, column++).Value = field.SystemColumnName;
                }
            }
        }

        public override int AddRecord(IDataReader cardholderReader, IDataReader cardsDbReader, IDataReader accessLevelsReader, IDataReader customFieldsReader)
        {
            var cardholder = GetCardholder(cardholderReader, cardsDbReader, accessLevelsReader, customFieldsReader);
            // When no cardholder can be read, no row is added, row does not move, and the method
            // returns -1.
            if (cardholder is null) { return -1; }

            row++;
            int column = 1;
            foreach (var field in fields)
            {
                var fieldType = GetFieldType(field.SystemColumnID);
                if (fieldType == FieldType.Card || fieldType == FieldType.AccessLevel)
                {
                    foreach (var card in cards)
                    {
                        if (fieldType == FieldType.Card)
                        {
                            // A null value is written as an empty string.
                            sheet.Cell(row, column++).Value = GetCardholderValue(cardholder, field, card, 0, 0) ?? string.Empty;
                        }
                        else
                        {
                            foreach (var entity in tenants)
                            {
                                sheet.Cell(row, column++).Value = GetCardholderValue(cardholder, field, card, field.SystemColumnID, entity.Key) ?? string.Empty;
                            }
                        }
                    }
                }
                else
                {
                    // A plain field is read without card or tenant arguments.
                    sheet.Cell(row, column++).Value = GetCardholderValue(cardholder, field) ?? string.Empty;
                }
            }
            // The returned ID tells the caller which cardholder was written.
            return cardholder.ID;
        }

        /// <summary>
        /// Saves and releases the workbook; a second call does nothing.
        /// </summary>
        public override void CloseFile()
        {
            if (workbook != null)
            {
                workbook.SaveAs(fileName);
                workbook.Dispose();
                workbook = null;
            }
        }
    }
}
