/*
 * Tests how the cardholder import reads files into a DataTable, using Reader, a DbOperationBase
 * subclass that exposes ImportDataAsTable through a public Read method. Each test writes a small
 * CSV, tab-separated text or xlsx file into a temporary folder, reads it back and checks the
 * column names, the row count and some cells. xUnit creates a new instance for each test, so each
 * test gets its own folder, and Dispose deletes it.
 */
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using ClosedXML.Excel;
using GalleLin.Common;
using GalleLin.ServerCommon.Services.CardholdersImport;
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;
using Microsoft.Extensions.Logging;
using Xunit;

namespace GalleLin.Tests.ServerCommon
{
    /// <summary>
    /// The file readers of the cardholder import (DbOperationBase) on small files made here.
    /// </summary>
    public class CardholdersImportParserTests : IDisposable
    {
        /// <summary>
        /// CreateTempSubdirectory makes a new, uniquely named folder whose name starts with
        /// "import-", so tests never share files.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("import-").FullName;

        /// <summary>
        /// The recursive delete also removes the files that the tests wrote.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public async Task Csv_with_header_keeps_quoted_commas_and_renames_repeated_columns()
        {
            // The header line names Name twice, and the first data field quotes a comma that must
            // not split the field.
            var table = await Read("a.csv", "Name,Badge,Name\n\"Smith, John\",100,x\nDoe,200,y\n", ExportFileFormat.Csv, true);

            // The repeated header gets an index suffix, so the second Name becomes Name[2], and
            // the header line is not counted as a row.
            Assert.Equal(new[] { "Name", "Badge", "Name[2]" }, Columns(table));
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("Smith, John", table.Rows[0][0]);
            Assert.Equal("y", table.Rows[1][2]);
        }

        [Fact]
        public async Task Txt_without_header_numbers_the_columns_and_keeps_the_first_line_as_data()
        {
            // Tab-separated text is read with header set to false.
            var table = await Read("a.txt", "a\tb\tc\nd\te\tf\n", ExportFileFormat.Txt, false);

            // Without a header, the columns are numbered from 1 as "Column N", and the first line
            // stays as data, which gives two rows.
            Assert.Equal(new[] { "Column 1", "Column 2", "Column 3" }, Columns(table));
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("a", table.Rows[0][0]);
            Assert.Equal("f", table.Rows[1][2]);
        }

        [Fact]
        public async Task Xlsx_with_header_reads_the_first_sheet()
        {
            var path = Path.Combine(dir, "a.xlsx");
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.AddWorksheet("Cardholders");
                sheet.Cell(1, 1).Value = "First";
                sheet.Cell(1, 2).Value = "Last";
                sheet.Cell(2, 1).Value = "Ann";
                sheet.Cell(2, 2).Value = "Lee";
                sheet.Cell(3, 1).Value = "Bob";
                sheet.Cell(3, 2).Value = "Ray";
                workbook.SaveAs(path);
            }

            // The workbook has only one sheet, and its first row supplies the column names.
            var table = await new Reader().Read(path, ExportFileFormat.Excel, true);

            Assert.Equal(new[] { "First", "Last" }, Columns(table));
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("Ray", table.Rows[1][1]);
        }

        [Fact]
        public async Task Xlsx_with_a_blank_row_reads_the_rows_after_it()
        {
            var path = Path.Combine(dir, "b.xlsx");
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.AddWorksheet("Cardholders");
                sheet.Cell(1, 1).Value = "First";
                sheet.Cell(2, 1).Value = "Ann";
                // Row 3 is left empty, so Bob's row comes after a gap.
                sheet.Cell(4, 1).Value = "Bob";
                workbook.SaveAs(path);
            }

            var table = await new Reader().Read(path, ExportFileFormat.Excel, true);

            // Only the last row is checked, because the test is about whether reading carries on
            // past the blank row and not about how many rows it yields.
            Assert.Equal("Bob", table.Rows[table.Rows.Count - 1][0]);
        }

        [Fact]
        public async Task Other_formats_are_refused()
        {
            var path = Path.Combine(dir, "a.csv");
            File.WriteAllText(path, "a\n");

            // The cast gives a format value that the reader has no case for, and the reader must
            // throw a plain Exception with this exact message.
            var ex = await Assert.ThrowsAsync<Exception>(() => new Reader().Read(path, (ExportFileFormat)999, true));
            Assert.Equal("Unsupported file type", ex.Message);
        }

        /// <summary>
        /// Writes the text under the given name in the test folder, then reads it back with the
        /// given format and header flag.
        /// </summary>
        private async Task<DataTable> Read(string name, string text, ExportFileFormat format, bool header)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return await new Reader().Read(path, format, header);
        }

        /// <summary>
        /// Collects the column names in order, so they can be compared with an array.
        /// </summary>
        private static string[] Columns(DataTable table)
        {
            var names = new string[table.Columns.Count];
            for (int i = 0; i < names.Length; i++)
                names[i] = table.Columns[i].ColumnName;
            return names;
        }

        private class Reader : DbOperationBase
        {
            /// <summary>
            /// NoLog is the logger, and the second base argument is null.
            /// </summary>
            public Reader() : base(new NoLog(), null) { }

            public Task<DataTable> Read(string fileName, ExportFileFormat format, bool header) => ImportDataAsTable(fileName, format, header);
        }

        private class NoLog : IImportLogger
        {
            public string ImportLogPath { get; set; }
            /// <summary>
            /// Both Write overloads return a completed task, so logging calls finish at once and
            /// write nothing.
            /// </summary>
            public Task Write(string message, params object[] args) => Task.CompletedTask;
            public Task Write(string message, LogLevel entryType, params object[] args) => Task.CompletedTask;
        }
    }
}
