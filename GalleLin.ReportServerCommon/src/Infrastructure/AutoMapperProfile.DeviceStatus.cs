/*
 * Registers AutoMapper maps that turn data-provider tenant, building and hardware configuration
 * rows into web-service models, and turn input, output, door, elevator, controller and stored
 * object status rows into the map-view DeviceStatus. Every map copies members whose names match by
 * convention. ForMember rules cover the rest: a fixed ObjectType, usually a fixed HardwareType,
 * renamed members such as status feeding Information, and Ignore for members the source does not
 * carry. The using aliases decide which namespace's Tenant, DoorsConfig, OnlineStatus and device
 * status types the maps use. The maps exist only once CreateDeviceStatusMaps has run on the
 * profile.
 */
using AutoMapper;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;
using GalleLin.ReportCommon.Models;
using Tenant = GalleLin.DataProvider.Models.MillenniumNet.Tenant;
using DoorsConfig = GalleLin.DataProvider.Models.MillenniumNet.Reports.DoorsConfig;
using OnlineStatus = GalleLin.ClientCommon.OnlineStatus;
using DeviceOnlineStatus = GalleLin.ClientCommon.WebServiceModels.Maps.DeviceOnlineStatus;
using DeviceStatus = GalleLin.ClientCommon.WebServiceModels.Maps.DeviceStatus;

