using System.Data;
using GalleLin.ServerCommon.Models;
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;

namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    /// <summary>
    /// Placeholder: the access-level step of the cardholder import, used only by the import engine
    /// (ImportCardholdersHelper), is not in the repository either.
    /// </summary>
    internal class AccessLevelsHelper : IAccessLevelsHelper
    {
        private const string Missing = "The access-level step of the cardholder import is not in this build.";

        public Dictionary<int, int> AccessLevelsIDToTenantID { get; } = new Dictionary<int, int>();
        public int AccessLevelsAdded => 0;

        public Task Initialize(string DatabaseName, IImportLogger importLogger)
            => throw new NotSupportedException(Missing);

        public Task ProcessAccessLevels(DataRow row, List<CardholderFieldMap> fieldsMap, bool doesNeedPreImport, bool AutoDetectTenantID)
            => throw new NotSupportedException(Missing);
    }
}
