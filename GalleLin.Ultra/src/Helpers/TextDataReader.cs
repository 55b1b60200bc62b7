/*
 * Reads the first line of an import file, or the first used row of the first worksheet for Excel,
 * and turns its cells into numbered column descriptions. A read failure sets ErrorFile, an empty
 * line sets ErrorParce, and otherwise Headers is filled, so callers check which result field is
 * set.
 */
using System.IO;
using ClosedXML.Excel;
using GalleLin.ClientCommon.WebServiceModels;
using CardholderField = GalleLin.ClientCommon.WebServiceModels.CardholderField;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Helpers
{
    /// <summary>
    /// Reads the columns of an import file from its first line (first row of an Excel file): the header
    /// texts, or "Column 1", "Column 2", ... when the file has no header. A column's ID is its number.
    /// </summary>
    public class TextDataReader : ITextDataReader
    {
        public ParceHeaderResult ParceHeaders(string FileName, ExportFileFormat FileFormat, bool HeadersIncluded)
        {
            var result = new ParceHeaderResult();
            string[] cells;
            try
            {
                if (FileFormat == ExportFileFormat.Excel || FileFormat == ExportFileFormat.Excel)
                {
                    using var workbook = new XLWorkbook(FileName);
                    var row = workbook.Worksheet(1).FirstRowUsed();
                    // A worksheet with no used row gives no cells, which the empty check below
                    // reports.
                    cells = row == null ? Array.Empty<string>() : row.CellsUsed().Select(c => c.GetString()).ToArray();
                }
                else
                {
                    string line = File.ReadLines(FileName).FirstOrDefault() ?? string.Empty;
                    // Text lines are split on the format's delimiter with no quote handling, so a
                    // quoted header that contains the delimiter becomes two columns.
                    cells = line.Split(Delimiter(FileFormat));
                }
            }
            catch (Exception ex)
            {
                result.ErrorFile = $"Can't read file '{FileName}'{Environment.NewLine}{ex.Message}";
                return result;
            }

            // An all-blank first line such as ",," in a comma file gives three empty cells and
            // counts as having no columns.
            if (cells.Length == 0 || cells.All(string.IsNullOrWhiteSpace))
            {
                result.ErrorParce = "The file has no columns";
                return result;
            }

            // IDs are 1-based positions, so headers "Name","Card" give ID 1 "Name" and ID 2
            // "Card", or "Column 1" and "Column 2" when the file has no header.
            result.Headers = cells.Select((cell, i) => new CardholderField()
            {
                ID = i + 1,
                Name = HeadersIncluded ? cell.Trim().Trim('"') : $"Column {i + 1}"
            }).ToArray();
            return result;
        }

        private static char Delimiter(ExportFileFormat format)
        {
            switch (format)
            {
                case ExportFileFormat.TabDelimited:
                case ExportFileFormat.TAB:
                    return '\t';
                case ExportFileFormat.Semicolon:
                    return ';';
                default:
                    return ',';
            }
        }
    }
}
