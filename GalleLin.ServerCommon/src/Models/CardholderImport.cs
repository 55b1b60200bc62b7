/*
 * Carries an import request: company and operator, file format and path, import rules, whether the
 * file has a header row, whether to keep existing access levels, whether to add new drop-down
 * entries, and the field mapping.
 */
using GalleLin.Common;

namespace GalleLin.ServerCommon.Models
{
    public class CardholderImport
    {
        public int CompanyID { get; set; }
        public int OperatorID { get; set; }

        public ExportFileFormat ExportFormat { get; set; }
        public ImportRules ImportRules { get; set; }
        public bool HeaderIncluded { get; set; }
        public bool DontReplaceAccessLevel { get; set; }

        public string? FilePath { get; set; }

        public List<CardholderFieldMap> Fields { get; set; }

        public bool ImportNewDropDownEntries { get; set; }
    }
}