namespace GalleLin.ReportServerCommon.Infrastructure
{
    public partial class AutoMapperProfile : Profile
    {
        /// <summary>
        /// Private, so only code inside this partial profile class can call it. Each CreateMap call
        /// adds one source-to-target pair to the profile's configuration. An Ignore marks a target
        /// member as deliberately left unset, so AutoMapper's configuration validation does not
        /// report it as unmapped.
        /// </summary>
        private void CreateDeviceStatusMaps()
        {
            // The data-provider Tenant gives nothing for DatabaseConnectionName, so the
            // web-service tenant keeps the value that member already has, its default on a new
            // object.
            CreateMap<Tenant, ClientCommon.WebServiceModels.Tenant>()
                .ForMember(t => t.DatabaseConnectionName, opt => opt.Ignore());

            // HardwareTypes is left untouched, while ObjectType is always ControllerConfiguration
            // whatever the row holds.
            CreateMap<ControllerConfig, ControllerConfiguration>()
                .ForMember(t => t.HardwareTypes, c => c.Ignore())
                .ForMember(t => t.ObjectType, c => c.MapFrom(d => ObjectType.ControllerConfiguration));

            // Elevator rows get Elevator as both object type and hardware type; all other members
            // copy by name.
            CreateMap<ElevatorsConfig, ElevatorConfiguration>()
                .ForMember(t => t.ObjectType, c => c.MapFrom(d => ObjectType.Elevator))
                .ForMember(t => t.HardwareType, c => c.MapFrom(d => HardwareType.Elevator));

            CreateMap<InputConfig, InputConfiguration>()
                .ForMember(t => t.ObjectType, c => c.MapFrom(d => ObjectType.InputConfiguration))
                .ForMember(t => t.HardwareType, c => c.MapFrom(d => HardwareType.Input));

            // Maps InputConfig onto itself, so a copy or a Map call onto an existing row re-stamps
            // ObjectType and HardwareType while the other members copy across by name.
            CreateMap<InputConfig, InputConfig>()
                .ForMember(t => t.ObjectType, c => c.MapFrom(d => ObjectType.InputConfiguration))
                .ForMember(t => t.HardwareType, c => c.MapFrom(d => HardwareType.Input));

            // Same pattern as the input map, with a constant OutputConfiguration object type and
            // Output hardware type.
            CreateMap<OutputConfig, OutputConfiguration>()
                .ForMember(t => t.ObjectType, c => c.MapFrom(d => ObjectType.OutputConfiguration))
                .ForMember(t => t.HardwareType, c => c.MapFrom(d => HardwareType.Output));

            // Door configuration rows become Reader hardware with the DoorConfiguration object
            // type.
            CreateMap<DoorsConfig, DoorConfiguration>()
                .ForMember(t => t.ObjectType, c => c.MapFrom(d => ObjectType.DoorConfiguration))
                .ForMember(t => t.HardwareType, c => c.MapFrom(d => HardwareType.Reader))
                .ForMember(t => t.IsController, c => c.MapFrom(d => HardwareType.IsController));

            // No rules are added, so every DeviceOnlineStatus member is filled from the
            // OnlineStatus member of the same name.
            CreateMap<OnlineStatus, DeviceOnlineStatus>();
            
            // Status and OnlineStatus are ints on both sides; a new enum member only
            // appears as its number. Name and ObjectID are ignored, so they stay at their defaults
            // until the caller assigns them.
            CreateMap<InputConfig, DeviceStatus>()
                .ForMember(t => t.HardwareType, c => c.MapFrom(d => HardwareType.Input))
                .ForMember(t => t.Status, c => c.MapFrom(d => d.Status))
                .ForMember(t => t.OnlineStatus, c => c.MapFrom(d => d.OnlineStatus))
                .ForMember(t => t.DependentDevice, c => c.MapFrom(d => d.DependentDevices))
                .ForMember(t => t.DependenceDeviceStatus, c => c.MapFrom(d => d.DependentDeviceStatus))
                .ForMember(t => t.ObjectType, c => c.MapFrom(d => ObjectType.Input))
                .ForMember(d => d.Information, o => o.MapFrom(s => s.status))
                .ForMember(d => d.InformationTime, o => o.MapFrom(s => s.statusTime))
                .ForMember(d => d.Name, opt => opt.Ignore())
                .ForMember(d => d.ObjectID, opt => opt.Ignore())
                 ;

            // Mirrors the input status map with Output as both hardware and object type. As there,
            // status and statusTime become Information and InformationTime, and DependentDevices
            // feeds DependentDevice.
            CreateMap<OutputConfig, DeviceStatus>()
                 .ForMember(t => t.HardwareType, c => c.MapFrom(d => HardwareType.Output))
                 .ForMember(t => t.Status, c => c.MapFrom(d => d.Status))
                 .ForMember(t => t.OnlineStatus, c => c.MapFrom(d => d.OnlineStatus))
                 .ForMember(t => t.DependentDevice, c => c.MapFrom(d => d.DependentDevices))
                 .ForMember(t => t.DependenceDeviceStatus, c => c.MapFrom(d => d.DependentDeviceStatus))
                 .ForMember(t => t.ObjectType, c => c.MapFrom(d => ObjectType.Output))
                 .ForMember(d => d.Information, o => o.MapFrom(s => s.status))
                 .ForMember(d => d.InformationTime, o => o.MapFrom(s => s.statusTime))
                 .ForMember(d => d.Name, opt => opt.Ignore())
                 .ForMember(d => d.ObjectID, opt => opt.Ignore())
                  ;

            // A stored status names its object type and event category by ID; the device's name,
            // hardware and states are not in it and stay at their defaults.
            CreateMap<ObjectStatus, DeviceStatus>()
                 .ForMember(t => t.ObjectType, c => c.MapFrom(d => d.ObjectTypeID))
                 .ForMember(t => t.CategoryID, c => c.MapFrom(d => d.EventCategoryID))
                 .ForMember(d => d.Name, opt => opt.Ignore())
                 .ForMember(d => d.HardwareType, opt => opt.Ignore())
                 .ForMember(d => d.Status, opt => opt.Ignore())
                 .ForMember(d => d.OnlineStatus, opt => opt.Ignore())
                 .ForMember(d => d.DependentDevice, opt => opt.Ignore())
                 .ForMember(d => d.DependenceDeviceStatus, opt => opt.Ignore())
                 .ForMember(d => d.Information, opt => opt.Ignore())
                 .ForMember(d => d.InformationTime, opt => opt.Ignore())
                 ;

            // Door status rows report Reader hardware and the Door object type. Name and ObjectID
            // stay unset for the caller to fill, as in the input and output status maps.
            CreateMap<DoorStatusSituation, DeviceStatus>()
                 .ForMember(t => t.HardwareType, c => c.MapFrom(d => HardwareType.Reader))
                 .ForMember(t => t.Status, c => c.MapFrom(d => d.Status))
                 .ForMember(t => t.OnlineStatus, c => c.MapFrom(d => d.OnlineStatus))
                 .ForMember(t => t.DependentDevice, c => c.MapFrom(d => d.DependentDevices))
                 .ForMember(t => t.DependenceDeviceStatus, c => c.MapFrom(d => d.DependentDeviceStatus))
                 .ForMember(t => t.ObjectType, c => c.MapFrom(d => ObjectType.Door))
                 .ForMember(t => t.Information, c => c.MapFrom(d => d.status))
                 .ForMember(t => t.InformationTime, c => c.MapFrom(d => d.statusTime))
                 .ForMember(d => d.Name, opt => opt.Ignore())
                 .ForMember(d => d.ObjectID, opt => opt.Ignore())
                 ;

            // Elevator status rows take Reader as hardware type and Elevator as object type, so on
            // a DeviceStatus they share a hardware type with doors and differ only by ObjectType.
            CreateMap<ElevatorsConfig, DeviceStatus>()
                 .ForMember(t => t.HardwareType, c => c.MapFrom(d => HardwareType.Reader))
                 .ForMember(t => t.Status, c => c.MapFrom(d => d.Status))
                 .ForMember(t => t.OnlineStatus, c => c.MapFrom(d => d.OnlineStatus))
                 .ForMember(t => t.DependentDevice, c => c.MapFrom(d => d.DependentDevices))
                 .ForMember(t => t.DependenceDeviceStatus, c => c.MapFrom(d => d.DependentDeviceStatus))
                 .ForMember(t => t.ObjectType, c => c.MapFrom(d => ObjectType.Elevator))
                 .ForMember(d => d.Name, opt => opt.Ignore())
                 .ForMember(d => d.ObjectID, opt => opt.Ignore())
                 .ForMember(d => d.Information, o => o.MapFrom(s => s.status))
                 .ForMember(d => d.InformationTime, o => o.MapFrom(s => s.statusTime))
                 ;

            // Unlike the other status maps, HardwareType comes from the row's own HardwareTypeID
            // rather than a constant, so each controller keeps its stored hardware type.
            CreateMap<ControllerConfig, DeviceStatus>()
                 .ForMember(t => t.HardwareType, c => c.MapFrom(d => d.HardwareTypeID))
                 .ForMember(t => t.Status, c => c.MapFrom(d => d.Status))
                 .ForMember(t => t.OnlineStatus, c => c.MapFrom(d => d.OnlineStatus))
                 .ForMember(t => t.DependentDevice, c => c.MapFrom(d => d.DependentDevices))
                 .ForMember(t => t.DependenceDeviceStatus, c => c.MapFrom(d => d.DependentDeviceStatus))
                 .ForMember(t => t.ObjectType, c => c.MapFrom(d => ObjectType.ControllerConfiguration))
                 .ForMember(d => d.Information, o => o.MapFrom(s => s.status))
                 .ForMember(d => d.InformationTime, o => o.MapFrom(s => s.statusTime))
                 .ForMember(d => d.Name, opt => opt.Ignore())
                 .ForMember(d => d.ObjectID, opt => opt.Ignore())
                 ;

            // Buildings become Facility objects with DatabaseConnectionName left unset, as in the
            // tenant map.
            CreateMap<Building, Facility>()
                .ForMember(t => t.DatabaseConnectionName, opt => opt.Ignore());

            // Assa Abloy doors are stamped with the ControllerConfiguration object type and a
            // fixed hardware type. The five members listed with Ignore below are left unset.
            CreateMap<AssaAbloyDoor, ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyDoor>()
                .ForMember(d => d.ObjectType, opt => opt.MapFrom<ObjectType>(c => ObjectType.ControllerConfiguration))
                .ForMember(d => d.HardwareType, opt => opt.MapFrom<HardwareType>(c => HardwareType.IsController))
                .ForMember(d => d.MprNumber, opt => opt.Ignore())
                .ForMember(d => d.ControllerName, opt => opt.Ignore())
                .ForMember(d => d.IsController, opt => opt.Ignore())
                .ForMember(d => d.IsUserSelected, opt => opt.Ignore())
                .ForMember(d => d.DependentDevice, opt => opt.Ignore());

        }
    }

}
