/*
 * Import helper for drop-down fields: after per-database initialization it processes data rows
 * against the field map, tries to set a row column from a mapped value, and counts the entries it
 * adds.
 */
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using GalleLin.ServerCommon.Models;

namespace GalleLin.ServerCommon.Services.CardholdersImport.Interfaces
{
    public interface IDropDownEntitiesHelper
    {
        HashSet<int> DropDownEntitiesFieldIDs { get; }
        Task Initialize(string DatabaseName, IImportLogger logger);
        Task ProcessDropDownEntities(DataRow row, List<CardholderFieldMap> fieldsMap, bool doesNeedPreImport);
        bool TrySetValueById(DataRow row, string columnName, CardholderFieldMap item, object value);
        int DropDownEntryAdded { get; }
    }
}
