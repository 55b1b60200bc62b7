/*
 * Registers AutoMapper maps between the data-provider records for access levels, group objects and
 * cardholder custom fields and their web-service model counterparts, as one private step of the
 * partial profile class. Most maps copy numeric ID columns into differently named or enum-typed
 * members. They mark every model member the record cannot supply as ignored, so AutoMapper's
 * configuration check does not report it as unmapped. ReverseMap with ForPath sends the renamed
 * values back when a model is mapped onto a record. Nothing here reads data; the maps take effect
 * only once the profile is part of a mapper configuration.
 */
using AutoMapper;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common.AssaAbloy;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using Cardholder = GalleLin.DataProvider.Models.MillenniumNet.Cardholder;
using CardholderBase = GalleLin.ClientCommon.WebServiceModels.Cardholders.CardholderBase;

namespace GalleLin.ReportServerCommon.Infrastructure
{
    public partial class AutoMapperProfile : Profile
    {   
        /// <exclude/>
        private void CreateAccessLevelMaps()
        {
            // The stored lock type ID is an AccessLevelType, and any number outside
            // the enum becomes an unnamed enum value instead of failing. The reverse map converts
            // the enum back to its number.
            CreateMap<GalleLin.DataProvider.Models.MillenniumNet.AccessLevel, GalleLin.ClientCommon.WebServiceModels.SystemAdministration.AccessLevel>()
              .ForMember(o => o.AssaAbloyAccessLevelType, opt => opt.MapFrom(s => s.AssaAbloyAccessLevelTypeID))
              .ReverseMap()
              .ForPath(o => o.AssaAbloyAccessLevelTypeID, opt => opt.MapFrom(s => s.AssaAbloyAccessLevelType));

            // The object and hardware type IDs are enum-typed in the same way. The names
            // and the global hardware type are left at their defaults, since this map never fills
            // them.
            CreateMap<GalleLin.DataProvider.Models.MillenniumNet.AccessLevelObject, GalleLin.ClientCommon.WebServiceModels.SystemAdministration.AccessLevelObject>()
               .ForMember(o => o.AccessLevelObjectType, opt => opt.MapFrom(c => c.ObjectTypeID))
               .ForMember(o => o.HardwareType, opt => opt.MapFrom(c => c.HardwareTypeID))
               .ForMember(o => o.GlobalHardwareType, opt => opt.Ignore())
               .ForMember(o => o.ObjectName, opt => opt.Ignore())
               .ForMember(o => o.HardwareName, opt => opt.Ignore())
               .ReverseMap()
               .ForPath(o => o.HardwareTypeID, opt => opt.MapFrom(s => s.HardwareType))
               .ForPath(o => o.ObjectTypeID, opt => opt.MapFrom(s => s.AccessLevelObjectType));

            // Turns a group object into generic hardware: ObjectID becomes ID, and the hardware
            // and object type IDs become the enum-typed HardwareType and ObjectType. For example,
            // a GroupObject with ObjectID 12 yields a BaseHardwareClass whose ID is 12. Name,
            // parent, port and IO members stay at their defaults. The reverse direction restores
            // ObjectID from ID and turns the enums back into their numbers. It ignores ParentID,
            // so mapping a model onto an existing record leaves that record's ParentID as it was.
            CreateMap<GroupObject, BaseHardwareClass>()
              .ForMember(o => o.ID, opt => opt.MapFrom(s => s.ObjectID))
              .ForMember(o => o.HardwareType, opt => opt.MapFrom(s => s.HardwareTypeID))
              .ForMember(o => o.ObjectType, opt => opt.MapFrom(s => s.ObjectTypeID))
              .ForMember(o => o.Name, opt => opt.Ignore())
              .ForMember(o => o.PortAttributes, opt => opt.Ignore())
              .ForMember(o => o.ParentID, opt => opt.Ignore())
              .ForMember(o => o.HavePortAttributes, opt => opt.Ignore())
              .ForMember(o => o.IOProps, opt => opt.Ignore())
              .ForMember(o => o.IsAuthorized, opt => opt.Ignore())
              .ForMember(o => o.Parent, opt => opt.Ignore())
              .ReverseMap()
              .ForPath(o => o.ObjectID, opt => opt.MapFrom(c => c.ID))
              .ForPath(o => o.ObjectTypeID, opt => opt.MapFrom(c => c.ObjectType))
              .ForPath(o => o.HardwareTypeID, opt => opt.MapFrom(c => c.HardwareType))
              .ForPath(o => o.ParentID, opt => opt.Ignore());

            // Same shape as the map above, but this model also has its own ObjectID member. That
            // member is ignored so AutoMapper's name matching does not fill it from
            // GroupObject.ObjectID. Only ID carries the object's identity, and on the way back the
            // record's ObjectID comes from ID, not from the model's ObjectID.
            CreateMap<GroupObject, BaseHardwareOnControllerClass>()
              .ForMember(o => o.ID, opt => opt.MapFrom(s => s.ObjectID))
              .ForMember(o => o.HardwareType, opt => opt.MapFrom(s => s.HardwareTypeID))
              .ForMember(o => o.ObjectType, opt => opt.MapFrom(s => s.ObjectTypeID))
              .ForMember(o => o.ObjectID, opt => opt.Ignore())
              .ForMember(o => o.Name, opt => opt.Ignore())
              .ForMember(o => o.PortAttributes, opt => opt.Ignore())
              .ForMember(o => o.ParentID, opt => opt.Ignore())
              .ForMember(o => o.IOProps, opt => opt.Ignore())
              .ForMember(o => o.IsAuthorized, opt => opt.Ignore())
              .ForMember(o => o.Parent, opt => opt.Ignore())
              .ForMember(o => o.HavePortAttributes, opt => opt.Ignore())
              .ReverseMap()
              .ForPath(o => o.ObjectID, opt => opt.MapFrom(c => c.ID))
              .ForPath(o => o.ObjectTypeID, opt => opt.MapFrom(c => c.ObjectType))
              .ForPath(o => o.HardwareTypeID, opt => opt.MapFrom(c => c.HardwareType))
              .ForPath(o => o.ParentID, opt => opt.Ignore());



            //CardHolder BaseClasses
            CreateMap<Cardholder, CardholderBase>()
                .ForMember(o => o.Name, opt => opt.Ignore())
                .ForMember(o => o.ID, opt => opt.Ignore())
                .ForMember(o => o.PortAttributes, opt => opt.Ignore())
                .ForMember(o => o.HardwareType, opt => opt.Ignore())
                .ForMember(o => o.ParentID, opt => opt.Ignore())
                .ForMember(o => o.ObjectType, opt => opt.MapFrom(s => GalleLin.Common.ObjectType.Cardholder))
                .ForMember(o => o.IsAuthorized, opt => opt.Ignore())
                .ForMember(o => o.Parent, opt => opt.Ignore())
                .ForMember(o => o.HavePortAttributes, opt => opt.Ignore())
                .ForMember(o => o.IOProps, opt => opt.Ignore())
                .ForMember(o => o.ToString, opt => opt.Ignore())
                .ReverseMap();


            // One-way only, with no ReverseMap, so a BaseHardwareClass cannot be mapped back into
            // custom field data with this configuration. Identity, type, name, parent and
            // authorization members stay at their defaults, including ObjectType, which here is
            // not set to a fixed value the way the cardholder map sets it. Members outside the
            // ignored list, such as PortAttributes and ParentID, are left to AutoMapper's default
            // matching by name.
            CreateMap<CardholderCustomFieldData, GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass>()
                .ForMember(o => o.Name, opt => opt.Ignore())
                .ForMember(o => o.HardwareType, opt => opt.Ignore())
                .ForMember(o => o.ID, opt => opt.Ignore())
                .ForMember(o => o.ObjectType, opt => opt.Ignore())
                .ForMember(o => o.IsAuthorized, opt => opt.Ignore())
                .ForMember(o => o.Parent, opt => opt.Ignore())
                .ForMember(o => o.HavePortAttributes, opt => opt.Ignore())
                .ForMember(o => o.IOProps, opt => opt.Ignore());
        }
    }
}
