/*
 * Builds a tree of DeviceMapItem nodes for the hardware an operator may see, and reads stored
 * device statuses, all from a database named on each call. GetDeviceMap reads the company licence,
 * optionally adds tenant nodes, then runs one fill method per licensed hardware family. Each fill
 * method loads that family's records for the operator, maps them to client models with AutoMapper,
 * and hangs them under tenants or the root, finding parents in a flat local list of nodes it has
 * already added. Afterwards, empty tenants may be removed and the first level under each tenant or
 * the root is sorted. The status methods turn stored status records into a nullable online flag
 * per device or into mapped status rows, each first calling ChangeDatabase on the shared context.
 */
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.ReportServerCommon.Interfaces;
using GalleLin.ServerCommon.Interfaces;
using DataProviderAssaAbloyController = GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyController;
using DataProviderAssaAbloyDoor = GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyDoor;
using DataProviderAssaAbloyReader = GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyReader;
using DataProviderDCDDoor = GalleLin.DataProvider.Models.MillenniumNet.DCDDoor;
using DataProviderDCDDoorAlarm = GalleLin.DataProvider.Models.MillenniumNet.DCDDoorAlarm;
using DataProviderDCDElevator = GalleLin.DataProvider.Models.MillenniumNet.DCDElevator;
using DataProviderDCDElevatorAlarm = GalleLin.DataProvider.Models.MillenniumNet.DCDElevatorAlarm;
using DataProviderDCDElevatorCar = GalleLin.DataProvider.Models.MillenniumNet.DCDElevatorCar;
using DataProviderDCDFloor = GalleLin.DataProvider.Models.MillenniumNet.DCDFloor;
using DataProviderDCDRcd = GalleLin.DataProvider.Models.MillenniumNet.DCDRcd;
using DataProviderDCDRcdRelay = GalleLin.DataProvider.Models.MillenniumNet.DCDRcdRelay;
using DataProviderDCDSite = GalleLin.DataProvider.Models.MillenniumNet.DCDSite;
using DataProviderMercuryController = GalleLin.DataProvider.Models.MillenniumNet.MercuryController;
using DataProviderMercuryDoor = GalleLin.DataProvider.Models.MillenniumNet.MercuryDoor;
using DataProviderMercuryElevator = GalleLin.DataProvider.Models.MillenniumNet.MercuryElevator;
using DataProviderMercuryElevatorFloor = GalleLin.DataProvider.Models.MillenniumNet.MercuryElevatorFloor;
using DataProviderMercuryInput = GalleLin.DataProvider.Models.MillenniumNet.MercuryInput;
using DataProviderMercuryOutput = GalleLin.DataProvider.Models.MillenniumNet.MercuryOutput;
using DataProviderTenant = GalleLin.DataProvider.Models.MillenniumNet.Tenant;

namespace GalleLin.ReportServerCommon.Services
{
    /// <summary>
    /// Builds the device tree for reports and reads online and stored statuses. Each public method
    /// first switches the shared data context to the named database, so every query after that runs
    /// against that database.
    /// </summary>
    public class DeviceMapHelper : IDeviceMapHelper
    {
        /// <summary>
        /// Shared data context. It queries whichever database ChangeDatabase selected last, so each
        /// public method selects its database before reading anything through it.
        /// </summary>
        private readonly IMillenniumNet _MillenniumContext;
        /// <summary>
        /// Writes an information line on entry to each public method and an error line, with the
        /// exception, when a fill method fails.
        /// </summary>
        private readonly ILoggerAdapter<DeviceMapHelper> logger;
        /// <summary>
        /// Source of the per-company licence that GetDeviceMap wraps in LicenseInfo to decide which
        /// hardware families and whether tenants appear.
        /// </summary>
        private readonly ILicense _License;
        /// <summary>
        /// Converts each data-provider record list into the matching client-side model list before
        /// the records become node devices.
        /// </summary>
        private readonly IMapper _Mapper;

        /// <summary>
        /// Only stores the four dependencies; no argument is checked and no query runs until a
        /// public method is called.
        /// </summary>
        public DeviceMapHelper(IMillenniumNet millenniumContext, ILoggerAdapter<DeviceMapHelper> logger,
            ILicense license, IMapper mapper)
        {
            _MillenniumContext = millenniumContext;
            this.logger = logger;
            _License = license;
            _Mapper = mapper;
        }

