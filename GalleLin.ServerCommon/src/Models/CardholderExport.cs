/*
 * Carries an export request: which company and operator, the output file format, the field
 * mapping, filter lists of cards and tenants, whether to include images, and the selected IDs.
 */
using GalleLin.Common;

namespace GalleLin.ServerCommon.Models
{
    public class CardholderExport
    {
        public int CompanyID { get; set; }
        public int OperatorID { get; set; }
        public ExportFileFormat ExportFormat { get; set; }
        public List<CardholderFieldMap> Fields { get; set; }
        public List<int> Cards { get; set; }
        public List<int> Tenants { get; set; }
        public bool IncudeImages { get; set; }
        public int[] IDs { get; set; }
    }
}
