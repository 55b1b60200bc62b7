/*
 * Import helper for access levels: it is initialized per database with a logger, processes one
 * data row per call against the field map, keeps a map from access level ID to tenant ID, and
 * counts the levels it adds.
 */
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ServerCommon.Models;

namespace GalleLin.ServerCommon.Services.CardholdersImport.Interfaces
{
    public interface IAccessLevelsHelper
    {
        Dictionary<int, int> AccessLevelsIDToTenantID { get; }
        Task Initialize(string DatabaseName, IImportLogger importLogger);
        Task ProcessAccessLevels(DataRow row, List<CardholderFieldMap> fieldsMap, bool doesNeedPreImport, bool AutoDetectTenantID);
        int AccessLevelsAdded { get; }
    }
}
