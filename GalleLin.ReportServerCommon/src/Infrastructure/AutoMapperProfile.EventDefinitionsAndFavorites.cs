/*
 * Registers AutoMapper maps between the data-provider models for alarm event definitions, door and
 * elevator alarms and favorite devices and the client web-service models. The one method only
 * declares maps, and no data moves until a mapper built from this profile is asked to map. Alarm
 * event definitions get maps in both directions plus a map to a generic hardware model. Door and
 * elevator alarms both become the same input model, told apart by a fixed object type and a
 * prefixed name.
 */
using AutoMapper;

using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using DCDDoorAlarm = GalleLin.DataProvider.Models.MillenniumNet.DCDDoorAlarm;
using DCDElevatorAlarm = GalleLin.DataProvider.Models.MillenniumNet.DCDElevatorAlarm;

namespace GalleLin.ReportServerCommon.Infrastructure;

public partial class AutoMapperProfile : Profile // inherit Profile from AutoMapper
{
    /// <summary>
    /// Each ignored destination member is left at its default after mapping, and marking it keeps
    /// AutoMapper configuration validation from reporting it as unmapped.
    /// </summary>
    private void CreateEventDefinitionAndFavoriteMaps()
    {
        // The destination GroupType is taken from the entity's GlobalObjectTypeID; everything else
        // not listed is matched by name.
        CreateMap<DataProvider.Models.MillenniumNet.AlarmEventDefinition, ClientCommon.WebServiceModels.SystemAdministration.AlarmEventDefinition>()
                .ForMember(c => c.BaseClass, opt => opt.Ignore())
            .ForMember(c => c.IsSelected, opt => opt.Ignore())
            .ForMember(c => c.GroupType, opt => opt.MapFrom(c => c.GlobalObjectTypeID))
            .ForMember(c => c.FirstLetter, opt => opt.Ignore())
            .ForMember(c => c.CardSchedule, opt => opt.Ignore())
            .ForMember(c => c.CardFavoriteDevice, opt => opt.Ignore())
            .ForMember(c => c.ObjectType, opt => opt.Ignore());
        // The reverse map reads EventCategoryID and EventTypeID from the nested EventType, and
        // turns the flat object-type and command members into their ID columns. GroupType goes to
        // GlobalHardwareTypeID here, while GlobalObjectTypeID is filled from OutputObjectType, not
        // from GroupType.
        CreateMap<ClientCommon.WebServiceModels.SystemAdministration.AlarmEventDefinition, DataProvider.Models.MillenniumNet.AlarmEventDefinition>()
            .ForPath(c => c.EventCategoryID, opt => opt.MapFrom(
                c => c.EventType.EventCategoryID))
            .ForPath(c => c.EventTypeID, opt =>
                opt.MapFrom(c => c.EventType.EventTypeID))
            .ForPath(c => c.GlobalObjectTypeID, opt =>
            opt.MapFrom(c => c.OutputObjectType))
                .ForPath(c => c.OutputCommandID, opt =>
                opt.MapFrom(c => c.OutputCommand))
                .ForPath(c => c.InputObjectTypeID, opt =>
                opt.MapFrom(c => c.InputObjectType))
                .ForPath(c => c.InputCommandID, opt =>
                opt.MapFrom(c => c.InputCommand))
                 .ForPath(c => c.EventSourceObjectTypeID, opt =>
                opt.MapFrom(c => c.EventSourceObjectType))
                .ForPath(c => c.ObjectTypeID, opt =>
                opt.MapFrom(c => c.ObjectType))
                 .ForPath(c => c.GlobalHardwareTypeID, opt =>
                opt.MapFrom(c => c.GroupType));


        // Every mapped BaseHardwareClass gets ObjectType set to the AlarmEventDefinition constant
        // whatever the source holds; the display and description members stay at their defaults.
        CreateMap<DataProvider.Models.MillenniumNet.AlarmEventDefinition, BaseHardwareClass>()
            .ForMember(c => c.DisplayLabel, opt => opt.Ignore())
            .ForMember(c => c.HardwareType, opt => opt.Ignore())
            .ForMember(c => c.Description, opt => opt.Ignore())
            .ForMember(c => c.ObjectType, o => o.MapFrom(s => ObjectType.AlarmEventDefinition))
            .ForMember(c => c.IsSelected, opt => opt.Ignore())
            .ForMember(c => c.BaseClass, opt => opt.Ignore())
            .ForMember(c => c.IsOldVersion, opt => opt.Ignore());

        // The name is built from the door and the alarm, so DoorName "Main" with Name "Held Open"
        // becomes "Door Main: Held Open", and DCDHardwareID carries the DoorID.
        CreateMap<DCDDoorAlarm, DCDInput>()
            .ForMember(c => c.Name, opt => opt.MapFrom(c => $"Door {c.DoorName}: {c.Name}"))
            .ForMember(c => c.DeviceType, opt => opt.MapFrom(c => HardwareType.DCD_Reader))
            .ForMember(c => c.HardwareType, opt => opt.Ignore())
            .ForMember(c => c.DCDHardwareID, opt => opt.MapFrom(c => c.DoorID))
            .ForMember(c => c.Remark, opt => opt.Ignore())
            .ForMember(c => c.ObjectType, opt => opt.MapFrom(c => ObjectType.DCD_Input))
            .ForMember(c => c.CurrentProperty, opt => opt.Ignore())
            .ForMember(c => c.BaseClass, opt => opt.Ignore())
            .ForMember(c => c.IsSelected, opt => opt.Ignore());

        // Same shape as the door map, but the ObjectType is Elevator and DCDHardwareID carries the
        // ElevatorID, so consumers tell the two kinds apart by ObjectType since DeviceType is
        // DCD_Reader for both.
        CreateMap<DCDElevatorAlarm, DCDInput>()
            .ForMember(c => c.Name, opt => opt.MapFrom(c => $"Elevator {c.ElevatorName}: {c.Name}"))
            .ForMember(c => c.DeviceType, opt => opt.MapFrom(c => HardwareType.DCD_Reader))
            .ForMember(c => c.HardwareType, opt => opt.Ignore())
            .ForMember(c => c.DCDHardwareID, opt => opt.MapFrom(c => c.ElevatorID))
            .ForMember(c => c.Remark, opt => opt.Ignore())
            .ForMember(c => c.ObjectType, opt => opt.MapFrom(c => ObjectType.Elevator))
            .ForMember(c => c.CurrentProperty, opt => opt.Ignore())
            .ForMember(c => c.BaseClass, opt => opt.Ignore())
            .ForMember(c => c.IsSelected, opt => opt.Ignore());

        // The destination ObjectType is filled from the source ObjectTypeID while the
        // destination's own ObjectTypeID is left unset. GroupType comes from GlobalObjectTypeID as
        // in the alarm definition map.
        CreateMap<DataProvider.Models.MillenniumNet.FavoriteDevice, ClientCommon.WebServiceModels.SystemAdministration.FavoriteDevice>()
            .ForMember(c => c.ObjectID, opt => opt.MapFrom(c => c.ObjectID))
            .ForMember(c => c.ObjectName, opt => opt.Ignore())
            .ForMember(c => c.HardwareType, opt => opt.Ignore())
            .ForMember(c => c.HardwareTypeID, opt => opt.Ignore())
            .ForMember(c => c.ObjectType, opt => opt.MapFrom(c => c.ObjectTypeID))
            .ForMember(c => c.BaseClass, opt => opt.Ignore())
            .ForMember(c => c.ObjectTypeID, opt => opt.Ignore())
            .ForMember(c => c.IsSelected, opt => opt.Ignore())
            .ForMember(c => c.CreatedTime, opt => opt.Ignore())
            .ForMember(c => c.GroupType, opt => opt.MapFrom(c => c.GlobalObjectTypeID));
    }
}