        /// <summary>
        /// Returns the root node of the device map for one company and operator. The licence is
        /// read by CompanyID, while every list query is filtered by OperatorID.
        /// DeviceMapHideEmptyTenant matters only when the tenant feature is licensed.
        /// </summary>
        public async Task<DeviceMapItem> GetDeviceMap(string DatabaseName, int CompanyID, int OperatorID,
            bool DeviceMapHideEmptyTenant)
        {
            // The message passes the text from GetMethodFullName, then appends "); called".
            logger.LogInformation(Helpers.GetMethodFullName(this, nameof(GetDeviceMap)) + "); called");
            // This must run before any query below, because the context keeps whichever database
            // was selected last.
            _MillenniumContext.ChangeDatabase(DatabaseName);
            // The company licence is looked up once. Its hardware flags, demo flag and
            // optional-feature list then decide the whole shape of the tree.
            var lics = new LicenseInfo(_License.GetLicense(CompanyID));
            // A new root is made for each call, so trees from earlier calls are not shared with
            // this one.
            var result = DeviceMapItem.GetRootElement();
            // lst is the root's own child list, not a copy. Whatever the fill methods add to lst
            // shows up directly under the root, and in tenant mode the fill methods search it for
            // tenant nodes.
            var lst = result.Child;
            // With the tenant feature on, tenants become the top level and hardware hangs under
            // them. With it off, hardware sits directly under the root.
            var isTenantEnabled = lics.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.Tenant);
            // In tenant mode lst holds only tenant nodes when the fill methods start, and the fill
            // methods put hardware into tenant children, not into lst. Tenant lookups by Device.ID
            // therefore see only tenants.
            if (isTenantEnabled)
            {
                // Tenants with ID below 1 come first, then the rest by name. For example, IDs 0
                // "Zeta", 4 "Alpha" and 2 "Beta" are listed as Zeta, Alpha, Beta.
                foreach (var item in (await _MillenniumContext
                                         .Tenants_GetListAsync(OperatorID: OperatorID).ConfigureAwait(false))
                         .OrderBy(x => x.ID < 1 ? 1 : 2).ThenBy(x => x.Name))
                    lst.Add(new DeviceMapItem(item.ID, ObjectType.Tenant)
                    {
                        Device = new BaseHardwareClass
                        {
                            ID = item.ID,
                            Name = item.Name,
                            ObjectType = ObjectType.Tenant,
                            TenantID = item.ID,
                            HardwareType = HardwareType.None
                        },
                        IconVisible = true,
                        DeviceType = AttributeHelper.GetDescriptionAttribute(ObjectType.Tenant),
                        StatusAvailable = false
                    });
            }

            // A demo licence turns on every hardware family regardless of the per-family flags.
            if (lics.IsHardwareEnabled(LicenseFeature.Hardware_DataClueDigital) || lics.IsDemoVersion)
            {
                // DCD runs first, then Mercury, then Assa Abloy. Each family appends its nodes
                // after any nodes added by the families before it, and the final sort reorders the
                // first level anyway.
                await FillDCDHardware(OperatorID, lst, isTenantEnabled).ConfigureAwait(false);
            }

            if (lics.IsHardwareEnabled(LicenseFeature.Hardware_Mercury) || lics.IsDemoVersion)
            {
                // Mercury nodes are placed by the same tenant rule as DCD. The list of parent
                // nodes is local to the fill method, so a Mercury door can never attach to a DCD
                // node.
                await FillMercuryHardware(OperatorID, lst, isTenantEnabled).ConfigureAwait(false);
            }

            if (lics.IsHardwareEnabled(LicenseFeature.Hardware_AssaAbloy) || lics.IsDemoVersion)
            {
                // If any fill method throws, GetDeviceMap does not reach its return and the
                // exception goes to the caller.
                await FillAssaAbloyHardware(OperatorID, lst, isTenantEnabled).ConfigureAwait(false);
            }

            // This runs only after all families are filled, so a tenant counts as empty only if no
            // family added anything to it. ToArray takes a snapshot first, because removing from
            // the list while enumerating it would throw.
            if (isTenantEnabled && DeviceMapHideEmptyTenant)
            {
                // Only tenant nodes with no children are taken. A tenant that holds only a
                // controller with no doors is kept, because that controller is still its child.
                var tenants = result.Child.Where(x => x.Child.Count == 0 && x.Device.ObjectType == ObjectType.Tenant)
                    .ToArray();
                foreach (var item in tenants)
                {
                    // Items are removed from the live child list by reference, one by one, using
                    // the snapshot taken above.
                    result.Child.Remove(item);
                }
            }

            // Only the top level under each tenant, or under the root, is re-sorted here. Deeper
            // levels keep the order in which the fill methods added them.
            if (isTenantEnabled)
            {
                // The tenants themselves stay in the ID-then-name order set when they were added.
                // Only each tenant's direct children are reordered.
                foreach (var dto in result.Child)
                {
                    // The sort uses the description text of the type, not the enum value, so
                    // devices are grouped alphabetically by type label and then by name.
                    var child = dto.Child.OrderBy(x => x.DeviceType).ThenBy(x => x.Device.Name).ToList();
                    // The sorted copy is taken before Clear empties the list. Clearing first would
                    // leave nothing to sort.
                    dto.Child.Clear();
                    // The same list object is refilled, so anything that holds a reference to
                    // dto.Child sees the new order.
                    dto.Child.AddRange(child);
                }
            }
            else
            {
                // Without tenants, the hardware under the root is sorted by type label and then by
                // name. For example, all controllers of one type label form one run, ordered by
                // device name.
                var child = result.Child.OrderBy(x => x.DeviceType).ThenBy(x => x.Device.Name).ToList();
                result.Child.Clear();
                // Refilling in place keeps result.Child as the same list that lst referred to
                // during the fill.
                result.Child.AddRange(child);
            }

            // Each node in the returned tree carries its device model, icon flag, hardware
            // category and type label. The tenant nodes carry no hardware category.
            return result;
        }

