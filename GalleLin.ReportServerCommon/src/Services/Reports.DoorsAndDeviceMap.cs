/*
 * Builds report data about doors, devices, access levels, tenants, cardholders, groups and input
 * configuration from a database named by the caller. Most methods pass a query lambda and the
 * database name to GetDbData. DeviceMap, DoorByTenants and GroupGet instead call ChangeDatabase on
 * the shared millenniumContext and then query it directly, so that call has to come before their
 * queries. Each public method logs its entry, and on an exception it logs the error and rethrows.
 * Where data-provider and web-service model types differ, the mapper converts the results.
 */
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;
using GalleLin.ReportCommon.Models;
using GalleLin.ReportServerCommon.Interfaces;
using DoorByTenant = GalleLin.DataProvider.Models.MillenniumNet.Reports.DoorByTenant;

namespace GalleLin.ReportServerCommon.Services;

public partial class Reports : IReports {
    /// <summary>
    /// A null hardwareTypeId is sent as HardwareType.None and a null globalHardwareType as
    /// GlobalHardwareType.MxAccessControl, while deviceId and IsActive are passed through
    /// unchanged, nulls included.
    /// </summary>
    public async Task<IList<UserByAccessPoint>> UserByAccessPoint(string DatabaseName, int OperatorID, HardwareType? hardwareTypeId, int? deviceId, bool? IsActive, GlobalHardwareType? globalHardwareType) {
        logger.LogInformation($"{Helpers.GetFullName(this, nameof(UserByAccessPoint))}()");
        try {
            return await GetDbData(DatabaseName, async (c) => await c.rpt_UserByAccessPointAsync(OperatorID, hardwareTypeId ?? HardwareType.None, deviceId, IsActive, globalHardwareType ?? GlobalHardwareType.MxAccessControl).ConfigureAwait(false)).ConfigureAwait(false);
        } catch (Exception ex) {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(UserByAccessPoint)));
            // A bare throw rethrows the same exception with its stack trace intact, so callers see
            // the real failure after it has been logged here.
            throw;
        }
    }
    public async Task<IList<DoorsWithOverlappedAccessLevels>> DoorsWithOverlappedAccessLevels(string DatabaseName, int OperatorID, int? TenantID = null, int? ControllerID = null, int? DoorID = null) {
        logger.LogInformation($"{Helpers.GetFullName(this, nameof(DoorsWithOverlappedAccessLevels))}()");
        try {
            return await GetDbData(DatabaseName, async (c) => await c.rpt_DoorsWithOverlappedAccessLevelsAsync(OperatorID, TenantID, ControllerID, DoorID).ConfigureAwait(false)).ConfigureAwait(false);
        } catch (Exception ex) {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(DoorsWithOverlappedAccessLevels)));
            throw;
        }
    }
    public async Task<IList<CardsWithOverlappedAccessLevel>> CardsWithOverlappedAccessLevels(string DatabaseName, int OperatorID, int? TenantID = null, int? ControllerID = null, int? DoorID = null, int? CardholderID = null) {
        logger.LogInformation($"{Helpers.GetFullName(this, nameof(CardsWithOverlappedAccessLevels))}()");
        try {
            return await GetDbData(DatabaseName, async (c) => {
                // Out-of-range filters become null before the query. TenantID only clears below 0,
                // so 0 stays a real filter, while the other IDs clear below 1. Example: TenantID 0
                // and ControllerID 0 are sent as 0 and null.
                if (TenantID is not null && TenantID < 0) TenantID = null;
                if (ControllerID is not null && ControllerID < 1) ControllerID = null;
                if (DoorID is not null && DoorID < 1) DoorID = null;
                if (CardholderID is not null && CardholderID < 1) CardholderID = null;
                return await c.rpt_CardsWithOverlappedAccessLevelsAsync(OperatorID, TenantID, ControllerID, DoorID, CardholderID).ConfigureAwait(false);
            }).ConfigureAwait(false);
        } catch (Exception ex) {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(CardsWithOverlappedAccessLevels)));
            throw;
        }
    }
    /// <summary>
    /// Returns an empty list, not null, when there is no device map or no status data.
    /// </summary>
    public async Task<IList<ReportDeviceMap>> DeviceMap(string DatabaseName, int CompanyID, int OperatorID) {
        logger.LogInformation($"{Helpers.GetFullName(this, nameof(DeviceMap))}()");
        try {
            List<ReportDeviceMap> result = new();
            IDeviceMapHelper deviceMapHelper = serviceProvider.GetService<IDeviceMapHelper>();
            millenniumContext.ChangeDatabase(DatabaseName);
            // Only the first MasterTandemConfig option row is used. A missing row or null value
            // yields false through the converter's fallback argument.
            DataProvider.Models.MillenniumNet.CustomerOption customerOption = (await millenniumContext.CustomerOptions_GetListAsync(Common.CustomerOption.MasterTandemConfig).ConfigureAwait(false)).FirstOrDefault();
            bool IsMasterTandemConfig = Converter.ToBoolean(customerOption?.Value, false);
            // The helper builds the whole device tree, shaped by the tandem flag read above.
            DeviceMapItem map = await deviceMapHelper.GetDeviceMap(DatabaseName, CompanyID, OperatorID, IsMasterTandemConfig);
            if (map == null) return result;

            var statuses = await deviceMapHelper.GetOnLineStatuses(DatabaseName);
            // With no statuses at all the report is empty, even if the map holds devices.
            if (statuses == null || statuses.Count == 0) return result;

            // The root node itself is not emitted; flattening starts with its children at depth 0.
            DeviceTreeToList(result, map.Child, statuses, 0);
            return result;
        } catch (Exception ex) {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(DeviceMap)));
            throw;
        }
    }
    /// <summary>
    /// Flattens the tree depth first, adding each node before its children and recording its depth
    /// as Offset. Example: children A (holding A1) and B give the rows A(0), A1(1), B(0).
    /// </summary>
    private void DeviceTreeToList(List<ReportDeviceMap> result, List<DeviceMapItem> children, IList<DeviceOnlineStatus> statuses, int offset) {
        if (children == null || children.Count == 0) return;
        foreach (DeviceMapItem item in children) {
            var d = new ReportDeviceMap {
                Name = item.Device.Name,
                DeviceType = item.DeviceType,
                Offset = offset,
            };
            // A status must match both ObjectID and ObjectType, and the first match wins. Status
            // becomes 1 when online, 2 when offline and 0 when IsOnline is null. When no status
            // matches, Status keeps the model's default.
            var s = statuses.FirstOrDefault(x => x.ObjectID == item.Device.ID && x.ObjectType == item.Device.ObjectType);
            if (s != null) {
                if (s.IsOnline.HasValue)
                    d.Status = s.IsOnline.Value ? (byte)1 : (byte)2;
                else
                    d.Status = 0;
            }
            result.Add(d);
            DeviceTreeToList(result, item.Child, statuses, offset + 1);
        }
    }
    public async Task<IList<DoorByTenant>> DoorByTenants(string DatabaseName, int OperatorID, int? TenantID, int? ControllerID) {
        logger.LogInformation($"{Helpers.GetFullName(this, nameof(DoorByTenants))}()");
        try {
            // The door list, events and alarms are all read from the same switched database, and
            // the events and alarms are loaded in full once rather than per door.
            millenniumContext.ChangeDatabase(DatabaseName);
            IList<DoorByTenant> items = await millenniumContext.rpt_DoorByTenantAsync(OperatorID, TenantID, ControllerID);
            List<Tuple<int, string>> events = (await millenniumContext.DCDDoorEvents_GetListAsync())
                .Select(e => new Tuple<int, string>(e.DoorID, e.Name)).ToList();
            var alarms = (await millenniumContext.DCDDoorAlarms_GetListAsync())
                .Select(e => new Tuple<int, DCDDoorAlarm>(e.DoorID, e)).ToList();
            foreach (var door in items) {
                // This Where is lazy, so it is re-evaluated against the list each time it is
                // enumerated.
                IEnumerable<Tuple<int, string>> e = events.Where(e => e.Item1 == door.ID);
                if (e.Any()) {
                    // The events are joined before RemoveAll runs. If the order were reversed, the
                    // deferred query would see no rows. Example: door 5 with events "Open" and
                    // "Held" gets those two names on separate lines.
                    door.Events = string.Join(Environment.NewLine, e.Select(a => a.Item2));
                    // Dropping a door's matched events shrinks the list scanned for later doors.
                    events.RemoveAll(e => e.Item1 == door.ID); // optimization of searching
                }
                IEnumerable<Tuple<int, DCDDoorAlarm> > a = alarms.Where(a => a.Item1 == door.ID);
                if (a.Any()) {
                    // ToList copies the matching alarms before they are removed below. Without it,
                    // the lazy selection would come back empty once it was read.
                    door.Alarms = a.Select(a => a.Item2).ToList();
                    alarms.RemoveAll(a => a.Item1 == door.ID); // optimization of searching
                }
            }
            return items;
        } catch (Exception ex) {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(DoorByTenants)));
            throw;
        }
    }
    public async Task<IList<ClientCommon.WebServiceModels.Tenant>> Tenants(string DatabaseName, int OperatorID) {
        logger.LogInformation($"{Helpers.GetFullName(this, nameof(Tenants))}()");
        try {
            // The tenant rows are filtered only by OperatorID, then mapped as a list to the
            // web-service Tenant type.
            return mapper.Map<IList<DataProvider.Models.MillenniumNet.Tenant>, IList<ClientCommon.WebServiceModels.Tenant>>((await GetDbData(DatabaseName, async (c) => await c.Tenants_GetListAsync(OperatorID: OperatorID).ConfigureAwait(false)).ConfigureAwait(false)));
        } catch (Exception ex) {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(Tenants)));
            throw;
        }
    }
    public async Task<IEnumerable<ClientCommon.WebServiceModels.Cardholders.CardholderDropDownEntity>> DropDownEntitiesGetList(string DatabaseName, Common.CardholderField FetchedFields) {
        logger.LogInformation($"{Helpers.GetFullName(this, nameof(DropDownEntitiesGetList))}()");
        try {
            // All drop-down entities are loaded, then filtered in memory to those whose FieldID
            // equals FetchedFields. The result is a list, returned as an enumerable.
            return mapper.Map<IList<DataProvider.Models.MillenniumNet.CardholderDropDownEntity>, IList<ClientCommon.WebServiceModels.Cardholders.CardholderDropDownEntity>>((await GetDbData<DataProvider.Models.MillenniumNet.CardholderDropDownEntity>(DatabaseName, async (c) => (await c.CardholderDropDownEntities_GetListAsync().ConfigureAwait(false)).Where(x => x.FieldID == FetchedFields).ToList()).ConfigureAwait(false)));
        } catch (Exception ex) {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(DropDownEntitiesGetList)));
            throw;
        }
    }
    public async Task<IList<ClientCommon.WebServiceModels.CardholderField>> GetCardholderFieldNames(string DatabaseName) {
        logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetCardholderFieldNames))}()");
        try {
            // The field names are loaded without a filter and mapped to the web-service
            // CardholderField model.
            return mapper.Map<IList<DataProvider.Models.MillenniumNet.CardholderFieldName>, IList<ClientCommon.WebServiceModels.CardholderField>>((await GetDbData(DatabaseName, async (c) => await c.CardholderFieldNames_GetListAsync().ConfigureAwait(false)).ConfigureAwait(false)));
        } catch (Exception ex) {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(GetCardholderFieldNames)));
            throw;
        }
    }
    public async Task<IEnumerable<ClientCommon.WebServiceModels.Cardholders.Cardholder>> CardholdersShortList(string DatabaseName, int OperatorID, int? id = null) {
        logger.LogInformation($"{Helpers.GetFullName(this, nameof(CardholdersShortList))}()");
        try {
            // RowsToRead is set to int.MaxValue so the row count cannot cut the list short. The id
            // value, null included, is passed straight to the query.
            return mapper.Map<IList<DataProvider.Models.MillenniumNet.Cardholder>, IList<ClientCommon.WebServiceModels.Cardholders.Cardholder>>((await GetDbData(DatabaseName, async (c) => await c.Cardholders_GetListAsync(ID: id, OperatorID: OperatorID,RowsToRead: int.MaxValue).ConfigureAwait(false)).ConfigureAwait(false)));
        } catch (Exception ex) {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(CardholdersShortList)));
            throw;
        }
    }
    /// <summary>
    /// Returns null when no group matches ID for this operator. Otherwise it returns the mapped
    /// group together with its member objects.
    /// </summary>
    public async Task<ClientCommon.WebServiceModels.SystemAdministration.Group> GroupGet(string DatabaseName, int OperatorID, int ID) {
        logger.LogInformation($"{Helpers.GetFullName(this, nameof(GroupGet))}()");
        try {
            millenniumContext.ChangeDatabase(DatabaseName);
            DataProvider.Models.MillenniumNet.Group result = (await millenniumContext.Groups_GetListAsync(ID: ID, OperatorID: OperatorID).ConfigureAwait(false)).FirstOrDefault();
            // Returning here skips the object lookup for a group the operator cannot see.
            if (result == null) return null;
            ClientCommon.WebServiceModels.SystemAdministration.Group itm = mapper.Map<DataProvider.Models.MillenniumNet.Group, ClientCommon.WebServiceModels.SystemAdministration.Group>(result);
            // Objects are fetched by the group ID alone; the operator check relies on the group
            // lookup above.
            IList<DataProvider.Models.MillenniumNet.GroupObject> objects = await millenniumContext.GroupObjects_GetListAsync(ID).ConfigureAwait(false);
            foreach (DataProvider.Models.MillenniumNet.GroupObject obj in objects) {
                // Each object inherits the TenantID of its group. The mapper has to leave
                // itm.Objects non-null for Add to work.
                itm.Objects.Add(new BaseHardwareClass {
                    ID = obj.ObjectID, HardwareType = obj.HardwareTypeID, ObjectType = obj.ObjectTypeID, TenantID = itm.TenantID
                });
            }
            return itm;
        } catch (Exception ex) {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(GroupGet)));
            throw;
        }
    }
    public async Task<IList<InputConfig>> DooInputConfiguration(string DatabaseName, int OperatorID, string textFrom, string textTo) {
        // Unlike the other methods, this one also logs its text range arguments.
        logger.LogInformation($"{Helpers.GetFullName(this, nameof(DooInputConfiguration))}({textFrom}, {textTo})");
        try {
            // The query takes textFrom and textTo before OperatorID, unlike the other report
            // calls, which take OperatorID first.
            return await GetDbData(DatabaseName, async (c) => await c.rpt_InputConfigAsync(textFrom, textTo, OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
        } catch (Exception ex) {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(DooInputConfiguration)));
            throw;
        }
    }
}
