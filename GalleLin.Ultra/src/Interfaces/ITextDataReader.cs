/*
 * Parses a named file's headers by ExportFileFormat, with a flag saying whether the file includes
 * headers.
 */
using GalleLin.Common;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Interfaces
{
    public interface ITextDataReader
    {
        ParceHeaderResult ParceHeaders(string FileName, ExportFileFormat FileFormat, bool HeadersIncluded);
    }
}
