using System.Data;
using GalleLin.Common;
using GalleLin.ServerCommon.Models;
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;

namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    /// <summary>
    /// Placeholder: the cardholder import engine that RegisterInterfaces names (matching rows to
    /// cardholders, the import rules, drop-down entries, images, access levels, deletes) is not in
    /// the repository, and its callers do not show what it does. Every run stops at Initialize with
    /// NotSupportedException, which CardholderImport and CardholdersDelete log and report.
    /// </summary>
    internal class ImportCardholdersHelper : IImportCardholdersHelper
    {
        private const string Missing = "The cardholder import engine is not in this build.";

        public bool HasChanges => false;
        public CardholderImportCardholder ImportResult { get; } = new CardholderImportCardholder();
        public string ImagesSourcePath { get; set; } = string.Empty;
        public string SignsSourcePath { get; set; } = string.Empty;

        public Task Initialize(int CompanyID, string DatabaseName, List<CardholderFieldMap> fieldsMap, bool IsEmployeeIDIsUnique, IImportLogger importLogger, bool importNewDropDownEntries, string workingDirPath, string imagesPath, string signPath, bool DontReplaceAccessLevel, Action<HardwareEventMessage> sendEvent, string AssignToTenant)
            => throw new NotSupportedException(Missing);

        public Task Initialize(int CompanyID, string DatabaseName, List<CardholderFieldMap> fieldsMap, bool IsEmployeeIDIsUnique, IImportLogger importLogger, string workingDirPath, Action<HardwareEventMessage> sendEvent)
            => throw new NotSupportedException(Missing);

        public Task Import(DataTable importTable, DataTable localTable, ImportRules importRules, bool AutoDetectTenantID)
            => throw new NotSupportedException(Missing);

        public Task Delete(DataTable importTable, DataTable localTable)
            => throw new NotSupportedException(Missing);

        public Task LogSummary() => throw new NotSupportedException(Missing);

        public Task LogSummaryDeleted() => throw new NotSupportedException(Missing);

        public Task<DataTable> CollectCardholdersFullData(int? operatorID, int[]? IDs = null)
            => throw new NotSupportedException(Missing);
    }
}
