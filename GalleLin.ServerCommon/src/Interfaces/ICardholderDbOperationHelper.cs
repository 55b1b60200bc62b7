/*
 * Reads the column headers of an uploaded CSV or Excel file into FieldHeader entries. The CSV
 * reader is asynchronous and takes a delimiter, and both readers also receive a caller-owned
 * string list, ModelState.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CsvHelper;
using CsvHelper.Configuration;
using ClosedXML.Excel;
using GalleLin.Common;
using GalleLin.ServerCommon.Models;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface ICardholderDbOperationHelper
    {

        Task<List<FieldHeader>> ReadCsvHeader(string filePath, string delimiter,
            bool headerIncluded, List<string> ModelState);
        List<FieldHeader> ReadXlsHeaders(string filePath, bool headerIncluded,
            List<string> ModelState);
    }
}
