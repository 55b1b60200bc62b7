/*
 * Registers AutoMapper maps that turn alarm and event definition records from the data-provider
 * models into the web service models, and back again for two of them. The method sits in one part
 * of the partial AutoMapperProfile and only adds maps to the profile; nothing here runs a mapping.
 * Most maps ignore the same group of destination members (HardwareTypeID, OriginatorID,
 * ObjectGuid, ObjectTypeID, IsNew, Source, IsSaved). Those members keep whatever value the
 * destination object already holds instead of being filled by name matching. Where source and
 * destination names differ, explicit MapFrom calls link them.
 */
using AutoMapper;

using GalleLin.Common;
using GalleLin.ReportServerCommon.Infrastructure;
using GalleLin.DataProvider.Models.MillenniumNet;


namespace GalleLin.ReportServerCommon.Infrastructure
{
    public partial class AutoMapperProfile : Profile
    {
        /// <summary>
        /// The routing-target map copies the one source RoutingLevel into both RoutingLevel and
        /// RoutingLevelID, so the two match after mapping. The ack-message map and the event
        /// definition map are the two that use ReverseMap. Ignores placed before ReverseMap apply
        /// only to the forward direction. Settings placed after it apply only to the reverse one,
        /// as with Description here, which is mapped through ForPath.
        /// </summary>
        private void CreateAlarmEventDefinitionMaps()
        {
            // Compare with Database table [RoutingTemplate_Target]
            CreateMap<ClientCommon.WebServiceModels.AlarmEventDefinition.RoutingTemplateTarget, DataProvider.Models.MillenniumNet.RoutingTemplatesTarget>()
                .ForPath(c => c.RoutingLevel, opt => opt.MapFrom(c => c.RoutingLevel))
                .ForPath(c => c.RoutingLevelID, opt => opt.MapFrom(c => c.RoutingLevel));

            // Compare with Database table [AckMessage] 
            CreateMap<DataProvider.Models.MillenniumNet.AlarmAckMessage, ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmAckMessage>()
                .ForMember(s => s.Message, opt => opt.MapFrom(s => s.Message))
                .ForMember(s => s.HardwareTypeID, opt => opt.Ignore())
                .ForMember(s => s.OriginatorID, opt => opt.Ignore())
                .ForMember(s => s.ObjectGuid, opt => opt.Ignore())
                .ForMember(s => s.ObjectTypeID, opt => opt.Ignore())
                .ForMember(s => s.IsNew, opt => opt.Ignore())
                .ForMember(s => s.Source, opt => opt.Ignore())
                .ForMember(s => s.IsSaved, opt => opt.Ignore())

                .ReverseMap()
                .ForPath(c => c.Description, opt => opt.MapFrom(c => c.Description))
                ;

            // Compare with Database table [AcknowledgementTemplate] 
            CreateMap<DataProvider.Models.MillenniumNet.AcknowledgementTemplate, ClientCommon.WebServiceModels.AlarmEventDefinition.AcknowledgementTemplate>()
                .ForMember(c => c.SetStateName, opt => opt.Ignore())
                .ForMember(c => c.HardwareTypeID, opt => opt.Ignore())
                .ForMember(c => c.OriginatorID, opt => opt.Ignore())
                .ForMember(c => c.ObjectGuid, opt => opt.Ignore())
                .ForMember(c => c.ObjectTypeID, opt => opt.Ignore())
                .ForMember(c => c.IsNew, opt => opt.Ignore())
                .ForMember(c => c.Source, opt => opt.Ignore())
                .ForMember(c => c.IsSaved, opt => opt.Ignore());

            // Alarm sounds map in one direction only. SpecifiedCategory is ignored along with the
            // shared members, so it keeps the value the destination already holds.
            CreateMap<DataProvider.Models.MillenniumNet.AlarmSound, ClientCommon.WebServiceModels.AlarmEventDefinition.AlarmSound>()
                .ForMember(c => c.SpecifiedCategory, opt => opt.Ignore())
                .ForMember(c => c.HardwareTypeID, opt => opt.Ignore())
                .ForMember(c => c.OriginatorID, opt => opt.Ignore())
                .ForMember(c => c.ObjectGuid, opt => opt.Ignore())
                .ForMember(c => c.ObjectTypeID, opt => opt.Ignore())
                .ForMember(c => c.IsNew, opt => opt.Ignore())
                .ForMember(c => c.Source, opt => opt.Ignore())
                .ForMember(c => c.IsSaved, opt => opt.Ignore());

            // Operator event filters also ignore Filters, so mapping leaves that member untouched.
            // The event definition map builds Key from two values: type 5 and category 2 give a
            // key holding EventTypeID 5 and EventCategoryID 2. It also feeds each source member
            // ending in ID into the matching member without the suffix. The web model's
            // ObjectTypeID takes InputObjectTypeID, while ObjectType takes ObjectTypeID. Its
            // reverse direction ignores IsDisplayedInEventsList. The closing self-map marks every
            // member for explicit expansion, so queryable projections include a member only when
            // the caller names it.
            CreateMap<DataProvider.Models.MillenniumNet.OperatorEventFilter, ClientCommon.WebServiceModels.SystemAdministration.OperatorEventFilter>()
                .ForMember(c => c.Filters, opt => opt.Ignore())
                .ForMember(c => c.HardwareTypeID, opt => opt.Ignore())
                .ForMember(c => c.OriginatorID, opt => opt.Ignore())
                .ForMember(c => c.ObjectGuid, opt => opt.Ignore())
                .ForMember(c => c.ObjectTypeID, opt => opt.Ignore())
                .ForMember(c => c.IsNew, opt => opt.Ignore())
                .ForMember(c => c.Source, opt => opt.Ignore())
                .ForMember(c => c.IsSaved, opt => opt.Ignore());

            // Compare with Database table [Event_Type_Definition] 
            CreateMap<DataProvider.Models.MillenniumNet.AlarmEventDefinition, ClientCommon.WebServiceModels.SystemAdministration.AlarmEventDefinition>()
                .ForMember(c => c.Key, opt => opt.MapFrom(c => new ClientCommon.WebServiceModels.Settings.AlarmEventKey
                {
                    EventTypeID = c.EventTypeID,
                    EventCategoryID = c.EventCategoryID
                }))
                .ForMember(c => c.IsSaved, opt => opt.Ignore())
                .ForMember(c => c.Category, opt => opt.Ignore())
                .ForMember(c => c.OutputObjectType, opt => opt.MapFrom(c => c.OutputObjectTypeID))
                .ForMember(c => c.OutputCommand, opt => opt.MapFrom(c => c.OutputCommandID))
                .ForMember(c => c.ObjectTypeID, opt => opt.MapFrom(c => c.InputObjectTypeID))
                .ForMember(c => c.InputCommand, opt => opt.MapFrom(c => c.InputCommandID))
                .ForMember(c => c.EventSourceObjectType, opt => opt.MapFrom(c => c.EventSourceObjectTypeID))
                .ForMember(c => c.Description, opt => opt.Ignore())
                .ForMember(c => c.HardwareTypeID, opt => opt.Ignore())
                .ForMember(c => c.ObjectGuid, opt => opt.Ignore())
                .ForMember(c => c.ObjectType, opt => opt.MapFrom(c => c.ObjectTypeID))
                .ForMember(c => c.IsNew, opt => opt.Ignore())
                .ReverseMap()
                .ForMember(c => c.IsDisplayedInEventsList, opt => opt.Ignore());

            // source
            CreateMap<AlarmEventDefinition, AlarmEventDefinition>()
                .ForAllMembers(opt => opt.ExplicitExpansion());

        }
    }

}
