/*
 * Reads only the first row of an uploaded CSV or Excel file and turns it into column headers, each
 * with a zero-based ID and a display name taken from the file or generated as "Column n". Neither
 * method throws for bad input. Failures are logged, a user-facing message is appended to the
 * caller's ModelState list, and the returned list may be empty or short. Callers should check
 * ModelState: when a CSV without a header row yields a single column, the one-entry list comes
 * back together with an error message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClosedXML.Excel;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Models;
using CsvHelper;
using CsvHelper.Configuration;

namespace GalleLin.ServerCommon.Services
{
    public class CardholderDbOperationHelper : ICardholderDbOperationHelper
    {
        private readonly ILoggerAdapter<CardholderDbOperationHelper> logger;

        public CardholderDbOperationHelper(ILoggerAdapter<CardholderDbOperationHelper> logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Return list of headers read from first row in file.
        /// </summary>
        /// <param name="filePath">Path to CSV file.</param>
        /// <param name="delimiter">Column delimiter character.</param>
        /// <param name="headerIncluded">If true - column values from first row will use as header, or if false - generate name from column index.</param>
        /// <param name="ModelState">Validation of user input.</param>
        public async Task<List<FieldHeader>> ReadCsvHeader(string filePath, string delimiter, bool headerIncluded, List<string> ModelState)
        {
            string[] headers;
            var headersList = new List<FieldHeader>();
            try
            {
                using (var streamReader = new StreamReader(filePath))
                {
                    // MissingFieldFound is set to null so a record shorter than the header raises
                    // no error, and HasHeaderRecord follows the caller's flag.
                    var config = new CsvConfiguration(CultureInfo.InvariantCulture)
                    {
                        HasHeaderRecord = headerIncluded,
                        Delimiter = delimiter,
                        MissingFieldFound = null
                    };
                    using (var csvread = new CsvReader(streamReader, config, false))
                    {
                        // Reads the first record. An empty file gives false here, and the method
                        // then returns an empty list with no ModelState message.
                        if (await csvread.ReadAsync().ConfigureAwait(false))
                        {
                            if (headerIncluded == true)
                            {
                                // ReadHeader turns the record just read into the header record,
                                // which is why the ReadAsync call above has to come first.
                                if (csvread.ReadHeader() == false)
                                {
                                    ModelState.Add("Header cannot be recognized or wrong file format passed");
                                    return headersList;
                                }
                                headers = csvread.HeaderRecord.ToArray();
                                // A single header usually means the delimiter never split the
                                // line. For example, a semicolon file read with a comma delimiter
                                // gives one header "a;b;c", and the list is returned empty.
                                if (headers.Length < 2)
                                {
                                    ModelState.Add("Recognized only one column. Probably you select wrong delimiter (comma, tab or semicolon)");
                                    return headersList;
                                }
                                // Blank header cells get a generated name: headers "Id", "",
                                // "Name" become "Id", "Column 2", "Name" with IDs 0, 1, 2.
                                headersList = headers
                                .Select((f, i) => new FieldHeader
                                {
                                    Name = !headerIncluded ? "Column " + (i + 1) :
                                            i >= headers.Length ? "Column " + (i + 1) :
                                            string.IsNullOrEmpty(headers[i]) ? "Column " + (i + 1) : headers[i],
                                    ID = i
                                }).ToList();
                            }
                            else
                            {
                                // Without a header row the column count comes from the first data
                                // record, so a first row with three fields yields "Column 1" to
                                // "Column 3".
                                for (int i = 0; i < csvread.ColumnCount; ++i)
                                {
                                    headersList.Add(new FieldHeader() { Name = "Column " + (i + 1), ID = i });
                                }
                                // Unlike the header branch, this branch returns the single
                                // generated column together with the message.
                                if (headersList.Count == 1)
                                {
                                    ModelState.Add("Recognized only one column. Probably you select wrong delimiter (comma, tab or semicolon)");
                                    return headersList;
                                }
                            }
                        }
                        return headersList;
                    }
                }
            }
            catch (BadDataException ex)
            {
                // CsvHelper's BadDataException is only logged, and the user gets a fixed message
                // in its place.
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, nameof(ReadCsvHeader))}();");
                ModelState.Add("Header cannot be recognized or wrong file format passed");
            }
            catch (Exception ex)
            {
                // Any other failure, such as a missing file, puts the raw exception message into
                // ModelState.
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, nameof(ReadCsvHeader))}();");
                ModelState.Add(ex.Message);
            }
            return headersList;
        }

        /// <summary>
        /// Reads header names from row 1 of the first worksheet. CellsUsed skips empty cells, so
        /// IDs count used cells rather than sheet columns: with values only in A1 and C1, the IDs
        /// are 0 and 1, and C1 is named "Column 2" when headerIncluded is false.
        /// </summary>
        public List<FieldHeader> ReadXlsHeaders(string filePath, bool headerIncluded, List<string> ModelState)
        {
            var headersList = new List<FieldHeader>();
            try
            {
                using (var workbook = new XLWorkbook(filePath))
                {
                    // A workbook with no sheets gets a message and an empty list, and First()
                    // below is never reached.
                    if (workbook.Worksheets.Count == 0)
                    {
                        ModelState.Add("File does not contain any worksheets");
                        return headersList;
                    }
                    IXLRow row_headers = workbook.Worksheets.First().Row(1);
                    headersList.AddRange(row_headers.CellsUsed()
                    .Select((f, i) => new FieldHeader
                    {
                        Name = headerIncluded ? f.Value.ToString() : "Column " + (i + 1),
                        ID = i
                    }));
                }
            }
            catch (Exception ex)
            {
                // Failures opening or reading the workbook reach the caller only through
                // ModelState.
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, nameof(ReadXlsHeaders))}();");
                ModelState.Add(ex.Message);
            }
            return headersList;
        }
    }
}
