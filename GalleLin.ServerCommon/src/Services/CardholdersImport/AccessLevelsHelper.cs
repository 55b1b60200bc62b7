using System.Data;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon.Models;
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;

namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    /// <summary>
    /// The access-level step of the cardholder import: the access-level cells of a card are given
    /// by name (as the cardholder export writes them) or by ID, and leave here as the IDs that
    /// ImportCardsHelper assigns. NULL becomes int.MinValue, which resets the level. An unknown
    /// name is added as a new access level of the column's tenant when unknown items are imported,
    /// otherwise it is dropped.
    /// </summary>
    internal class AccessLevelsHelper : IAccessLevelsHelper
    {
        private readonly IMillenniumNet millenniumNet;
        private IImportLogger importLogger;
        private readonly List<AccessLevel> accessLevels = new List<AccessLevel>();

        public AccessLevelsHelper(IMillenniumNet millenniumNet)
        {
            this.millenniumNet = millenniumNet;
        }

        public Dictionary<int, int> AccessLevelsIDToTenantID { get; } = new Dictionary<int, int>();
        public int AccessLevelsAdded { get; private set; }

        public async Task Initialize(string DatabaseName, IImportLogger importLogger)
        {
            this.importLogger = importLogger;
            millenniumNet.ChangeDatabase(DatabaseName);
            await millenniumNet.OpenAsync().ConfigureAwait(false);
            accessLevels.Clear();
            AccessLevelsIDToTenantID.Clear();
            foreach (var accessLevel in await millenniumNet.AccessLevels_GetListAsync().ConfigureAwait(false))
            {
                accessLevels.Add(accessLevel);
                AccessLevelsIDToTenantID[accessLevel.ID] = accessLevel.TenantID;
            }
        }

        /// <summary>
        /// With AutoDetectTenantID a name is looked up in every tenant, else in the column's tenant.
        /// </summary>
        public async Task ProcessAccessLevels(DataRow row, List<CardholderFieldMap> fieldsMap, bool doesNeedPreImport, bool AutoDetectTenantID)
        {
            foreach (var item in fieldsMap.Where(f => f.Card != 0 && f.SystemColumnID >= (int)CardholderField.Card_AccessLevel0 && f.SystemColumnID < (int)CardholderField.Card_ActivationDateAccessLevel0))
            {
                var text = row[item.UserColumnID]?.ToString()?.Trim();
                if (string.IsNullOrEmpty(text))
                    continue;
                if (string.Compare(text, "NULL", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    row[item.UserColumnID] = int.MinValue.ToString();
                    row.AcceptChanges();
                    continue;
                }
                if (int.TryParse(text, out var id) && AccessLevelsIDToTenantID.ContainsKey(id))
                    continue;

                var accessLevel = accessLevels.FirstOrDefault(a => string.Compare(a.Name, text, true) == 0 && (AutoDetectTenantID || a.TenantID == item.SystemTenantID));
                if (accessLevel == null)
                {
                    if (!doesNeedPreImport)
                    {
                        row[item.UserColumnID] = DBNull.Value;
                        row.AcceptChanges();
                        await importLogger.Write("New access level '{0}' has not been imported", LogLevel.Warning, text).ConfigureAwait(false);
                        continue;
                    }
                    accessLevel = await millenniumNet.AccessLevels_AddAsync(new AccessLevel { Name = text, TenantID = item.SystemTenantID }).ConfigureAwait(false);
                    accessLevels.Add(accessLevel);
                    AccessLevelsIDToTenantID[accessLevel.ID] = accessLevel.TenantID;
                    AccessLevelsAdded++;
                    await importLogger.Write("New access level '{0}' has been imported", text).ConfigureAwait(false);
                }
                row[item.UserColumnID] = accessLevel.ID.ToString();
                row.AcceptChanges();
            }
        }
    }
}