        /// <summary>
        /// Controllers are added first and doors second, because doors find their parent in the
        /// hardwares list. Readers come from a single query done up front and are matched in
        /// memory.
        /// </summary>
        private async Task FillAssaAbloyHardware(int OperatorID, List<DeviceMapItem> lst, bool isTennatEnabled)
        {
            // Any exception from the queries, the mapping or the tree building is caught once, for
            // the whole family.
            try
            {
                //Получение данных из базы
                var hardwares = new List<DeviceMapItem>();
                // ControllerID is passed as null, so this single query returns the operator's
                // readers for all controllers. They are then matched to controllers in memory.
                var assaAbloyReaders = _Mapper.Map<IList<DataProviderAssaAbloyReader>, IList<AssaAbloyReader>>(
                    await _MillenniumContext.AssaAbloyReaders_GetListAsync(
                        ControllerID: null,
                        OperatorID: OperatorID
                    ).ConfigureAwait(false));
                // Controllers are added in the order the mapper returns them, not sorted by name.
                // Only the final sort orders them when they sit directly under a tenant or the
                // root.
                foreach (var item in _Mapper.Map<IList<DataProviderAssaAbloyController>, IList<AssaAbloyController>>(
                             await _MillenniumContext.AssaAbloyControllers_GetListAsync(OperatorID: OperatorID)
                                 .ConfigureAwait(false)))
                {
                    // Controllers get a visible icon and the Controllers category. Their type
                    // label comes from the description attribute of their ObjectType.
                    var hw = new DeviceMapItem(item.ID, item.ObjectType)
                    {
                        Device = item,
                        IconVisible = true,
                        HardwareType = GlobalHardwareType.Controllers,
                        DeviceType = AttributeHelper.GetDescriptionAttribute(item.ObjectType)
                    };
                    // A controller is added to hardwares only when it is placed in the tree, so a
                    // controller that was dropped can never become a door's parent.
                    if (isTennatEnabled)
                    {
                        // The tenant is looked up by Device.ID among the top-level items. A
                        // controller whose tenant is not in the list, for example one filtered out
                        // for this operator, is left out. Its doors then find no parent and are
                        // left out as well.
                        var tenant = lst.FirstOrDefault(x => x.Device.ID == item.TenantID);
                        if (tenant != null)
                        {
                            tenant.Child.Add(hw);
                            hardwares.Add(hw);
                        }
                    }
                    else
                    {
                        // Without tenants, each controller is added directly under the root.
                        lst.Add(hw);
                        hardwares.Add(hw);
                    }
                }

                // Doors are sorted with ByNameSorterGeneric before the loop, so the doors under
                // each controller keep that order because they are appended in sequence.
                foreach (var item in _Mapper.Map<IList<DataProviderAssaAbloyDoor>, IList<AssaAbloyDoor>>(
                             await _MillenniumContext.AssaAbloyDoors_GetListAsync(
                                 OperatorID: OperatorID
                             ).ConfigureAwait(false)).OrderBy(x => x, new ByNameSorterGeneric()))
                {
                    // The type check is needed because IDs from different tables can be equal. A
                    // door with an unknown ControllerID is skipped rather than attached elsewhere.
                    var parent = hardwares.FirstOrDefault(x =>
                        x.Device is AssaAbloyController && x.Device.ID == item.ControllerID);
                    // A door is added only when its controller is already a node, so how many
                    // doors appear depends on how many controllers were placed.
                    if (parent != null)
                    {
                        // Doors are shown with an icon and tagged with the Door category.
                        var dar = new DeviceMapItem(item.ID, item.ObjectType)
                        {
                            Device = item,
                            IconVisible = true,
                            HardwareType = GlobalHardwareType.Door,
                            DeviceType = AttributeHelper.GetDescriptionAttribute(item.ObjectType)
                        };
                        parent.Child.Add(dar);
                        // Doors are added to hardwares, but only controller nodes are ever
                        // searched for as parents, because of the type check above.
                        hardwares.Add(dar);
                        // Readers are matched by controller, not by door, so every door on a
                        // controller gets its own node for each of that controller's readers. Two
                        // doors and three readers give six reader nodes.
                        foreach (var reader in assaAbloyReaders.Where(x => x.ControllerID == item.ControllerID)
                                     .OrderBy(x => x.Name))
                        {
                            // Reader nodes carry no icon. Each time this loop runs it makes a new
                            // node, even for a reader that already appears under another door.
                            var rdv = new DeviceMapItem(reader.ID, reader.ObjectType)
                            {
                                Device = reader,
                                IconVisible = false,
                                HardwareType = GlobalHardwareType.Reader,
                                DeviceType = AttributeHelper.GetDescriptionAttribute(reader.ObjectType)
                            };
                            dar.Child.Add(rdv);
                            // Reader nodes go into hardwares as well, although no later lookup in
                            // this method asks for a reader.
                            hardwares.Add(rdv);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with the method name and then rethrown, so a failure in
                // any family fails the whole map instead of returning a partial tree.
                logger.LogError(ex, Helpers.GetFullName(this, nameof(FillAssaAbloyHardware)));
                // throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Inputs, outputs and floors are loaded once and matched in memory. The order is
        /// controllers, then doors, then elevators, because both doors and elevators look up their
        /// parent controller in the hardwares list.
        /// </summary>
        private async Task FillMercuryHardware(int OperatorID, List<DeviceMapItem> lst, bool isTennatEnabled)
        {
            // The same try block covers all the Mercury queries below.
            try
            {
                //Получение данных из базы
                var hardwares = new List<DeviceMapItem>();
                //inputs
                var Inputs = _Mapper.Map<IList<DataProviderMercuryInput>, IList<MercuryInput>>(await _MillenniumContext
                    .MercuryInputs_GetListAsync(OperatorID: OperatorID).ConfigureAwait(false));
                //outputs
                var Outputs = _Mapper.Map<IList<DataProviderMercuryOutput>, IList<MercuryOutput>>(await _MillenniumContext
                    .MercuryOutputs_GetListAsync(OperatorID: OperatorID).ConfigureAwait(false));
                //Floors
                var Floors = _Mapper.Map<IList<DataProviderMercuryElevatorFloor>, IList<MercuryElevatorFloor>>(
                    await _MillenniumContext.MercuryElevatorFloors_GetListAsync(OperatorID: OperatorID)
                        .ConfigureAwait(false));
                // Controllers are placed first and are not sorted here. Doors and elevators below
                // look up their parent controller among them.
                foreach (var item in _Mapper.Map<IList<DataProviderMercuryController>, IList<MercuryController>>(
                             await _MillenniumContext.MercuryControllers_GetListAsync(
                                 OperatorID: OperatorID
                             ).ConfigureAwait(false)))
                {
                    // Mercury controllers become nodes with a visible icon and the Controllers
                    // category.
                    var con = new DeviceMapItem(item.ID, item.ObjectType)
                    {
                        Device = item,
                        IconVisible = true,
                        HardwareType = GlobalHardwareType.Controllers,
                        DeviceType = AttributeHelper.GetDescriptionAttribute(item.ObjectType)
                    };
                    // Tenant rule: a controller whose TenantID matches no tenant node is skipped,
                    // and so is every door and elevator under it.
                    if (isTennatEnabled)
                    {
                        var tenant = lst.FirstOrDefault(x => x.Device.ID == item.TenantID);
                        if (tenant != null)
                        {
                            tenant.Child.Add(con);
                            hardwares.Add(con);
                        }
                    }
                    else
                    {
                        // Without tenants, the controller goes directly under the root and is also
                        // recorded as a possible parent.
                        lst.Add(con);
                        hardwares.Add(con);
                    }
                }

                // Doors are sorted by ByNameSorterGeneric before they are attached, so each
                // controller lists its doors in that order.
                foreach (var item in _Mapper.Map<IList<DataProviderMercuryDoor>, IList<MercuryDoor>>(await _MillenniumContext
                             .MercuryDoors_GetListAsync(OperatorID: OperatorID).ConfigureAwait(false)).OrderBy(x => x,
                             new ByNameSorterGeneric()))
                {
                    // Only MercuryController nodes can be a door's parent. This stops a match on
                    // an equal ID from another device type.
                    var parent = hardwares.FirstOrDefault(x =>
                        x.Device is MercuryController && x.Device.ID == item.ControllerID);
                    if (parent != null)
                    {
                        // Door nodes have a visible icon. Their inputs and outputs are added
                        // directly below them.
                        var dar = new DeviceMapItem(item.ID, item.ObjectType)
                        {
                            Device = item,
                            IconVisible = true,
                            HardwareType = GlobalHardwareType.Door,
                            DeviceType = AttributeHelper.GetDescriptionAttribute(item.ObjectType)
                        };
                        parent.Child.Add(dar);
                        // The door is recorded in hardwares, but no later lookup in this method
                        // searches for doors.
                        hardwares.Add(dar);

                        //inputs
                        foreach (var inDoor in Inputs.Where(x =>
                                     x.ID == item.RexID || x.ID == item.EgressID || x.ID == item.ContactMonitorID))
                        {
                            // Each input is tested once against the door's three input IDs. An
                            // input that matches two of them still gives only one node, but an
                            // input that two doors share appears under both doors.
                            var inDoorDMI = new DeviceMapItem(inDoor.ID, inDoor.ObjectType)
                            {
                                Device = inDoor,
                                IconVisible = false,
                                HardwareType = GlobalHardwareType.Input,
                                DeviceType = AttributeHelper.GetDescriptionAttribute(inDoor.ObjectType)
                            };
                            dar.Child.Add(inDoorDMI);
                            hardwares.Add(inDoorDMI);
                        }

                        //outputs
                        foreach (var opDoor in Outputs.Where(x =>
                                     x.ID == item.LockRelayID || x.ID == item.SecondaryShuntRelayID))
                        {
                            // Only the lock relay and the secondary shunt relay outputs are
                            // attached. Any other output is shown only if a floor refers to it.
                            var opDoorDMI = new DeviceMapItem(opDoor.ID, opDoor.ObjectType)
                            {
                                Device = opDoor,
                                IconVisible = false,
                                HardwareType = GlobalHardwareType.Output,
                                DeviceType = AttributeHelper.GetDescriptionAttribute(opDoor.ObjectType)
                            };
                            dar.Child.Add(opDoorDMI);
                            hardwares.Add(opDoorDMI);
                        }
                    }
                }

                // Elevators are sorted by name and then attached to their controllers after all
                // doors. This places them after the doors in each controller's child list.
                foreach (var elevator in _Mapper.Map<IList<DataProviderMercuryElevator>, IList<MercuryElevator>>(
                             await _MillenniumContext.MercuryElevators_GetListAsync(
                                 OperatorID: OperatorID
                             ).ConfigureAwait(false)).OrderBy(x => x, new ByNameSorterGeneric()))
                {
                    // Elevators, like doors, must find a MercuryController node with the same ID.
                    // If none is found, the elevator and its floors are skipped.
                    var parent = hardwares.FirstOrDefault(x =>
                        x.Device is MercuryController && x.Device.ID == elevator.ControllerID);
                    if (parent != null)
                    {
                        //Elevator
                        var el = new DeviceMapItem(elevator.ID, elevator.ObjectType)
                        {
                            Device = elevator,
                            IconVisible = true,
                            HardwareType = GlobalHardwareType.Elevators,
                            DeviceType = AttributeHelper.GetDescriptionAttribute(elevator.ObjectType)
                        };
                        // The elevator is added under the controller. Its floor nodes are added
                        // below it.
                        parent.Child.Add(el);
                        hardwares.Add(el);
                        // Floors are matched to the elevator by ElevatorID. A floor with no
                        // matching elevator never appears.
                        foreach (var floor in Floors.Where(x => x.ElevatorID == elevator.ID))
                        {
                            // This overwrites the mapped floor's own name, so the node shows, for
                            // example, "Lift A Floor: 3".
                            floor.Name = $"{elevator.Name} Floor: {floor.Floor}";
                            // Floor nodes are tagged RelayOutput and shown without an icon. The
                            // name they display is the one just built above.
                            var fl = new DeviceMapItem(floor.ID, floor.ObjectType)
                            {
                                Device = floor,
                                IconVisible = false,
                                HardwareType = GlobalHardwareType.RelayOutput,
                                DeviceType = AttributeHelper.GetDescriptionAttribute(floor.ObjectType)
                            };
                            el.Child.Add(fl);
                            hardwares.Add(fl);
                            //outputs
                            foreach (var opDoor in Outputs.Where(x => x.ID == floor.OutputID))
                            {
                                // Any output whose ID equals the floor's OutputID is attached
                                // under the floor. The same output may also appear under a door
                                // that uses it.
                                var opDoorDMI = new DeviceMapItem(opDoor.ID, opDoor.ObjectType)
                                {
                                    Device = opDoor,
                                    IconVisible = false,
                                    HardwareType = GlobalHardwareType.Output,
                                    DeviceType = AttributeHelper.GetDescriptionAttribute(opDoor.ObjectType)
                                };
                                fl.Child.Add(opDoorDMI);
                                hardwares.Add(opDoorDMI);
                            }

                            //input
                            foreach (var opDoor in Inputs.Where(x => x.ID == floor.InputID))
                            {
                                // Any input whose ID equals the floor's InputID is attached under
                                // the floor, after the floor's output.
                                var opDoorDMI = new DeviceMapItem(opDoor.ID, opDoor.ObjectType)
                                {
                                    Device = opDoor,
                                    IconVisible = false,
                                    HardwareType = GlobalHardwareType.Input,
                                    DeviceType = AttributeHelper.GetDescriptionAttribute(opDoor.ObjectType)
                                };
                                fl.Child.Add(opDoorDMI);
                                hardwares.Add(opDoorDMI);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The log entry names FillMercuryHardware. The rethrow below then ends
                // GetDeviceMap.
                logger.LogError(ex, Helpers.GetFullName(this, nameof(FillMercuryHardware)));
                throw;
            }
        }

        /// <summary>
        /// Sites are added first, then doors, elevators, floors, RCDs, relays and cars. Floors need
        /// their elevators, and relays need their RCDs, to be in hardwires already, so this order
        /// must be kept.
        /// </summary>
        private async Task FillDCDHardware(int OperatorID, List<DeviceMapItem> lst, bool isTenantEnabled)
        {
            // One try block surrounds every DCD query and the building of the whole DCD subtree.
            try
            {
                // hardwires is the flat list of parents for this family. It holds sites, doors,
                // elevators, floors, RCDs, relays and cars, but no alarm inputs.
                var hardwires = new List<DeviceMapItem>();

                // Door alarms and elevator alarms are combined into one sequence. Later they are
                // separated again by ObjectType and ParentID. The sequence is lazy, so the Union
                // is re-evaluated over the already loaded lists for each door and each elevator.
                var DCDInputs =
                    _Mapper.Map<IList<DataProviderDCDDoorAlarm>, IList<DCDInput>>(
                            await _MillenniumContext.DCDDoorAlarms_GetListAsync(
                                OperatorID: OperatorID
                            ).ConfigureAwait(false))
                        .Union(_Mapper.Map<IList<DataProviderDCDElevatorAlarm>, IList<DCDInput>>(
                            await _MillenniumContext.DCDElevatorAlarms_GetListAsync(
                                OperatorID: OperatorID
                            ).ConfigureAwait(false)));

                // Each DCD site becomes a node at the controller level. Every other DCD device
                // type attaches to a site, to an elevator or to an RCD.
                foreach (var site in _Mapper.Map<IList<DataProviderDCDSite>, IList<DCDSite>>(
                             await _MillenniumContext.DCDSites_GetListAsync(
                                 OperatorID: OperatorID
                             ).ConfigureAwait(false)))
                {
                    // Sites are tagged Controllers and shown with an icon. Their type label comes
                    // from the site's ObjectType.
                    using var cDCDSite = new DeviceMapItem(site.ID, site.ObjectType)
                    {
                        Device = site,
                        IconVisible = true,
                        HardwareType = GlobalHardwareType.Controllers,
                        DeviceType = AttributeHelper.GetDescriptionAttribute(site.ObjectType)
                    };
                    // In tenant mode, only sites whose tenant exists get into hardwires. Sites
                    // left out cannot act as parents below.
                    if (isTenantEnabled)
                    {
                        // The same tenant rule as the other families applies: a site without a
                        // listed tenant is dropped along with everything beneath it.
                        var tenant = lst.FirstOrDefault(x => x.Device.ID == site.TenantID);
                        if (tenant != null)
                        {
                            tenant.Child.Add(cDCDSite);
                            hardwires.Add(cDCDSite);
                        }
                    }
                    else
                    {
                        // Without tenants, each site is added directly under the root.
                        lst.Add(cDCDSite);
                        hardwires.Add(cDCDSite);
                    }
                }

                // Doors are attached to the site whose ID equals the door's ControllerID, in the
                // name order given by ByNameSorterGeneric.
                foreach (var item in _Mapper.Map<IList<DataProviderDCDDoor>, IList<DCDDoor>>(
                             await _MillenniumContext.DCDDoors_GetListAsync(
                                 OperatorID: OperatorID
                             ).ConfigureAwait(false)).OrderBy(x => x, new ByNameSorterGeneric()))
                {
                    // The DCDSite type check keeps a door from matching a node of another type
                    // that has the same ID.
                    var parent = hardwires.FirstOrDefault(x =>
                        x.Device is DCDSite && x.Device.ID == item.ControllerID);
                    if (parent != null)
                    {
                        // DCD door nodes have a visible icon and the Door category. Their alarm
                        // inputs are added straight under them.
                        var dar = new DeviceMapItem(item.ID, item.ObjectType)
                        {
                            Device = item,
                            IconVisible = true,
                            HardwareType = GlobalHardwareType.Door,
                            DeviceType = AttributeHelper.GetDescriptionAttribute(item.ObjectType)
                        };
                        // Adding the door to hardwires happens before its alarms are attached. The
                        // alarms themselves are not added to hardwires.
                        parent.Child.Add(dar);
                        hardwires.Add(dar);
                        // Only door-alarm inputs whose ParentID is this door are attached here.
                        // Elevator alarms are attached under elevators below.
                        foreach (var inDoor in DCDInputs
                                     .Where(x => x.ObjectType == ObjectType.DCDDoorAlarm && x.ParentID == item.ID)
                                     .OrderBy(x => x, new ByNameSorterGeneric()))
                        {
                            //Input
                            dar.Child.Add(new DeviceMapItem(inDoor.ID, inDoor.ObjectType)
                            {
                                Device = inDoor,
                                IconVisible = false,
                                HardwareType = GlobalHardwareType.Input,
                                DeviceType = AttributeHelper.GetDescriptionAttribute(inDoor.ObjectType)
                            });
                        }
                    }
                }

                // Elevators attach to sites by ControllerID, just as doors do. They must come
                // before the floor loop, which looks them up.
                foreach (var item in _Mapper.Map<IList<DataProviderDCDElevator>, IList<DCDElevator>>(
                             await _MillenniumContext.DCDElevators_GetListAsync(
                                 OperatorID: OperatorID
                             ).ConfigureAwait(false)).OrderBy(x => x, new ByNameSorterGeneric()))
                {
                    // An elevator whose site was not placed is skipped, along with the floors and
                    // alarms that would hang under it.
                    var parent = hardwires.FirstOrDefault(x =>
                        x.Device is DCDSite && x.Device.ID == item.ControllerID);
                    if (parent != null)
                    {
                        // Elevator nodes have a visible icon and the Elevators category.
                        var dar = new DeviceMapItem(item.ID, item.ObjectType)
                        {
                            Device = item,
                            IconVisible = true,
                            HardwareType = GlobalHardwareType.Elevators,
                            DeviceType = AttributeHelper.GetDescriptionAttribute(item.ObjectType)
                        };
                        parent.Child.Add(dar);
                        hardwires.Add(dar);
                        // Only inputs that are elevator alarms and whose ParentID is this elevator
                        // are taken. Each is added as an Input node with no icon.
                        foreach (var inDoor in DCDInputs
                                     .Where(x => x.ObjectType == ObjectType.DCDElevatorAlarm && x.ParentID == item.ID)
                                     .OrderBy(x => x, new ByNameSorterGeneric()))
                        {
                            //Input
                            dar.Child.Add(new DeviceMapItem(inDoor.ID, inDoor.ObjectType)
                            {
                                Device = inDoor,
                                IconVisible = false,
                                HardwareType = GlobalHardwareType.Input,
                                DeviceType = AttributeHelper.GetDescriptionAttribute(inDoor.ObjectType)
                            });
                        }
                    }
                }

                // Floors are sorted by name and then attached under their elevator, as RelayOutput
                // nodes without an icon.
                foreach (var item in _Mapper.Map<IList<DataProviderDCDFloor>, IList<DCDFloor>>(
                             await _MillenniumContext.DCDFloors_GetListAsync(
                                 OperatorID: OperatorID
                             ).ConfigureAwait(false)).OrderBy(x => x, new ByNameSorterGeneric()))
                {
                    // A floor's parent is its DCD elevator, not the site, so elevators must
                    // already be in hardwires at this point.
                    var parent = hardwires.FirstOrDefault(x =>
                        x.Device is DCDElevator && x.Device.ID == item.ElevatorID);
                    if (parent != null)
                    {
                        // DCD floor nodes keep the name they were mapped with. Unlike Mercury
                        // floors, they get no children here.
                        var dar = new DeviceMapItem(item.ID, item.ObjectType)
                        {
                            Device = item,
                            IconVisible = false,
                            HardwareType = GlobalHardwareType.RelayOutput,
                            DeviceType = AttributeHelper.GetDescriptionAttribute(item.ObjectType)
                        };
                        parent.Child.Add(dar);
                        hardwires.Add(dar);
                    }
                }

                // RCDs attach to sites by ControllerID. They are placed before the relay loop
                // because relays look them up.
                foreach (var item in _Mapper.Map<IList<DataProviderDCDRcd>, IList<DCDRcd>>(
                             await _MillenniumContext.DCDRcds_GetListAsync(
                                 OperatorID: OperatorID
                             ).ConfigureAwait(false)).OrderBy(x => x, new ByNameSorterGeneric()))
                {
                    // An RCD whose site is missing is skipped, and so are all of its relays.
                    var parent = hardwires.FirstOrDefault(x =>
                        x.Device is DCDSite && x.Device.ID == item.ControllerID);
                    if (parent != null)
                    {
                        // RCD nodes have a visible icon and the RCD category.
                        var dar = new DeviceMapItem(item.ID, item.ObjectType)
                        {
                            Device = item,
                            IconVisible = true,
                            HardwareType = GlobalHardwareType.RCD,
                            DeviceType = AttributeHelper.GetDescriptionAttribute(item.ObjectType)
                        };
                        dar.ID = item.ID;
                        parent.Child.Add(dar);
                        hardwires.Add(dar);
                    }
                }

                // Relays are added after all RCDs, sorted by name, each under the RCD whose ID
                // equals its RCDID.
                foreach (var item in _Mapper.Map<IList<DataProviderDCDRcdRelay>, IList<DCDRcdRelay>>(
                             await _MillenniumContext.DCDRcdRelays_GetListAsync(
                                 OperatorID: OperatorID
                             ).ConfigureAwait(false)).OrderBy(x => x, new ByNameSorterGeneric()))
                {
                    // A relay's parent is found by RCDID among the RCD nodes added in the previous
                    // loop.
                    var parent = hardwires.FirstOrDefault(x =>
                        x.Device is DCDRcd && x.Device.ID == item.RCDID);
                    if (parent != null)
                    {
                        // Relay nodes are tagged Output and shown without an icon.
                        var dar = new DeviceMapItem(item.ID, item.ObjectType)
                        {
                            Device = item,
                            IconVisible = false,
                            HardwareType = GlobalHardwareType.Output,
                            DeviceType = AttributeHelper.GetDescriptionAttribute(item.ObjectType)
                        };
                        parent.Child.Add(dar);
                        hardwires.Add(dar);
                    }
                }

                // Elevator cars attach directly to sites by ControllerID, not to elevators. They
                // come last, so they follow the other children of each site.
                foreach (var item in _Mapper.Map<IList<DataProviderDCDElevatorCar>, IList<DCDElevatorCar>>(
                             await _MillenniumContext.DCDElevatorCars_GetListAsync(
                                 OperatorID: OperatorID
                             ).ConfigureAwait(false)).OrderBy(x => x, new ByNameSorterGeneric()))
                {
                    var parent = hardwires.FirstOrDefault(x =>
                        x.Device is DCDSite && x.Device.ID == item.ControllerID);
                    if (parent != null)
                    {
                        // Car nodes are tagged ElevatorCars and shown without an icon.
                        var dar = new DeviceMapItem(item.ID, item.ObjectType)
                        {
                            Device = item,
                            IconVisible = false,
                            HardwareType = GlobalHardwareType.ElevatorCars,
                            DeviceType = AttributeHelper.GetDescriptionAttribute(item.ObjectType)
                        };
                        parent.Child.Add(dar);
                        hardwires.Add(dar);
                    }
                }
            }
            catch (Exception ex)
            {
                // The log entry names FillDCDHardware. The rethrow below then ends GetDeviceMap.
                logger.LogError(ex, Helpers.GetFullName(this, nameof(FillDCDHardware)));
                throw;
            }
        }

        /// <summary>
        /// Returns one entry for each stored online-status record. IsOnline stays null for
        /// categories or values that have no online/offline meaning.
        /// </summary>
        public async Task<List<DeviceOnlineStatus>> GetOnLineStatuses(string DatabaseName)
        {
            logger.LogInformation(Helpers.GetMethodFullName(this, nameof(GetOnLineStatuses)) + "); called");
            // The database is selected here too, because this method is also reached through
            // GetOnLineStatusSelectedDevices.
            _MillenniumContext.ChangeDatabase(DatabaseName);
            var result = new List<DeviceOnlineStatus>();
            // The context's online-status query is called with no arguments. Each record it
            // returns becomes one entry below.
            var objectStatuses = await _MillenniumContext.ObjectStatuses_Online_GetListAsync().ConfigureAwait(false);
            foreach (var objStat in objectStatuses)
            {
                // The record's ObjectTypeID fills ObjectType. That is the field
                // GetOnLineStatusSelectedDevices matches on, together with ObjectID.
                var os = new DeviceOnlineStatus { ObjectID = objStat.ObjectID, ObjectType = objStat.ObjectTypeID };
                // IsOnline is filled from the event category and the event type of the record.
                ParceOnlineStatus(objStat.EventCategoryID, objStat.EventTypeID, os);
                result.Add(os);
            }

            return result;
        }

        /// <summary>
        /// Loads every online status and then keeps those whose ID and type are among the given
        /// objects. The filtering happens in memory, not in the query.
        /// </summary>
        public async Task<List<DeviceOnlineStatus>> GetOnLineStatusSelectedDevices(string DatabaseName,
            IEnumerable<BaseClass> objects)
        {
            logger.LogInformation(Helpers.GetMethodFullName(this, nameof(GetOnLineStatusSelectedDevices)) +
                                  $"({objects.ToJson()}); called");
            // Entries are matched on both ObjectID and ObjectType, because IDs repeat across
            // device types. Requested devices that have no status record are left out. A device
            // passed twice appears twice in the result.
            return new List<DeviceOnlineStatus>((await GetOnLineStatuses(DatabaseName).ConfigureAwait(false))
                .Join(objects, all => new { x1 = all.ObjectID, x2 = all.ObjectType },
                    o => new { x1 = o.ID, x2 = o.ObjectType },
                    (all, o) => all));
        }

        /// <summary>
        /// Sets status.IsOnline from one record. The category picks which device-specific value
        /// enum applies to eventTypeID. For example, an MercuryDoor record whose value is Online
        /// gives true, Unknown leaves null, and any other defined value gives false.
        /// </summary>
        private void ParceOnlineStatus(EventStateIDs eventCategoryID, short eventTypeID, DeviceOnlineStatus status)
        {
            // Null is the starting value, meaning the state is unknown. Any category not listed
            // below keeps it.
            status.IsOnline = null;
            // Ten categories are handled: five DCD, two Assa Abloy and three Mercury. Records in
            // any other category, such as Mercury inputs or DCD relays, keep IsOnline null.
            switch (eventCategoryID)
            {
                //DCD
                case EventStateIDs.DCDSite:
                {
                    // Site statuses use Undefined and Work where the other device types use
                    // Unknown and Online. Only Work counts as online; any other defined value
                    // counts as offline.
                    var ess = eventTypeID.ToEnum<EventStateValue.DCDSite.CommunicationStatus.ValueIDs>();
                    if (ess != EventStateValue.DCDSite.CommunicationStatus.ValueIDs.Undefined)
                        status.IsOnline = ess == EventStateValue.DCDSite.CommunicationStatus.ValueIDs.Work;
                }
                    break;
                case EventStateIDs.DCDDoor:
                {
                    var ess = eventTypeID.ToEnum<EventStateValue.DCDDoor.CommunicationStatus.ValueIDs>();
                    if (ess != EventStateValue.DCDDoor.CommunicationStatus.ValueIDs.Unknown)
                        status.IsOnline = ess == EventStateValue.DCDDoor.CommunicationStatus.ValueIDs.Online;
                }
                    break;
                case EventStateIDs.DCDRCD:
                {
                    var ess = eventTypeID.ToEnum<EventStateValue.DCDRcd.CommunicationStatus.ValueIDs>();
                    if (ess != EventStateValue.DCDRcd.CommunicationStatus.ValueIDs.Unknown)
                        status.IsOnline = ess == EventStateValue.DCDRcd.CommunicationStatus.ValueIDs.Online;
                }
                    break;
                case EventStateIDs.DCDElevator:
                {
                    var ess = eventTypeID.ToEnum<EventStateValue.DCDElevator.CommunicationStatus.ValueIDs>();
                    if (ess != EventStateValue.DCDElevator.CommunicationStatus.ValueIDs.Unknown)
                        status.IsOnline = ess == EventStateValue.DCDElevator.CommunicationStatus.ValueIDs.Online;
                }
                    break;
                case EventStateIDs.DCDElevatorCar:
                {
                    var ess = eventTypeID.ToEnum<EventStateValue.DCDElevatorCar.CommunicationStatus.ValueIDs>();
                    if (ess != EventStateValue.DCDElevatorCar.CommunicationStatus.ValueIDs.Unknown)
                        status.IsOnline = ess == EventStateValue.DCDElevatorCar.CommunicationStatus.ValueIDs.Online;
                }
                    break;
                //Assa Abloy
                case EventStateIDs.AssaAbloyController:
                {
                    var ess = eventTypeID.ToEnum<EventStateValue.AssaAbloyController.CommunicationStatus.ValueIDs>();
                    if (ess != EventStateValue.AssaAbloyController.CommunicationStatus.ValueIDs.Unknown)
                        status.IsOnline = ess == EventStateValue.AssaAbloyController.CommunicationStatus.ValueIDs.Online;
                }
                    break;
                case EventStateIDs.AssaAbloyReader:
                {
                    var ess = eventTypeID.ToEnum<EventStateValue.AssaAbloyReader.CommunicationStatus.ValueIDs>();
                    if (ess != EventStateValue.AssaAbloyReader.CommunicationStatus.ValueIDs.Unknown)
                        status.IsOnline = ess == EventStateValue.AssaAbloyReader.CommunicationStatus.ValueIDs.Online;
                }
                    break;
                //Mercury
                case EventStateIDs.MercuryController:
                {
                    var ess = eventTypeID.ToEnum<EventStateValue.MercuryController.CommunicationStatus.ValueIDs>();
                    if (ess != EventStateValue.MercuryController.CommunicationStatus.ValueIDs.Unknown)
                        status.IsOnline = ess == EventStateValue.MercuryController.CommunicationStatus.ValueIDs.Online;
                }
                    break;
                case EventStateIDs.MercuryDoor:
                {
                    var ess = eventTypeID.ToEnum<EventStateValue.MercuryDoor.CommunicationStatus.ValueIDs>();
                    if (ess != EventStateValue.MercuryDoor.CommunicationStatus.ValueIDs.Unknown)
                        status.IsOnline = ess == EventStateValue.MercuryDoor.CommunicationStatus.ValueIDs.Online;
                }
                    break;
                case EventStateIDs.MercuryElevator:
                {
                    var ess = eventTypeID.ToEnum<EventStateValue.MercuryElevator.CommunicationStatus.ValueIDs>();
                    if (ess != EventStateValue.MercuryElevator.CommunicationStatus.ValueIDs.Unknown)
                        status.IsOnline = ess == EventStateValue.MercuryElevator.CommunicationStatus.ValueIDs.Online;
                }
                    break;
            }
        }

        /// <summary>
        /// Null arguments are passed straight to the query as the object ID and type filters.
        /// </summary>
        public async Task<IList<DeviceStatus>> GetStatus(string DatabaseName, int? objectID,
            ObjectType? objectTypeID)
        {
            // The log line shows both filters. A null filter appears as empty text.
            logger.LogInformation(
                $"{Helpers.GetMethodFullName(this, nameof(GetStatus))}({objectID}, {objectTypeID}); called");
            // The database is selected before the query, as in every public method.
            _MillenniumContext.ChangeDatabase(DatabaseName);
            // objectTypeID is passed as the named ObjectTypeID argument. The rows that come back
            // are mapped to DeviceStatus with AutoMapper.
            return _Mapper.Map<IList<DataProvider.Models.MillenniumNet.ObjectStatus>, IList<DeviceStatus>>(
                await _MillenniumContext
                    .ObjectStatus_GetListAsync(objectID, ObjectTypeID: objectTypeID).ConfigureAwait(false));
        }
    }
}
