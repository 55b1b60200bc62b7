/*
 * Tells AutoMapper how to turn the data-provider models into client and report models and, for
 * most pairs, back again. The constructor passes the name "AutoMapperProfile" to the base Profile
 * and registers each pair with CreateMap. Destination members with no source are marked Ignore, so
 * the mapper leaves them at their defaults. The few members that differ are renamed or computed:
 * for example, EmployeeIDAndCardNumber joins an EmployeeID of "E12" and an EncodedCardNumber of
 * "4455" into "E12 4455". Pairs without ReverseMap map one way only, and the constructor ends by
 * calling a fixed sequence of further setup methods.
 */
using AutoMapper;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.ReportCommon.Models;

namespace GalleLin.ReportServerCommon.Infrastructure;

public partial class AutoMapperProfile : Profile
{
    /// <summary>
    /// AutoMapperProfile Constructor
    /// </summary>
    public AutoMapperProfile() : base(nameof(AutoMapperProfile))
    {
        // The forward map always sets ObjectType to ObjectType.Cardholder, whatever the source
        // holds. The ignored members (tree state, images, threat level, cards, tenants,
        // fingerprint and so on) stay unset. In the reverse direction, ForPath builds the
        // data-provider Tenants by joining the elements of the client Tenants with commas, so
        // elements 3 and 7 become "3,7".
        CreateMap<DataProvider.Models.MillenniumNet.Cardholder, Cardholder>()
            .ForMember(dst => dst.ObjectType, o => o.MapFrom(s => ObjectType.Cardholder))
            .ForMember(dst => dst.IsChecked, opt => opt.Ignore())
            .ForMember(dst => dst.TreeElement, opt => opt.Ignore())
            .ForMember(dst => dst.bExpand , opt => opt.Ignore())
            .ForMember(dst => dst.CardholderType, opt => opt.Ignore())
            .ForMember(dst => dst.Cards, opt => opt.Ignore())
            .ForMember(dst => dst.Hardware, opt => opt.Ignore())
            .ForMember(dst => dst.CardholderTypeName, opt => opt.Ignore())
            .ForMember(dst => dst.Images, opt => opt.Ignore())
            .ForMember(dst => dst.CurrentImage, opt => opt.Ignore())
            .ForMember(dst => dst.OriginalImage, opt => opt.Ignore())
            .ForMember(dst => dst.ThreatLevelId, opt => opt.Ignore())
            .ForMember(dst => dst.ThreatLevellName, opt => opt.Ignore())
            .ForMember(dst => dst.ThreatLevel, opt => opt.Ignore())
            .ForMember(dst => dst.CurrentImageSafe, opt => opt.Ignore())
            .ForMember(dst => dst.OriginalImageSafe, opt => opt.Ignore())
            .ForMember(dst => dst.Tenants, opt => opt.Ignore())
            .ForMember(dst => dst.Fingerprint, opt => opt.Ignore())
            .ForMember(dst => dst.TenantNames, opt => opt.Ignore())
            .ReverseMap()
            .ForPath(dto => dto.Tenants, opt => opt.MapFrom(c => string.Join(",",c.Tenants)));

        // GroupType is read from GlobalObjectTypeID, and ObjectType is always the constant
        // ObjectType.Group. ParentGroupID and the tree and hardware members are left unset. The
        // reverse map writes the client GroupType into the data-provider member named GroupType.
        CreateMap<DataProvider.Models.MillenniumNet.Group, Group>()
            .ForMember(dst => dst.GroupType, o => o.MapFrom(c => c.GlobalObjectTypeID))
            .ForMember(dst => dst.Hardware, opt => opt.Ignore())
            .ForMember(dst => dst.bExpand, opt => opt.Ignore())
            .ForMember(dst => dst.HardwareType, opt => opt.Ignore())
            .ForMember(dst => dst.IsChecked, opt => opt.Ignore())
            .ForMember(dst => dst.ObjectType, o => o.MapFrom(s => ObjectType.Group))
            .ForMember(dst => dst.TreeElement, opt => opt.Ignore())
            .ForMember(dst => dst.ParentGroupID, opt => opt.Ignore())
            .ReverseMap()
            .ForPath(dto => dto.GroupType, o => o.MapFrom(s => s.GroupType));

        // Only the members that share a name with the source are copied. HardwareType, HardwareId,
        // ClientId, IconColor, Status, bStatus and IsChecked are ignored, so they keep their
        // defaults after mapping.
        CreateMap<DataProvider.Models.MillenniumNet.Reports.ElevatorStatus, ReportCommon.Models.ElevatorStatus>()
            .ForMember(dst => dst.HardwareType, opt => opt.Ignore())
            .ForMember(dst => dst.HardwareId, opt => opt.Ignore())
            .ForMember(dst => dst.ClientId, opt => opt.Ignore())
            .ForMember(dst => dst.IconColor, opt => opt.Ignore())
            .ForMember(dst => dst.Status, opt => opt.Ignore())
            .ForMember(dst => dst.IsChecked, opt => opt.Ignore())
            .ForMember(dst => dst.bStatus, opt => opt.Ignore())
            .ReverseMap();


        // MessageEvent, SiteTime, StationTime and the two display-name members are ignored, so
        // they are not filled from the source row. Every other member is copied by name, in both
        // directions.
        CreateMap<DataProvider.Models.MillenniumNet.Reports.AlarmEventDefinition, ReportCommon.Models.AlarmEventDefinitionReport>()
            .ForMember(dst => dst.MessageEvent, opt => opt.Ignore())
            .ForMember(dst => dst.HardwareType, opt => opt.Ignore())
            .ForMember(dst => dst.SiteTime, opt => opt.Ignore())
            .ForMember(dst => dst.StationTime, opt => opt.Ignore())
            .ForMember(dst => dst.ObjectIdName, opt => opt.Ignore())
            .ForMember(dst => dst.HardwareIdName, opt => opt.Ignore())
            .ReverseMap();

        // HardwareType is the only member ignored here, so every other input-config member must
        // match by name for the map to fill it.
        CreateMap<DataProvider.Models.MillenniumNet.Reports.InputConfig, ReportCommon.Models.DCDInputConfig>()
            .ForMember(dst => dst.HardwareType, opt => opt.Ignore())
            .ReverseMap();

        // NewDoorState is left unset. All other output-config members are copied by name, both
        // ways.
        CreateMap<DataProvider.Models.MillenniumNet.Reports.OutputConfig, ReportCommon.Models.DCDOutputConfig>()
            .ForMember(dst => dst.NewDoorState, opt => opt.Ignore())
            .ReverseMap();

        // Ignoring HardwareType leaves it at its default, so it does not come from the controller
        // row.
        CreateMap<DataProvider.Models.MillenniumNet.Reports.ControllerConfig, ReportCommon.Models.ControllersConfig>()
            .ForMember(dst => dst.HardwareType, opt => opt.Ignore())
            .ReverseMap();

        CreateMap<DataProvider.Models.MillenniumNet.Reports.ControllerConfig, ReportCommon.Models.ControllersConfig>()
            .ForMember(dst => dst.HardwareType, opt => opt.Ignore())
            .ReverseMap();

        CreateMap<DataProvider.Models.MillenniumNet.Reports.ElevatorsConfig, ReportCommon.Models.DCDElevatorsConfig>()
            .ForMember(dst => dst.HardwareType, opt => opt.Ignore())
            .ReverseMap();

        CreateMap<DataProvider.Models.MillenniumNet.Reports.ElevatorsConfig, ReportCommon.Models.DCDElevatorsConfig>()
            .ForMember(dst => dst.HardwareType, opt => opt.Ignore())
            .ReverseMap();


        CreateMap<DataProvider.Models.MillenniumNet.Reports.ElevatorsConfig, ReportCommon.Models.DCDElevatorsConfig>()
            .ForMember(dst => dst.HardwareType, opt => opt.Ignore())
            .ReverseMap();

        // This map follows the same pattern as the elevator status map: the hardware, client, icon
        // and status members are ignored, and the rest is copied by name.
        CreateMap<DataProvider.Models.MillenniumNet.Reports.DoorsStatus, ReportCommon.Models.DoorStatus>()
            .ForMember(dst => dst.HardwareType, opt => opt.Ignore())
            .ForMember(dst => dst.HardwareId, opt => opt.Ignore())
            .ForMember(dst => dst.ClientId, opt => opt.Ignore())
            .ForMember(dst => dst.IconColor, opt => opt.Ignore())
            .ForMember(dst => dst.Status, opt => opt.Ignore())
            .ForMember(dst => dst.IsChecked, opt => opt.Ignore())
            .ForMember(dst => dst.bStatus, opt => opt.Ignore())
            .ReverseMap();

        // PhotoImage is ignored, so the mapped report cardholder carries no photo from this map.
        CreateMap<DataProvider.Models.MillenniumNet.Reports.Cardholder, ReportCommon.Models.ReportCardholder>()
            .ForMember(dst => dst.PhotoImage, opt => opt.Ignore())
            .ReverseMap();

        // ThreatLevelName is left unset, and the access-level members are copied by name.
        CreateMap<DataProvider.Models.MillenniumNet.Reports.AllAccessLevel, ReportCommon.Models.ReportAccessLevel>()
            .ForMember(dst => dst.ThreatLevelName, opt => opt.Ignore())
            .ReverseMap();

        // The report rows of the other report queries, member for member.
        CreateMap<DataProvider.Models.MillenniumNet.Reports.CardholdersAccess, ReportCommon.Models.CardholderAccessLevels>()
            .ForMember(dst => dst.EmployeeIDAndCardNumber, opt => opt.MapFrom(s => s.EmployeeID + " " + s.EncodedCardNumber));
        // Maps with no member options rely on AutoMapper's name matching alone. Renaming a member
        // on only one side would leave that member unmapped.
        CreateMap<DataProvider.Models.MillenniumNet.Reports.RoutingTemplate, ReportCommon.Models.RoutingTemplateReport>();
        CreateMap<DataProvider.Models.MillenniumNet.Reports.AcknowledgementTemplate, ReportCommon.Models.AcknowledgementTemplateReport>();
        CreateMap<DataProvider.Models.MillenniumNet.Reports.ReportVisitor, ReportCommon.Models.ReportVisitor>();
        CreateMap<DataProvider.Models.MillenniumNet.Reports.UserByAccessGroup, ReportCommon.Models.ReportUserByAccessGroup>();
        CreateMap<DataProvider.Models.MillenniumNet.Reports.ReportTimePeriod, ReportCommon.Models.ReportTimePeriod>();
        CreateMap<DataProvider.Models.MillenniumNet.Reports.ReportTimePeriodUsage, ReportCommon.Models.ReportTimePeriodUsage>();
        CreateMap<DataProvider.Models.MillenniumNet.Reports.DoorsWithOverlappedAccessLevels, ReportCommon.Models.DoorWithOverlappedAccessLevels>();
        CreateMap<DataProvider.Models.MillenniumNet.Reports.CardsWithOverlappedAccessLevel, ReportCommon.Models.CardWithOverlappedAccessLevels>();
        CreateMap<DataProvider.Models.MillenniumNet.Reports.OperatorList, ReportCommon.Models.ReportOperator>();
        CreateMap<DataProvider.Models.MillenniumNet.Reports.DoorByTenant, ReportCommon.Models.DoorByTenant>();
        CreateMap<DataProvider.Models.MillenniumNet.Reports.DoorsConfig, ReportCommon.Models.DCDDoorConfig>();

        // MiddleInitial receives the whole MiddleName string, not just its first letter, so "Anne"
        // stays "Anne". On the way back, ForPath copies the client MiddleInitial into the
        // data-provider MiddleInitial.
        CreateMap<DataProvider.Models.MillenniumNet.Reports.UserByAccessPoint, ReportCommon.Models.ReportUserByAccessPoint>()
            .ForMember(dst => dst.MiddleInitial, opt => opt.MapFrom(s => s.MiddleName))
            .ReverseMap()
            .ForPath(s => s.MiddleInitial, opt => opt.MapFrom(s => s.MiddleInitial));

        // Login becomes UserName, and the two ID members map to their Id-cased counterparts. There
        // is no ReverseMap, so client operators cannot be mapped back through this pair.
        CreateMap<DataProvider.Models.MillenniumNet.Operator, ClientCommon.WebServiceModels.Operator>()
            .ForMember(m => m.UserName, opt => opt.MapFrom(s => s.Login))
            .ForMember(m => m.MaxThreatLevelId, opt => opt.MapFrom(s => s.MaxThreatLevelID))
            .ForMember(m => m.EventFilterId, opt => opt.MapFrom(s => s.EventFilterID));

        // The maps of the other parts of this class (AutoMapperProfile.*.cs)
        CreateTenantAndDcdMaps();
        // These setup calls run after every map above, still inside the constructor. Whatever they
        // configure is therefore part of the profile before any configuration built from it reads
        // the maps.
        CreateOperatorMaps();
        CreateAccessLevelMaps();
        Cardholders();
        AlarmEventDefinition();
        CreateAlarmEventDefinitionMaps();
        CreateEventDefinitionAndFavoriteMaps();
        CreateFloorMapMaps();
        CreateHotCommandAndCameraMaps();
        CreateMercuryMaps();
        CreateAssaAbloyMaps();
        // This is the last call in the constructor, so it runs after all earlier registrations.
        CreateDeviceStatusMaps();
    }
}
