/*
 * Registers AutoMapper maps that turn data-provider and server models for tenants, DCD hardware,
 * door alarms, report categories and types, access-level objects, scheduled tasks and cardholders
 * into client web-service models, and adds converters between int, int? and string. Most maps fix
 * ObjectType or HardwareType to a constant for the kind being mapped. They ignore the selection
 * and tree members (Selected, SelectedAll, Parent, HardwareId), which then keep the destination's
 * defaults. A local generic helper applies one shared setup to seven DCD kinds. None of these
 * registrations take effect until the profile is loaded into an AutoMapper configuration.
 */
using AutoMapper;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.ServerCommon;
using GalleLin.Common;
using GalleLin.ReportCommon.Models;
using Cardholder = GalleLin.DataProvider.Models.MillenniumNet.Cardholder;
using CardholderDropDownEntity = GalleLin.DataProvider.Models.MillenniumNet.CardholderDropDownEntity;

namespace GalleLin.ReportServerCommon.Infrastructure
{
    public partial class AutoMapperProfile : Profile
    {
        /// <summary>Default constructor.</summary>
        private void CreateTenantAndDcdMaps()
        {
                // Every mapped tenant gets ObjectType.Tenant whatever the source holds. The
                // ignored members are not filled from the source, so AutoMapper's configuration
                // validation does not report them as unmapped.
                CreateMap<DataProvider.Models.MillenniumNet.Tenant, ClientCommon.WebServiceModels.Tenant>()
                    .ForMember(o => o.HardwareType, opt => opt.Ignore())
                    .ForMember(o => o.Selected, opt => opt.Ignore())
                    .ForMember(o => o.HardwareId, opt => opt.Ignore())
                    .ForMember(o => o.ObjectType, opt => opt.MapFrom(s => GalleLin.Common.ObjectType.Tenant))
                    .ForMember(o => o.Server, opt => opt.Ignore())
                    .ForMember(x => x.ChildServers, opt => opt.Ignore())
                    .ForMember(x => x.ServerId, opt => opt.Ignore())
                    .ForMember(x => x.Parent, opt => opt.Ignore())
                    .ForMember(x => x.SelectedAll, opt => opt.Ignore());

                // Door alarms are tagged HardwareType.Server and ObjectType.Alarm. The DCD kinds
                // registered below are tagged HardwareType.DCD instead.
                CreateMap<DataProvider.Models.MillenniumNet.DCDDoorAlarm, GalleLin.ClientCommon.WebServiceModels.DCD.DCDDoorAlarm>()
                    .ForMember(c => c.HardwareType, opt => opt.MapFrom(c => GalleLin.Common.HardwareType.Server))
                    .ForMember(s => s.Selected, opt => opt.Ignore())
                    .ForMember(s => s.HardwareId, opt => opt.Ignore())
                    .ForMember(s => s.ObjectType, opt => opt.MapFrom(s => GalleLin.Common.ObjectType.Alarm))
                    .ForMember(opt => opt.Parent, opt => opt.Ignore())
                    .ForMember(opt => opt.SelectedAll, opt => opt.Ignore());

                // The DCD hardware the device map lists is reported with HardwareType.DCD and its
                // kind's ObjectType as fixed values, as the door alarms are.
                void Dcd<TSource, TDestination>(GalleLin.Common.ObjectType objectType) where TDestination : ClientCommon.WebServiceModels.BaseHardwareClass =>
                    CreateMap<TSource, TDestination>()
                        .ForMember(c => c.HardwareType, opt => opt.MapFrom(c => GalleLin.Common.HardwareType.DCD))
                        .ForMember(s => s.Selected, opt => opt.Ignore())
                        .ForMember(s => s.HardwareId, opt => opt.Ignore())
                        .ForMember(s => s.ObjectType, opt => opt.MapFrom(s => objectType))
                        .ForMember(opt => opt.Parent, opt => opt.Ignore())
                        .ForMember(opt => opt.SelectedAll, opt => opt.Ignore());
                // Each call registers one DCD kind with its own ObjectType, so a mapped DCDDoor,
                // for example, reports HardwareType.DCD and ObjectType.DCDDoor. A new kind needs
                // one more call here, and its destination must derive from BaseHardwareClass.
                Dcd<DataProvider.Models.MillenniumNet.DCDSite, GalleLin.ClientCommon.WebServiceModels.DCD.DCDSite>(GalleLin.Common.ObjectType.DCDSite);
                Dcd<DataProvider.Models.MillenniumNet.DCDDoor, GalleLin.ClientCommon.WebServiceModels.DCD.DCDDoor>(GalleLin.Common.ObjectType.DCDDoor);
                Dcd<DataProvider.Models.MillenniumNet.DCDElevator, GalleLin.ClientCommon.WebServiceModels.DCD.DCDElevator>(GalleLin.Common.ObjectType.DCDElevator);
                Dcd<DataProvider.Models.MillenniumNet.DCDFloor, GalleLin.ClientCommon.WebServiceModels.DCD.DCDFloor>(GalleLin.Common.ObjectType.DCDFloor);
                Dcd<DataProvider.Models.MillenniumNet.DCDRcd, GalleLin.ClientCommon.WebServiceModels.DCD.DCDRcd>(GalleLin.Common.ObjectType.DCDRcd);
                Dcd<DataProvider.Models.MillenniumNet.DCDRcdRelay, GalleLin.ClientCommon.WebServiceModels.DCD.DCDRcdRelay>(GalleLin.Common.ObjectType.DCDRcdRelay);
                Dcd<DataProvider.Models.MillenniumNet.DCDElevatorCar, GalleLin.ClientCommon.WebServiceModels.DCD.DCDElevatorCar>(GalleLin.Common.ObjectType.DCDElevatorCar);

                // OpeatorReportTypes and ObjectType are left unset along with the selection
                // members. Every other member is copied by name.
                CreateMap<DataProvider.Models.MillenniumNet.ReportCategory, ClientCommon.WebServiceModels.Reports.ReportCategory>()
                .ForMember(opt => opt.OpeatorReportTypes, opt => opt.Ignore())
                .ForMember(opt => opt.ObjectType, opt => opt.Ignore())
                .ForMember(opt => opt.Selected, opt => opt.Ignore())
                .ForMember(opt => opt.Parent, opt => opt.Ignore())
                .ForMember(opt => opt.SelectedAll, opt => opt.Ignore());

                // ObjectId is read from the source's ObjectID, and ObjectType is copied across
                // directly. The two tenant members are not filled and keep the destination's
                // defaults.
                CreateMap<Models.AccessLevelAvailableObject, ClientCommon.WebServiceModels.SystemAdministration.ObjectForAccessLevel>()
                .ForMember(opt => opt.ObjectId, opt => opt.MapFrom(c => c.ObjectID))
                .ForMember(opt => opt.ObjectType, opt => opt.MapFrom(c => c.ObjectType))
                .ForMember(opt => opt.Selected, opt => opt.Ignore())
                .ForMember(opt => opt.Parent, opt => opt.Ignore())
                .ForMember(opt => opt.SelectedAll, opt => opt.Ignore())
                .ForMember(opt => opt.TenantHardwareId, opt => opt.Ignore())
                .ForMember(opt => opt.TenantSerialNumber, opt => opt.Ignore());

                // The destination's ReportCategory member is filled from the source's CategoryID
                // rather than by name, and HardwareId is left unset along with the selection
                // members.
                CreateMap<DataProvider.Models.MillenniumNet.ReportType, GalleLin.ClientCommon.WebServiceModels.Reports.ReportType>()
                .ForMember(opt => opt.ReportCategory, opt => opt.MapFrom(c => c.CategoryID))
                .ForMember(opt => opt.ObjectType, opt => opt.Ignore())
                .ForMember(opt => opt.Selected, opt => opt.Ignore())
                .ForMember(opt => opt.Parent, opt => opt.Ignore())
                .ForMember(opt => opt.HardwareId, opt => opt.Ignore())
                .ForMember(opt => opt.SelectedAll, opt => opt.Ignore());

                // Only the stored schedule data is copied. IntervalAfterMidnight,
                // IntervalDescription, CurrentState and NextAccessTime are not filled by this map,
                // and neither are the hardware and selection members.
                CreateMap<GalleLin.ServerCommon.ScheduledTask, GalleLin.ClientCommon.WebServiceModels.SystemAdministration.ScheduledTask>()
                  .ForMember(opt => opt.IntervalAfterMidnight, opt => opt.Ignore())
                  .ForMember(opt => opt.IntervalDescription, opt => opt.Ignore())
                  .ForMember(opt => opt.HardwareType, opt => opt.Ignore())
                  .ForMember(opt => opt.ObjectType, opt => opt.Ignore())
                  .ForMember(opt => opt.CurrentState, opt => opt.Ignore())
                  .ForMember(opt => opt.NextAccessTime, opt => opt.Ignore())
                  .ForMember(x => x.HardwareId, opt => opt.Ignore())
                  .ForMember(x => x.Selected, opt => opt.Ignore())
                  .ForMember(x => x.Parent, opt => opt.Ignore())
                  .ForMember(x => x.SelectedAll, opt => opt.Ignore());
                // The nested schedule types are mapped purely by matching member names, with no
                // members ignored or redirected.
                CreateMap<GalleLin.ServerCommon.ScheduledTask.OnceAtthis, GalleLin.ClientCommon.WebServiceModels.SystemAdministration.ScheduledTask.OnceAtthis>();
                CreateMap<GalleLin.ServerCommon.ScheduledTask.Periodic, GalleLin.ClientCommon.WebServiceModels.SystemAdministration.ScheduledTask.Periodic>();
                CreateMap<GalleLin.ServerCommon.ScheduledTask.ScheduleDevice, GalleLin.ClientCommon.WebServiceModels.SystemAdministration.ScheduledTask.ScheduleDevice>();

                // CardholderGroup and Photo are not filled from the report cardholder, so both
                // keep the destination's defaults after mapping.
                CreateMap<DataProvider.Models.MillenniumNet.Reports.Cardholder, ReportCardholderGrouped>()
                    // skip unmatched properties
                    .ForMember(x => x.CardholderGroup, opt => opt.Ignore())
                    .ForMember(x => x.Photo, opt => opt.Ignore());


            // This tenant map also fixes ObjectType to Tenant. Its ignore list differs from the
            // one above: it skips TenantModified and does not list Server or ChildServers.
            CreateMap<DataProvider.Models.MillenniumNet.Tenant, ClientCommon.WebServiceModels.Tenant>()
                    .ForMember(o => o.HardwareType, opt => opt.Ignore())
                    .ForMember(o => o.Selected, opt => opt.Ignore())
                    .ForMember(o => o.HardwareId, opt => opt.Ignore())
                    .ForMember(o => o.ObjectType, opt => opt.MapFrom(s => GalleLin.Common.ObjectType.Tenant))
                    .ForMember(x => x.ServerId, opt => opt.Ignore())
                    .ForMember(x => x.Parent, opt => opt.Ignore())
                    .ForMember(x => x.SelectedAll, opt => opt.Ignore())
                    .ForMember(x => x.TenantModified, opt => opt.Ignore());


            // Cardholder
            CreateMap<CardholderDropDownEntity, ClientCommon.WebServiceModels.Cardholders.CardholderDropDownEntity>()
                .ForMember(x => x.FullName, d => d.Ignore())
                .ForMember(x => x.HardwareId, d => d.Ignore())
                .ForMember(x => x.HardwareType, d => d.Ignore())
                .ForMember(x => x.ObjectType, d => d.Ignore())
                .ForMember(x => x.Parent, d => d.Ignore())
                .ForMember(x => x.Selected, d => d.Ignore())
                .ForMember(x => x.SelectedAll, d => d.Ignore())
                .ForMember(x => x.TenantSerialNumber, d => d.Ignore());

            // The name members (FirstName, LastName, FullName), PersonNumber and
            // TenantSerialNumber are not copied, even where the source has matching names. They
            // keep the client model's defaults.
            CreateMap<Cardholder, ClientCommon.WebServiceModels.Cardholders.Cardholder>()
                // skip unmatched properties
                .ForMember(x => x.FirstName, opt => opt.Ignore())
                .ForMember(x => x.TenantSerialNumber, opt => opt.Ignore())
                .ForMember(x => x.HardwareType, opt => opt.Ignore())
                .ForMember(x => x.FullName, opt => opt.Ignore())
                .ForMember(x => x.ObjectType, opt => opt.Ignore())
                .ForMember(x => x.LastName, opt => opt.Ignore())
                .ForMember(x => x.PersonNumber, opt => opt.Ignore())
                .ForMember(x => x.HardwareId, opt => opt.Ignore());
                // AutoMapper uses this when a mapped member goes from int to int?, treating zero
                // as no value. For example, 5 gives 5 and 0 gives null.
                CreateMap<int, int?>().ConvertUsing(value => (value == 0) ? null : value);
                // This is the reverse of the converter above: null becomes 0. A round trip 0 →
                // null → 0 returns the original value, but a source of null cannot be told apart
                // from a real 0 after conversion.
                CreateMap<int?, int>().ConvertUsing(value => value.HasValue ? value.Value : 0);

                // Null and "" both give null, and "42" gives 42. Any other text goes to int.Parse,
                // so "abc" or a lone space throws a FormatException instead of giving null.
                CreateMap<string, int?>().ConvertUsing(x => !string.IsNullOrEmpty(x) ? int.Parse(x) : null);
                // Null becomes "" and 7 becomes "7". Paired with the converter above, "" → null →
                // "" survives a round trip.
                CreateMap<int?, string>().ConvertUsing(value => value.HasValue ? value.Value + "" : "");
            }
    }
}
