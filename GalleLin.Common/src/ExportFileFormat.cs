/*
 * Lists export file formats, with implicit values 0 to 6 followed by aliases and fixed numbers.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common
{
    /// <summary>
    /// Specifies type of exported data
    /// </summary>
    public enum ExportFileFormat
    {
        Undefined,
        [Display(Name = "Comma delimited")]
        CommaDelimited,
        [Display(Name = "Tab delimited")]
        TabDelimited,
        [Display(Name = "Semicolon delimited")]
        Semicolon,
        [Display(Name = "Excel file")]
        Excel,
        ActivCSV,
        /// <summary>
        /// CSV is 6, while Csv equals CommaDelimited, which is 1. Names that differ only in case
        /// are therefore different formats.
        /// </summary>
        CSV,
        Csv = CommaDelimited,
        SemicolonCsv = Semicolon,
        TAB = 10,
        Txt = TabDelimited,
        XLSX = 12,
    }
}
