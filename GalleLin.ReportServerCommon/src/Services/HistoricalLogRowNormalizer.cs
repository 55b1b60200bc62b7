/*
 * Loads per-report lookup tables from the Millennium database, then filters and enriches
 * historical log rows one at a time using those tables. Prepare stores the report filter and,
 * depending on its single category, fills cardholder maps; for some categories it also calls
 * PrepareTenantsSitesDoors, which fills tenant, site and name maps for DCD doors, floors,
 * elevators and elevator cars. Filter decides whether a row is kept, and Normalize writes
 * tenant/site names or employee IDs into the row, both reading the shared maps and the stored
 * filter. Prepare must run first for any filter to apply; with no filter stored, both methods
 * treat the category as History. Dispose clears the dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ReportCommon.Models;
using GalleLin.ReportServerCommon.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using AutoMapper;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ReportServerCommon.Services
{
    public partial class HistoricalLogRowNormalizer : IHistoricalLogRowNormalizer, IDisposable
    {
        private readonly ILoggerAdapter<HistoricalLogRowNormalizer> _Logger;
        private readonly IMillenniumNet _MillenniumContext;
        private readonly IMapper _Mapper;
        private readonly ILicense _License;
        /// <summary>
        /// Cardholder ID to cardholder type, filled only for VisitorVisitorReport; Filter uses it
        /// to drop rows whose ObjectID belongs to a cardholder of another type.
        /// </summary>
        private Dictionary<int, CardholderType> _CarholderIdToType { get; set; } = new Dictionary<int, CardholderType>();
        /// <summary>
        /// Cardholder ID to EmployeeID, filled for VisitorVisitorReport, CardholderAccessReport,
        /// DeviceEventLog and CompanySessionLog, and read by both employee-ID fill methods.
        /// </summary>
        private Dictionary<int, string> _CarholderIdToEmployeeId { get; set; } = new Dictionary<int, string>();
        /// <summary>
        /// Per object type, object ID to tenant ID. For a given type it holds entries only when
        /// PrepareTenantsSitesDoors ran with a tenant ID; otherwise it is empty and lookups return
        /// null.
        /// </summary>
        private Dictionary<ObjectType, Dictionary<int, int>> _ObjectTypeToObjectToTenantId { get; set; } = new Dictionary<ObjectType, Dictionary<int, int>>();
        /// <summary>
        /// Per object type, object ID to site (controller) ID, filled only when a site ID was
        /// given; otherwise empty, like the tenant map.
        /// </summary>
        private Dictionary<ObjectType, Dictionary<int, int>> _ObjectTypeToObjectToSiteId { get; set; } = new Dictionary<ObjectType, Dictionary<int, int>>();
        /// <summary>
        /// Per object type, object ID to a (tenant name, site name) pair; Item1 is the tenant and
        /// Item2 the site when names are filled.
        /// </summary>
        private Dictionary<ObjectType, Dictionary<int, Tuple<string, string>>> _NameResolverObjectTypeToObjectIdToName { get; set; } = new Dictionary<ObjectType, Dictionary<int, Tuple<string, string>>>();
        /// <summary>
        /// Door IDs the visitor report is limited to; an empty set means no door restriction.
        /// </summary>
        private HashSet<int> _DoorIDs = new HashSet<int>();
        /// <summary>
        /// Credential codes to match; the set and its replacement in Prepare both use the same
        /// equality comparer, so a code newly built from a row can be found by value.
        /// </summary>
        private HashSet<CredentialCode> _CredentialCodes = new HashSet<CredentialCode>(CredentialCode.CredentialCodeEqualityComparer.Instance);
        /// <summary>
        /// Active report filter; stays null until Prepare or PrepareTenantsSitesDoors sets it, and
        /// null is read as the History category.
        /// </summary>
        private HistoryReportFilter _Filter;

        /// <summary>
        /// Only stores its dependencies; nothing is loaded until Prepare is awaited.
        /// </summary>
        public HistoricalLogRowNormalizer(ILoggerAdapter<HistoricalLogRowNormalizer> logger
                                        , IMillenniumNet millenniumContext
                                        , IMapper mapper
                                        , ILicense license)
        {
            _Logger = logger;
            _MillenniumContext = millenniumContext;
            _Mapper = mapper;
            _License = license;
        }

        public async Task Prepare(string databaseName, int companyID, int operatorID, HistoryReportFilter filter)
        {
            // The filter is stored before the early return, so Filter and Normalize see it even
            // for History, where no maps are loaded.
            _Filter = filter;
            try
            {
                // A null filter or a null SingleCategory both fall back to History, which needs no
                // lookup data.
                FilterCategory category = _Filter?.SingleCategory ?? FilterCategory.History;
                if (category == FilterCategory.History)
                {
                    // nothing needed
                    return;
                }
                // The database is switched before any query, so the cardholder list and every
                // later query in this call read from databaseName.
                _MillenniumContext.ChangeDatabase(databaseName);
                // The cardholder list is fetched for every non-History category, including
                // categories the switch below does nothing with.
                var cardholdersLight = await _MillenniumContext.Cardholders_GetListAsync(OperatorID: operatorID, cardholdersType: null).ConfigureAwait(false);
                switch(category)
                {
                    case FilterCategory.VisitorVisitorReport:
                        // load ids and names to use a replace method in FillTenantSiteNames 
                        _CarholderIdToEmployeeId = cardholdersLight.ToDictionary(t => t.ID, t => t.EmployeeID);
                        _CarholderIdToType = cardholdersLight.ToDictionary(t => t.ID, t => t.CardholderType);
                        // A null DoorIDs array gives an empty set, which turns the door check in
                        // Filter off.
                        _DoorIDs = new HashSet<int>(filter?.DoorIDs ?? Array.Empty<int>());
                        // Tenant, site and name maps are loaded for this report only when it is
                        // restricted to employees.
                        if (_Filter?.CardholderType == CardholderType.Employee)
                        {
                            await PrepareTenantsSitesDoors(_MillenniumContext, companyID, operatorID, _Filter?.TenantID, _Filter?.ControllerID);
                        }
                        // With no card codes the existing set is kept, so the credential check
                        // stays off unless an earlier call filled it.
                        if (filter.CardCodes != null && filter.CardCodes.Length != 0)
                            _CredentialCodes = new HashSet<CredentialCode>(filter.CardCodes, CredentialCode.CredentialCodeEqualityComparer.Instance);
                        break;
                    case FilterCategory.CardholderAccessReport:
                        _CarholderIdToEmployeeId = cardholdersLight.ToDictionary(t => t.ID, t => t.EmployeeID);
                        if (_Filter?.HardwareType == HardwareType.DCD)
                        {
                            // Copies the door list into ObjectIDs on the caller's filter object
                            // before the hardware maps are loaded.
                            _Filter.ObjectIDs = _Filter.DoorIDs;
                            await PrepareTenantsSitesDoors(_MillenniumContext, companyID, operatorID, _Filter?.TenantID, _Filter?.ControllerID);
                        }
                        break;
                    case FilterCategory.DeviceEventLog:
                    case FilterCategory.CompanySessionLog:
                        // These categories need only employee IDs, which Normalize writes into
                        // ParentInfo.
                        _CarholderIdToEmployeeId = cardholdersLight.ToDictionary(t => t.ID, t => t.EmployeeID);
                        break;
                    default:
                        // nothing needed
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logs with the operator ID and rethrows, so the caller sees the failure and the
                // maps may be only partly filled.
                _Logger.LogError(ex, $"{Helpers.GetFullName(this)}({operatorID})");
                throw;
            }
        }

        /// <summary>
        /// Returns true to keep the row. The generic cardholder-type and hardware-type checks run
        /// first, then the checks for the category.
        /// </summary>
        public bool Filter(HistoricalLogRowReport row)
        {
            try
            {
                // A row whose ObjectID is not in the type map passes this check, so for categories
                // that never fill the map it has no effect.
                if (_Filter?.CardholderType != null && _CarholderIdToType.ContainsKey(row.ObjectID) && _CarholderIdToType[row.ObjectID] != _Filter.CardholderType)
                {
                    return false;
                }
                // AllHardware means no restriction; otherwise the row's HardwareTypeID must match
                // exactly.
                if (_Filter?.HardwareType != null && _Filter.HardwareType != HardwareType.AllHardware && row.HardwareTypeID != _Filter.HardwareType)
                {
                    return false;
                }
                switch (_Filter?.SingleCategory ?? FilterCategory.History)
                {
                    case FilterCategory.History:
                        // History and CardholderAccessReport match tenant and site on the row's
                        // object. Example: TenantID 5 with door 12 mapped to tenant 5 keeps the
                        // row, while a door missing from the map looks up null, which never equals
                        // 5, so that row is dropped.
                        if (!_AddFilterByTenant(row, _Filter?.TenantID, r => _GetTenantIDByObject(r.ObjectTypeID, r.ObjectID)))
                        {
                            return false;
                        }
                        if (!_AddFilterBySite(row, _Filter?.ControllerID, r => _GetSiteIDByObject(r.ObjectTypeID, r.ObjectID)))
                        {
                            return false;
                        }
                        return true;

                    case FilterCategory.CardholderAccessReport:
                        if (!_AddFilterByTenant(row, _Filter?.TenantID, r => _GetTenantIDByObject(r.ObjectTypeID, r.ObjectID)))
                        {
                            return false;
                        }
                        if (!_AddFilterBySite(row, _Filter?.ControllerID, r => _GetSiteIDByObject(r.ObjectTypeID, r.ObjectID)))
                        {
                            return false;
                        }
                        return true;

                    case FilterCategory.VisitorVisitorReport:
                        // The visitor report matches tenant and site on the row's origin rather
                        // than its object.
                        if (!_AddFilterByTenant(row, _Filter?.TenantID, r => _GetTenantIDByObject(r.OriginTypeID, r.OriginID)))
                        {
                            return false;
                        }
                        if (!_AddFilterBySite(row, _Filter?.ControllerID, r => _GetSiteIDByObject(r.OriginTypeID, r.OriginID)))
                        {
                            return false;
                        }
                        // The door restriction is also checked against the origin ID.
                        if (_DoorIDs.Any() && !_DoorIDs.Contains(row.OriginID))
                        {
                            return false;
                        }
                        // Builds a credential from the row's encoded card number and facility code
                        // and looks it up with the set's comparer.
                        if (_CredentialCodes.Any() && !_CredentialCodes.Contains(new CredentialCode(row.EncodedCardNumber, row.FacilityCode)))
                        {
                            return false;
                        }
                        return true;

                    // Other categories keep every row that passed the generic checks above.
                    default:
                        // nothing needed
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logs the row ID, or 0 when the row is null, and rethrows.
                _Logger.LogError(ex, $"{Helpers.GetFullName(this)}(ID:{row?.ID ?? 0})");
                throw;
            }
            return true;
        }
            
        /// <summary>
        /// Updates the row in place and returns the same instance. The category decides which fill
        /// steps run, and their order within a case does not matter because they write different
        /// fields.
        /// </summary>
        public HistoricalLogRowReport Normalize(HistoricalLogRowReport row)
        {
            try
            {
                switch (_Filter?.SingleCategory ?? FilterCategory.History)
                {
                    case FilterCategory.History:
                        // Does nothing when no name maps were loaded, as is the case after a
                        // History Prepare.
                        row = _FillTenantSiteNames(row);
                        break;

                    case FilterCategory.CardholderAccessReport:
                        row = _FillTenantSiteNames(row);
                        // Adds the employee ID of the originating cardholder as parent info.
                        row = _FillCardholderEmployeeId_ParentInfo(row);
                        break;

                    case FilterCategory.DeviceEventLog:
                    case FilterCategory.CompanySessionLog:
                        row = _FillCardholderEmployeeId_ParentInfo(row);
                        break;

                    case FilterCategory.VisitorVisitorReport:
                        row = _FillTenantSiteNames(row);
                        // Appends the employee ID to the object name; calling Normalize twice on
                        // one row appends it twice.
                        row = _FillCardholderEmployeeId_ObjectName(row);
                        break;

                    // Visit reports and guest activity rows are returned unchanged.
                    case FilterCategory.VisitorVisitReport:
                        break;

                    case FilterCategory.GuestActivityLog:
                        break;

                    default:
                        // nothing needed
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logs the row ID, or 0 when the row is null, and rethrows.
                _Logger.LogError(ex, $"{Helpers.GetFullName(this)}(ID:{row?.ID ?? 0})");
                throw;
            }
            return row;
        }

        #region private methods
        /// <summary>
        /// With an empty map the row is untouched. Otherwise ParentInfo is always overwritten.
        /// Example: OriginTypeID Card and OriginID 7 mapped to "E1" gives "E1", while any other
        /// origin gives an empty string.
        /// </summary>
        private HistoricalLogRowReport _FillCardholderEmployeeId_ParentInfo(HistoricalLogRowReport row)
        {
            if (_CarholderIdToEmployeeId.Count == 0)
            {
                return row;
            }
            row.ParentInfo = row.OriginTypeID == ObjectType.Card && _CarholderIdToEmployeeId.ContainsKey(row.OriginID) ?
                                _CarholderIdToEmployeeId[row.OriginID] : string.Empty;
            return row;
        }

        /// <summary>
        /// Example: ObjectName "Smith" and ObjectID 3 mapped to "E42" gives "Smith [E42]"; an
        /// unmapped ObjectID leaves the name as it was.
        /// </summary>
        private HistoricalLogRowReport _FillCardholderEmployeeId_ObjectName(HistoricalLogRowReport row)
        {
            if (_CarholderIdToEmployeeId.Count == 0 || !_CarholderIdToEmployeeId.ContainsKey(row.ObjectID))
            {
                return row;
            }
            row.ObjectName = row.ObjectName + " [" + _CarholderIdToEmployeeId[row.ObjectID] + "]";

            return row;
        }

        /// <summary>
        /// Object and origin names are filled separately, so if one side has no resolver entry only
        /// the other side's fields change.
        /// </summary>
        private HistoricalLogRowReport _FillTenantSiteNames(HistoricalLogRowReport row)
        {
            if (!_NameResolverObjectTypeToObjectIdToName.Any())
            {
                return row; // nothing to fill
            }

            // Item1 of the pair is the tenant name and Item2 the site name, matching how the pairs
            // are built.
            _FillObjectTenantSite(row, row.ObjectTypeID, row.ObjectID, (r2, n) =>
            {
                r2.ObjectTenantName = n.Item1;
                r2.ObjectSiteName = n.Item2;
            });
            _FillObjectTenantSite(row, row.OriginTypeID, row.OriginID, (r2, n) =>
            {
                r2.OriginTenantName = n.Item1;
                r2.OriginSiteName = n.Item2;
            });
            return row;
        }

        /// <summary>
        /// A null or -1 site ID means no restriction. Otherwise the looked-up site must equal it,
        /// so an object with no site entry (null) is dropped.
        /// </summary>
        private bool _AddFilterBySite(HistoricalLogRowReport row, int? siteId,  Func<HistoricalLogRowReport, int?> getSiteId)
        {
            if (siteId == null || siteId == -1 || _ObjectTypeToObjectToSiteId == null)
            {
                return true;
            }
            return getSiteId(row) == siteId.Value;
        }

        /// <summary>
        /// Same rule as the site check: a null or -1 tenant ID keeps the row, and an unmapped
        /// object is dropped.
        /// </summary>
        private bool _AddFilterByTenant(HistoricalLogRowReport row, int? tenantId, Func<HistoricalLogRowReport, int?> getTenantId)
        {
            if (tenantId == null || tenantId == -1 || _ObjectTypeToObjectToTenantId == null)
            {
                return true;
            }
            return getTenantId(row) == tenantId.Value;
        }

        /// <summary>
        /// A null or -1 door ID means any door; otherwise the ID taken from the row must equal it.
        /// </summary>
        private bool _AddFilterByDoor(HistoricalLogRowReport row, int? doorId, Func<HistoricalLogRowReport, int?> getDoorId)
        {
            if (doorId == null || doorId == -1)
            {
                return true;
            }
            return getDoorId(row) == doorId.Value;
        }

        /// <summary>
        /// Two-level lookup by type, then by ID. A missing entry or a null pair leaves the row's
        /// fields as they were.
        /// </summary>
        private void _FillObjectTenantSite(HistoricalLogRowReport r, ObjectType objectType, int objectId, Action<HistoricalLogRowReport, Tuple<string, string>> setNames)
        {
            if (_NameResolverObjectTypeToObjectIdToName.ContainsKey(objectType) && _NameResolverObjectTypeToObjectIdToName[objectType].ContainsKey(objectId))
            {
                var tms = _NameResolverObjectTypeToObjectIdToName[objectType][objectId];

                if(tms != null)
                {
                    setNames(r, tms);
                }
            }
        }

        /// <summary>
        /// Returns null when either the type or the object is absent, which the tenant check treats
        /// as a mismatch.
        /// </summary>
        private int? _GetTenantIDByObject(ObjectType objectType, int objectID)
        {
            if (!_ObjectTypeToObjectToTenantId.ContainsKey(objectType))
            {
                return null;
            }
            if (!_ObjectTypeToObjectToTenantId[objectType].ContainsKey(objectID))
            {
                return null;
            }
            return _ObjectTypeToObjectToTenantId[objectType][objectID];
        }
        
        /// <summary>
        /// Same two-level lookup as the tenant version, over the site map.
        /// </summary>
        private int? _GetSiteIDByObject(ObjectType objectType, int objectID)
        {
            if (!_ObjectTypeToObjectToSiteId.ContainsKey(objectType))
            {
                return null;
            }
            if (!_ObjectTypeToObjectToSiteId[objectType].ContainsKey(objectID))
            {
                return null;
            }
            return _ObjectTypeToObjectToSiteId[objectType][objectID];
        }
        #endregion
    }

    public partial class HistoricalLogRowNormalizer
    {
        /// <summary>
        /// Can also be called directly, without Prepare. It loads tenant names and, when licensed,
        /// fills the maps for four DCD object types one after another.
        /// </summary>
        public async Task PrepareTenantsSitesDoors(IMillenniumNet millenniumContext, int companyID, int operatorID, int? tenantID, int? siteID)
        {
            // set default values if there are not set and can exists prior
            if(_Filter == null)
            {
                // Only created when no filter exists, so an existing filter's tenant and site
                // values are not replaced here.
                _Filter = new HistoryReportFilter()
                {
              		TenantID = tenantID,
                    ControllerID = siteID,
                };
            }

            try
            {
                // Hardware names and ownership are loaded only when the company's license enables
                // DCD hardware. Otherwise the maps stay empty, and name filling returns rows
                // unchanged.
                LicenseInfo lics = new LicenseInfo(_License.GetLicense(companyID));

                // Tenant names are loaded without a tenant restriction, because the tenant
                // argument of _IdsToNames is left at its default.
                Dictionary<int, string> tenantNames = await _IdsToNames(async () =>
                {
                    return _Mapper.Map<IList<Tenant>>(await millenniumContext.Tenants_GetListAsync(ID: null, OperatorID: operatorID));
                });
                if (lics.IsHardwareEnabled(HardwareType.DCD))
                {
                    // Sites are fetched once and handed to each object type through
                    // Task.FromResult, so only the door and elevator lists are queried again.
                    var dcdSites = _Mapper.Map<IList<DCDSite>>(await millenniumContext.DCDSites_GetListAsync(ID: null, OperatorID: operatorID));
                    // Doors get both loaders, so a given site ID triggers the per-site query
                    // instead of loading every door.
                    await _FillSiteDoors<DCDSite, DCDDoor> (millenniumContext, tenantID, siteID, ObjectType.Door, tenantNames, 
                    getSites: async c => await Task.FromResult(dcdSites),
                    getDoors: async c =>
                     {
                         return _Mapper.Map<IList<DCDDoor>>(await c.DCDDoors_GetListAsync(ID: null, OperatorID: operatorID, ControllerID: null));
                     },
                    getDoorsBySite: async (c, siteId) =>
                    {
                        return _Mapper.Map<IList<DCDDoor>>(await c.DCDDoors_GetListAsync(ID: null, OperatorID: operatorID, siteId));
                    });

                    // Floors have no per-site loader, so all floors are loaded even when a site ID
                    // is given.
                    await _FillSiteDoors<DCDSite, DCDFloor>(millenniumContext, tenantID, siteID, ObjectType.Floor, tenantNames,
                    async c => await Task.FromResult(dcdSites),
                    async c =>
                    {
                        return _Mapper.Map<IList<DCDFloor>>(await c.DCDFloors_GetListAsync(ID: null, OperatorID: operatorID, ControllerID: null, ElevatorID: null));
                    });
                    await _FillSiteDoors<DCDSite, DCDElevator>(millenniumContext, tenantID, siteID, ObjectType.Elevator, tenantNames,
                    async c => await Task.FromResult(dcdSites),
                    async c =>
                    {
                        return _Mapper.Map<IList<DCDElevator>>(await c.DCDElevators_GetListAsync(ID: null, OperatorID: operatorID, ControllerID: null));
                    },
                    async (c, siteId) =>
                    {
                        return _Mapper.Map<IList<DCDElevator>>(await c.DCDElevators_GetListAsync(ID: null, OperatorID: operatorID, siteId));
                    });
                    // Elevator cars, like floors, are always loaded in full.
                    await _FillSiteDoors<DCDSite, DCDElevatorCar>(millenniumContext, tenantID, siteID, ObjectType.ElevatorCar, tenantNames,
                    async c => await Task.FromResult(dcdSites),
                    async c =>
                    {
                        return _Mapper.Map<IList<DCDElevatorCar>>(await c.DCDElevatorCars_GetListAsync(ID: null, OperatorID: operatorID, ControllerID: null));
                    });
                }
            }
            catch (Exception ex)
            {
                // Unlike Prepare, the error is logged and not rethrown; maps filled before the
                // failure keep their entries.
                _Logger.LogError(ex, $"{Helpers.GetFullName(this)}() Loading filter failed");
            }
        }

        /// <summary>
        /// Loads site names (limited to tenantID when one is given), picks a door loader, and
        /// passes the result on to be stored under objectType.
        /// </summary>
        private async Task _FillSiteDoors<TSite, TDoor>(IMillenniumNet client
            , int? tenantID
            , int? siteID
            , ObjectType objectType
            , Dictionary<int, string> tenantNames
            , Func<IMillenniumNet, Task<IList<TSite>>> getSites
            , Func<IMillenniumNet, Task<IList<TDoor>>> getDoors = null
            , Func<IMillenniumNet, int, Task<IList<TDoor>>> getDoorsBySite = null)
        where TSite : BaseHardwareClass
        where TDoor : BaseHardwareOnControllerClass
        {
            // Only the site loader is required; without either door loader the call loads site
            // names and stores nothing.
            if(getSites == null)
            {
                throw new ArgumentNullException("getSites");
            }

            Dictionary<int, string> siteNames = await _IdsToNames(async () =>
            {
                return await getSites(client);
            }, tenantID);

            // With no site ID only the load-all loader is used, and if it is missing nothing is
            // filled.
            if(!siteID.HasValue)
            {
                // load all sites
                if (getDoors != null)
                {
                    IList<TDoor> doors = await getDoors(client);
                    _FillFiltersAndNames<TDoor>(objectType, tenantID, siteID, tenantNames, siteNames, doors);
                }
            }
            else
            { 
                // A site ID prefers the per-site loader and falls back to loading all items.
                if(getDoorsBySite != null) 
                {
                    IList<TDoor> doors = await getDoorsBySite(client, siteID.Value);
                    _FillFiltersAndNames<TDoor>(objectType, tenantID, siteID, tenantNames, siteNames, doors);
                }
                else if (getDoors != null)
                {
                    IList<TDoor> doors = await getDoors(client);
                    _FillFiltersAndNames<TDoor>(objectType, tenantID, siteID, tenantNames, siteNames, doors);
                }
            }
        }

        private void _FillFiltersAndNames<TDoor>(ObjectType objectType, int? tenantID, int? siteID, Dictionary<int, string> tenantNames, Dictionary<int, string> siteNames, IList<TDoor> doors) where TDoor : BaseHardwareOnControllerClass
        {
            // An empty result leaves any earlier maps for this object type untouched.
            if (doors == null || doors.Count == 0)
            {
                return;
            }

            // The tenant map is built only when a tenant ID was passed (including -1); otherwise
            // an empty map is stored. ToDictionary throws if two items share an ID.
            _ObjectTypeToObjectToTenantId[objectType] = tenantID == null ? new Dictionary<int, int>() : doors.ToDictionary(k => k.ID, v => v.TenantID);
            // Same rule for sites: with no site ID the map is empty and the site check has nothing
            // to match.
            _ObjectTypeToObjectToSiteId[objectType] = siteID == null ? new Dictionary<int, int>() : doors.ToDictionary(k => k.ID, v => v.ControllerID);
            // Names are stored whatever the tenant or site arguments, so Normalize can fill names
            // even without a filter.
            _NameResolverObjectTypeToObjectIdToName[objectType] = _ToNames<TDoor>(doors, siteNames, tenantNames);
        }

        /// <summary>
        /// Runs the loader and maps ID to Name. A null or -1 tenant keeps every item. Example:
        /// tenant 4 with sites {1:"A" of tenant 4, 2:"B" of tenant 5} gives {1:"A"}.
        /// </summary>
        private async Task<Dictionary<int, string>> _IdsToNames<T>(Func<Task<IList<T>>> action, int? tenantID = default) where T : BaseHardwareClass
        {
            IList<T> things = await action();
            if (things == null || things.Count == 0)
            {
                return new Dictionary<int, string>();
            }

            if (tenantID == null || tenantID.Value == -1)
            {
                return things.ToDictionary(k => k.ID, v => v.Name);
            }

            return things.Where(i => i.TenantID == tenantID.Value).ToDictionary(k => k.ID, v => v.Name);
        }

        /// <summary>
        /// Pairs each item's tenant name with its site name; a missing name becomes an empty
        /// string, so Normalize writes blanks rather than leaving those fields unchanged.
        /// </summary>
        private Dictionary<int, Tuple<string, string>> _ToNames<T>(IList<T> doors, Dictionary<int, string> siteNames, Dictionary<int, string> tenantNames) where T : BaseHardwareOnControllerClass
        {
            Dictionary<int, Tuple<string, string>> nameResolver = new Dictionary<int, Tuple<string, string>>();
            if (doors == null || doors.Count == 0)
            {
                return nameResolver;
            }
            foreach (T door in doors)
            {
                string tenantName = tenantNames != null && tenantNames.ContainsKey(door.TenantID) ? tenantNames[door.TenantID] : string.Empty;
                string siteName = siteNames != null && siteNames.ContainsKey(door.ControllerID) ? siteNames[door.ControllerID] : string.Empty;
                nameResolver[door.ID] = new Tuple<string, string>(tenantName, siteName);
            }
            return nameResolver;
        }
    }

    public partial class HistoricalLogRowNormalizer
    {
        #region IDisposable interface support
        /// <summary>
        /// Makes repeated Dispose calls do nothing after the first.
        /// </summary>
        bool _IsDisposed;

        /// <summary>
        /// The maps are cleared only on an explicit Dispose (disposing true); the method is virtual
        /// so a derived class can extend the cleanup.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_IsDisposed)
            {
                if (disposing)
                {
                    _CarholderIdToType?.Clear();
                    _CarholderIdToEmployeeId?.Clear();
                    _ObjectTypeToObjectToTenantId?.Clear();
                    _ObjectTypeToObjectToSiteId?.Clear();
                    _NameResolverObjectTypeToObjectIdToName?.Clear(); 
                }

                _IsDisposed = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
