/*
 * Registers AutoMapper maps between data-provider models and client web-service models for blocked
 * visitors, dashboard card statistics, log files, threat-level triggers, hot command groups and
 * items, CCTV cameras and auto-import field settings. The member rules live in one private method
 * of the partial AutoMapperProfile class. Most maps pass MemberList.None, so configuration
 * validation does not flag destination members left unmapped. Most also call ReverseMap, so one
 * set of rules serves both directions, with ForPath overrides adjusting the reverse side.
 */
namespace GalleLin.ReportServerCommon.Infrastructure;

using AutoMapper;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DbOperatrion;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.ClientCommon.WebServiceModels.HistoricalLog;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumNet;
using ObjectType = GalleLin.Common.ObjectType;

public partial class AutoMapperProfile : Profile {
  /// <summary>
  /// Each CreateMap call adds its map to this profile. Ignored members are left at whatever value
  /// the destination object already holds.
  /// </summary>
  private void CreateHotCommandAndCameraMaps() {
    // The ignored members are hardware, object and selection properties that have no counterpart
    // to copy from. The remaining members match by name, in both directions.
    this.CreateMap<VisitorBlocked, ClientCommon.WebServiceModels.Cardholders.VisitorBlocked>(MemberList.None)
      .ForMember(x => x.HadAssign, opt => opt.Ignore())
      .ForMember(x => x.CabinetName, opt => opt.Ignore())
      .ForMember(x => x.LockerName, opt => opt.Ignore())
      .ForMember(x => x.HardwareType, opt => opt.Ignore())
      .ForMember(x => x.UOID, opt => opt.Ignore())
      .ForMember(x => x.ObjectName, opt => opt.Ignore())
      .ForMember(x => x.ObjectType, opt => opt.Ignore())
      .ForMember(x => x.IsChecked, opt => opt.Ignore())
      .ForMember(x => x.BaseClass, opt => opt.Ignore())
      .ForMember(x => x.HadAssign, opt => opt.Ignore())
      .ReverseMap();

    // HardwareType is computed from the numeric ObjectTypeID by the shared converter, while
    // ObjectType copies that same ID. One source value therefore fills two destination members.
    this.CreateMap<DashboardCardDetail, ClientCommon.WebServiceModels.SystemAdministration.DashboardCardStatistics>(MemberList.None)
    .ForMember(x => x.HardwareType, opt => opt.MapFrom(c => Common.Converter.ObjectType2HardwareType(c.ObjectTypeID)))
      .ForMember(x => x.UOID, opt => opt.Ignore())
      .ForMember(x => x.ObjectName, opt => opt.Ignore())
      .ForMember(x => x.ObjectType, opt => opt.MapFrom(c => c.ObjectTypeID))
      .ForMember(x => x.IsLock, opt => opt.Ignore())
      .ForMember(x => x.BaseClass, opt => opt.Ignore())
      .ForMember(x => x.IsChecked, opt => opt.Ignore())
      .ReverseMap();

    //操作日志
    this.CreateMap<LogFile, HistoricalLogFile>(MemberList.None)
      .ForMember(p => p.FiledBegin, src => src.MapFrom(c => c.DateFrom))
      .ForMember(p => p.FiledEnd, src => src.MapFrom(c => c.DateTo))
      .ReverseMap()
      .ForPath(x => x.DateRange, y => y.Ignore());

    //威胁级别日志事件

    this.CreateMap<ThreatLevelEventTrigger, ClientCommon.WebServiceModels.SystemAdministration.ThreatLevelEventTrigger>(MemberList.None)
      .ReverseMap()
      .ForPath(d => d.EventName, opt => opt.Ignore());

    // The forward map skips selection, command and hardware members of the client group. On the
    // way back, the group's HotCommand is not written.
    this.CreateMap<DataProvider.Models.MillenniumNet.HotCommandGroup, ClientCommon.WebServiceModels.HotCommandGroup>(MemberList.None)
      .ForMember(x => x.UOIDs, opt => opt.Ignore())
      .ForMember(x => x.ObjectType, opt => opt.Ignore())
      .ForMember(x => x.IsSelected, opt => opt.Ignore())
      .ForMember(x => x.BaseClass, opt => opt.Ignore())
      .ForMember(x => x.IsChecked, opt => opt.Ignore())
      .ForMember(x => x.HardwareType, opt => opt.Ignore())
      .ForMember(x => x.CommandRelationId, opt => opt.Ignore())
      .ForMember(x => x.CommandName, opt => opt.Ignore())
      .ReverseMap()
      .ForPath(d => d.HotCommand, opt => opt.Ignore());

    // The client Name comes from HotCommandName and flows back on reverse. ID is ignored on
    // reverse, so a mapped-back item keeps its existing ID rather than taking the client's.
    this.CreateMap<DataProvider.Models.MillenniumNet.HotCommandGroupItem, ClientCommon.WebServiceModels.HotCommandGroupItem>(MemberList.None)
      .ForMember(d => d.Name, opt => opt.MapFrom(c => c.HotCommandName))
      .ReverseMap()
      .ForPath(d => d.ID, opt => opt.Ignore())
      .ForPath(d => d.HotCommandName, opt => opt.MapFrom(c => c.Name));

    // Unlike the other maps, this one uses the default member list, so an unmapped client member
    // would fail configuration validation. HardwareType is always set to the DahuaCCTV constant
    // regardless of source. DoorObjectType is configured twice here, and the reverse path writes
    // it back into DoorObjectTypeID.
    this.CreateMap<CCTVCamera, CctvCamera>()
      .ForMember(c => c.HardwareType, o => o.MapFrom(s => HardwareType.DahuaCCTV))
      .ForMember(c => c.CctvServerName, opt => opt.Ignore())
      .ForMember(c => c.DoorObjectType, o => o.MapFrom(s => ObjectType.CardholderDotNETClientLocker))
      .ForMember(x => x.IsChecked, opt => opt.Ignore())
      .ForMember(x => x.BaseClass, opt => opt.Ignore())
      .ForMember(x => x.DoorObjectName, opt => opt.Ignore())
      .ForMember(x => x.IsSelected, opt => opt.Ignore())
      .ForMember(x => x.Camera, opt => opt.Ignore())
      .ForMember(c => c.DoorObjectType, opt => opt.MapFrom(s => s.DoorObjectTypeID))
      .ReverseMap()
      .ForPath(x => x.DoorObjectTypeID, opt => opt.MapFrom(s => s.DoorObjectType))
      ;

    // This map runs one way only, with no ReverseMap. ColumnID, DataColumnName and CardProdNumber
    // are taken from SystemColumnID, SystemColumnName and Card. The edit, format and field-type
    // members are ignored and are left for other code to fill.
    this.CreateMap<AutoImportFieldsConfig, CardholderFieldMap>(MemberList.None)
      .ForMember(x => x.ColumnID, opt => opt.MapFrom(s => s.SystemColumnID))
	  .ForMember(c => c.DataColumnName, opt=>opt.MapFrom(s=>s.SystemColumnName))
	  .ForMember(c => c.CardProdNumber, opt=>opt.MapFrom(s=>s.Card))
      .ForMember(c => c.Field, opt=>opt.Ignore())
      .ForMember(c => c.FieldType, opt=>opt.Ignore())
					.ForMember(c => c.EditDtil, opt=>opt.Ignore())
					.ForMember(c => c.EditIsFixed, opt=>opt.Ignore())
					.ForMember(c => c.EditStr, opt=>opt.Ignore())
					.ForMember(c => c.HidName, opt=>opt.Ignore())
		.ForMember(c => c.HardwareType, opt=>opt.Ignore())
					.ForMember(c => c.FormatFix, opt=>opt.Ignore())
					.ForMember(c => c.IsAsDealCard, opt=>opt.Ignore())
					;
  }
}
