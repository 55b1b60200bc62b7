/*
 * Reads an import file into a DataTable of text columns for the cardholder import. UnPackArchive
 * first turns an uploaded file into a path inside the working directory, either by extracting a
 * zip or by copying the file. ImportDataAsTable then picks the delimited or Excel reader by format
 * and logs the table size. Both readers pass their column names through DoUnique so that repeated
 * headers still become distinct DataTable columns.
 */
using ClosedXML.Excel;
using CsvHelper;
using CsvHelper.Configuration;
using GalleLin.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;
using GalleLin.Common.Interfaces;

namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    public class DbOperationBase
    {
        /// <summary>
        /// Not readonly, so AssignImportLogger can replace the logger that ImportDataAsTable writes
        /// to.
        /// </summary>
        protected IImportLogger importLogger;
        protected readonly IFilesHelper filesHelper;

        public DbOperationBase(IImportLogger importLogger, IFilesHelper filesHelper)
        {
            this.importLogger = importLogger;
            this.filesHelper = filesHelper;
        }

        /// <summary>
        /// Returns the path to import. The first archive entry that sits at the archive root and
        /// ends with an allowed extension is chosen. If no entry matches, the original fileName is
        /// returned, although the archive is still extracted.
        /// </summary>
        protected string UnPackArchive(string fileName, string workingDirPath)
        {
            string rawFileName = fileName;
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(fileName))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        if (string.Compare(Path.GetFileName(entry.FullName), entry.FullName, true) == 0 && PublicConst.AllowedExtensions.Any(x => entry.FullName.EndsWith(x)))
                        {
                            rawFileName = Path.Combine(workingDirPath, entry.FullName);
                            break;
                        }
                    }

                    archive.ExtractToDirectory(workingDirPath);
                }
            }
            catch
            {
                // Any failure while opening or extracting, such as a file that is not a zip,
                // copies the file into the working directory under its own name. This replaces any
                // path chosen before the failure.
                rawFileName = Path.Combine(workingDirPath, Path.GetFileName(fileName));
                filesHelper.FileCopy(fileName, rawFileName, false);
            }

            return rawFileName;
        }

        protected void AssignImportLogger(IImportLogger logger)
        {
            importLogger = logger;
        }

        protected async Task<DataTable> ImportDataAsTable(string fileName, GalleLin.Common.ExportFileFormat exportFormat, bool headerIncluded)
        {
            DataTable dataTable;
            // Csv uses a comma, Txt a tab and SemicolonCsv a semicolon. Any other format throws
            // before anything is logged.
            switch (exportFormat)
            {
                case GalleLin.Common.ExportFileFormat.Csv: //CSV
                    dataTable = CsvRead(fileName, headerIncluded, ",");
                    break;
                case GalleLin.Common.ExportFileFormat.Txt: //TXT
                    dataTable = CsvRead(fileName, headerIncluded, "\t");
                    break;
                case GalleLin.Common.ExportFileFormat.SemicolonCsv: //SCSV
                    dataTable = CsvRead(fileName, headerIncluded, ";");
                    break;
                case GalleLin.Common.ExportFileFormat.Excel: //XLSX
                    dataTable = ExcelRead(fileName, headerIncluded);
                    break;
                default:
                    throw new Exception("Unsupported file type");
            }

            await importLogger.Write($"Importing file contains {dataTable.Rows.Count} records and {dataTable.Columns.Count} columns");

            return dataTable;
        }

        /// <summary>
        /// Reads only the first worksheet. Column names come from the used cells of row 1: their
        /// values when headerIncluded, otherwise "Column N" from the column number, such as "Column
        /// 3" for column C.
        /// </summary>
        protected DataTable ExcelRead(string fileName, bool headerIncluded)
        {
            using (var workbook = new XLWorkbook(fileName))
            {
                if (workbook.Worksheets.Count == 0)
                {
                    throw new Exception("Table doesn't exist in excel.");
                }

                var firstWorkSheet = workbook.Worksheets.First();
                string[] columnName = firstWorkSheet.Row(1).CellsUsed().Select(c =>
                        headerIncluded == true ?
                        c.Value.ToString() :
                        string.Format("Column {0}", c.WorksheetColumn().ColumnNumber())
                    ).ToArray();

                var table = new DataTable();
                foreach (string columnNameItem in DoUnique(columnName))
                {
                    table.Columns.Add(columnNameItem);
                }

                // Get Data from the XLWorkbook to DataTable.
                for (int row_no = headerIncluded == true ? 2 : 1; row_no <= (firstWorkSheet.LastRowUsed()?.RowNumber() ?? 0); row_no++)
                {
                    // Rows run from 2 (after the header) or from 1 up to the last used row. A
                    // sheet with no used rows gets the 0 fallback, so the loop does not run.
                    var currentRow = firstWorkSheet.Row(row_no).CellsUsed();
                    var newRow = table.NewRow();
                    // Cells are read by position from column 1, so each DataTable column takes the
                    // worksheet column with the same index.
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        IXLCell cell = firstWorkSheet.Cell(row_no, i + 1);
                        if (cell.Style.NumberFormat.Format.StartsWith("mm/dd/yyyy")) {
                            newRow[i] = DateTime.FromOADate(((DateTime)cell.Value).ToOADate());
                        }
                        else {
                            newRow[i] = cell.Value.ToString();
                        }
                    }
                    table.Rows.Add(newRow);
                }

                return table;
            }
        }

        /// <summary>
        /// MissingFieldFound is null, so CsvHelper does not throw on records with too few fields.
        /// An empty file returns a table with no columns.
        /// </summary>
        protected DataTable CsvRead(string fileName, bool headerIncluded, string delimeter)
        {
            DataTable dt = new DataTable();
            var config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                HasHeaderRecord = headerIncluded,
                Delimiter = delimeter,
                MissingFieldFound = null,
            };

            using (StreamReader sr = new StreamReader(File.OpenRead(fileName)))
            using (var csv = new CsvReader(sr, config))
            {
                // This first Read loads either the header line or, without headers, the first
                // record, whose field count sets the number of columns.
                if (csv.Read())
                {
                    string[] columnNames;
                    if (headerIncluded)
                    {
                        csv.ReadHeader();
                        columnNames = csv.HeaderRecord.ToArray();
                    }
                    else
                    {
                        //No Headers
                        List<string> lstCols = new List<string>();
                        for (int i = 0; i < csv.ColumnCount; i++)
                        {
                            lstCols.Add("Column " + (i + 1).ToString());
                        }
                        columnNames = lstCols.ToArray();
                    }

                    foreach (string columnName in DoUnique(columnNames))
                    {
                        dt.Columns.Add(columnName);
                    }

                    // With a header, the first data record must be read here. Without one, it is
                    // already loaded and becomes the first row. A header-only file returns columns
                    // but no rows.
                    if (headerIncluded && !csv.Read())
                    {
                        return dt;
                    }
                    else
                    {
                        do
                        {
                            var newRow = dt.NewRow();
                            for (int i = 0; i < dt.Columns.Count; i++)
                                newRow[i] = csv.GetField(i);
                            dt.Rows.Add(newRow);
                        }
                        while (csv.Read());
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Renames repeats in place in the array passed in, with case-sensitive matching. The count
        /// starts at 1 and is incremented before use, so ["Name","Name","Name"] becomes
        /// ["Name","Name[2]","Name[3]"].
        /// </summary>
        protected List<string> DoUnique(string[] fieldNames)
        {
            Dictionary<string, int> counts = new Dictionary<string, int>();
            for (int i = 0; i < fieldNames.Length; i++)
            {
                if (counts.ContainsKey(fieldNames[i]))
                    fieldNames[i] += "[" + ++counts[fieldNames[i]] + "]";
                else
                    counts[fieldNames[i]] = 1;
            }

            return new List<string>(fieldNames);
        }
    }
}
