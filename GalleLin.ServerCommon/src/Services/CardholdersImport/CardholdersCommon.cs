/*
 * Loads two lookup tables from a company database: field ID to screen number, and optionally
 * tenant ID to tenant name. Initialize switches the connection to the named database, opens it,
 * fills the field table and fills tenants only when asked. IsCardField then answers from the field
 * table alone, so it returns false for every field until Initialize has run.
 */
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;

namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    public class CardholdersCommon : CardholderIdToNameMap, ICardholdersCommon
    {
        private readonly IMillenniumNet millenniumNet;

        public CardholdersCommon(IMillenniumNet millenniumNet)
        {
            this.millenniumNet = millenniumNet;
            // Both maps start empty so lookups before Initialize find nothing instead of failing
            // on null.
            TenantIDtoName = new Dictionary<int, string>();
            FieldIDtoScreen = new Dictionary<int, byte>();
        }

        public Dictionary<int, string> TenantIDtoName { get; private set; }

        public Dictionary<int, byte> FieldIDtoScreen { get; private set; }

        /// <summary>
        /// Each call clears and reloads the maps; when InitTenants is false, TenantIDtoName keeps
        /// whatever an earlier call loaded.
        /// </summary>
        public async Task Initialize(string DatabaseName, bool InitTenants)
        {
            millenniumNet.ChangeDatabase(DatabaseName);
            await millenniumNet.OpenAsync();

            await InitializeIDtoScreen();
            if (InitTenants)
            {
                await InitializeIDtoTenants();
            }
        }

        private async System.Threading.Tasks.Task InitializeIDtoScreen()
        {
            FieldIDtoScreen.Clear();
            var fieldNames = await millenniumNet.CardholderFieldNames_GetListAsync();
            foreach (CardholderFieldName fieldName in fieldNames)
            {
                // Indexer assignment means a duplicate ID keeps the screen number of the last row
                // read instead of throwing.
                FieldIDtoScreen[fieldName.ID] = fieldName.ScreenNumber;
            }
        }

        private async System.Threading.Tasks.Task InitializeIDtoTenants()
        {
            TenantIDtoName.Clear();
            var tenants = await millenniumNet.Tenants_GetListAsync();
            foreach (Tenant tenant in tenants)
            {
                TenantIDtoName[tenant.ID] = tenant.Name;
            }
        }

        public bool IsCardField(int fieldID)
        {
            // Only fields listed in the loaded map with screen number 2 count; unknown IDs give
            // false.
            return FieldIDtoScreen.ContainsKey(fieldID) && FieldIDtoScreen[fieldID] == 2;
        }
    }
}
