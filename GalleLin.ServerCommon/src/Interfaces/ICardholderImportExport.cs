/*
 * Contract for moving cardholders between the database and files: export of selected cards,
 * tenants or IDs, import under rules, and deletion of the cardholders listed in a file. Each call
 * is scoped to a company and operator, takes column mappings as CardholderFieldMap lists and
 * returns a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.ServerCommon.Models;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface ICardholderImportExport
    {
        Task<bool> CardholdersExport(int CompanyID, int OperatorID,
             ExportFileFormat ExportFormat, List<CardholderFieldMap> Fields,
             List<int> Cards, List<int> Tenants, bool IncudeImages, int[] IDs);

        Task<bool> CardholderImport(int CompanyID, int OperatorID,
             ExportFileFormat ImportFormat, ImportRules ImportRules, bool HeaderIncluded, string FilePath,
             List<CardholderFieldMap> Fields, bool ImportNewDropDownEntries, bool DontReplaceAccessLevel);
        Task<bool> CardholdersDelete(int CompanyID, int OperatorID,
             ExportFileFormat ImportFormat, bool HeaderIncluded, string FilePath,
             List<CardholderFieldMap> Fields);
    }
}
