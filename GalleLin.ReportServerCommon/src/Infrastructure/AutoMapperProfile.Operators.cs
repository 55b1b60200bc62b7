/*
 * Registers the AutoMapper maps that turn data-provider records for operators, image-verification
 * settings and doors, cardholder fields, operator levels and level rights into web-service models,
 * with reverse maps for operators, doors and cardholder fields. Each map spells out the members it
 * fills or ignores, and AutoMapper's name matching fills the rest. The maps exist only after this
 * method has run while the profile is being configured.
 */
using AutoMapper;
using GalleLin.ClientCommon.WebServiceModels;
using WebServiceModel = GalleLin.ClientCommon.WebServiceModels;
using DataProviderModels = GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;

namespace GalleLin.ReportServerCommon.Infrastructure
{
    public partial class AutoMapperProfile : Profile
    {
        private void CreateOperatorMaps()
        {
            #region EventMonitor
            // Every ignored member stays at the destination's default. Listing it also keeps
            // AutoMapper's configuration validation from reporting it as unmapped. ObjectTypeID is
            // always the constant ObjectType.Operator, whatever the source holds.
            CreateMap<DataProviderModels.Operator, ClientCommon.WebServiceModels.Operator>()
                .ForMember(d => d.Description, opt => opt.Ignore())
                .ForMember(d => d.ID, opt => opt.Ignore())
                .ForMember(d => d.Groups, opt => opt.Ignore())
                .ForMember(d => d.Thumbnail, opt => opt.Ignore())
                .ForMember(d => d.HardwareType, opt => opt.Ignore())
                .ForMember(d => d.CHUID, opt => opt.Ignore())
                .ForMember(d => d.OperatorID, opt => opt.Ignore())
                .ForMember(d => d.ObjectTypeID, opt => opt.MapFrom(s => ObjectType.Operator))
                .ForMember(d => d.IsActive, opt => opt.Ignore())
                .ForMember(d => d.Parent, opt => opt.Ignore())
                .ForMember(d => d.IsAssignedToImage, opt => opt.Ignore())
                .ForMember(d => d.Name, opt => opt.MapFrom(s => s.Name))
                .ForMember(d => d.Parameters, opt => opt.Ignore())
                .ForMember(d => d.Filters, opt => opt.Ignore())
                .ForMember(d => d.IsSecondTfa, opt => opt.MapFrom(s => s.TFA_Secret != null));
            // Inside these ForPath lambdas the parameter named d is the web-service source object,
            // not the destination. Members not listed here are mapped by name convention.
            CreateMap<WebServiceModel.Operator, DataProviderModels.Operator>()
                .ForPath(d => d.Name, opt =>
                {
                    opt.MapFrom(d => d.Name);
                })
                .ForPath(d => d.MaxThreatLevel, opt =>
                {
                    opt.MapFrom(d => d.MaxThreatLevel);
                })
                .ForPath(d => d.OperatorFilterID, opt =>
                {
                    opt.MapFrom(d => d.OperatorFilterID);
                })
                .ForPath(d => d.PrimaryEmail, opt =>
                {
                    // A null address becomes an empty string, so records written through this map
                    // never carry a null PrimaryEmail or SecondaryEmail.
                    opt.MapFrom(d => d.PrimaryEmail ?? string.Empty);
                })
                .ForPath(d => d.SecondaryEmail, opt =>
                {
                    opt.MapFrom(d => d.SecondaryEmail ?? string.Empty);
                });
            
            // ImageVerificationDoors is ignored, so the door list is not filled here even though a
            // door map is defined just below. Members not listed are filled by name convention.
            CreateMap<DataProviderModels.OperatorImageVerificationSetting, ClientCommon.WebServiceModels.ImageVerificationSettings>()
                .ForMember(d => d.ImageVerificationDoors, opt => opt.Ignore())
                .ForMember(d => d.ConfiguredDate, opt => opt.Ignore())
                .ForMember(d => d.IgnoreCaseSensitivity, opt => opt.Ignore())
                .ForMember(d => d.IsRead, opt => opt.Ignore())
                .ForMember(d => d.IsWrite, opt => opt.Ignore())
                .ForMember(d => d.Events, opt => opt.Ignore())

                .ForMember(d => d.RequireUCCompare, opt => opt.Ignore())
                .ForMember(d => d.FaceOneToNCompare, opt => opt.Ignore()); 

            CreateMap<DataProviderModels.ImageVerificationDoor, ClientCommon.WebServiceModels.ImageVerificationDoor>()
                .ForMember(d => d.DoorID, opt =>
                {
                    opt.MapFrom(s => s.DoorID);
                })
                .ForMember(d => d.HardwareType, opt =>
                {
                    // The source carries the hardware type under HardwareTypeID while the web
                    // model calls it HardwareType. The reverse map below maps it back the same
                    // way.
                    opt.MapFrom(s => s.HardwareTypeID);
                });

            // Only ObjectID and HardwareTypeID are set explicitly. Every other member, DoorID
            // included, depends on matching names.
            CreateMap<ClientCommon.WebServiceModels.ImageVerificationDoor, DataProviderModels.ImageVerificationDoor>()
                .ForPath(d => d.ObjectID, opt =>
                {
                    opt.MapFrom(d => d.ObjectID);
                })
                .ForPath(d => d.HardwareTypeID, opt =>
                {
                    opt.MapFrom(d => d.HardwareType);
                });

            // The web model's Name is the display name, and the default name becomes
            // FieldTypeLanguageString. Description is left unset.
            CreateMap<DataProviderModels.CardholderFieldName, ClientCommon.WebServiceModels.CardholderField>()
                .ForMember(d => d.Name, opt => opt.MapFrom(s => s.DisplayFieldName))
                .ForMember(d => d.FieldType, opt => opt.MapFrom(s => s.FieldTypeID))
                .ForMember(d => d.FieldTypeLanguageString, opt => opt.MapFrom(s => s.DefaultFieldName))
                .ForMember(d => d.HardwareType, opt => opt.Ignore())
                .ForMember(d => d.Description, opt => opt.Ignore())
                .ForMember(d => d.ObjectTypeID, opt => opt.Ignore())
                .ForMember(d => d.ID, opt => opt.Ignore())
                .ForMember(d => d.IsDefaultField, opt => opt.Ignore())
                .ForMember(d => d.Parent, opt => opt.Ignore())
                .ForMember(d => d.IsAssignedToImage, opt => opt.Ignore())
                .ForMember(d => d.NotesCount, opt => opt.Ignore());
            

            // DefaultFieldName is taken from Description rather than FieldTypeLanguageString.
            // Because of that, mapping a field out and back does not restore the original default
            // name unless the caller has set Description.
            CreateMap<ClientCommon.WebServiceModels.CardholderField, DataProviderModels.CardholderFieldName>()
                .ForPath(d => d.FieldTypeID, opt => opt.MapFrom(d => d.FieldType))
                .ForPath(d => d.DefaultFieldName, opt => opt.MapFrom(d => d.Description))
                .ForPath(d => d.DisplayFieldName, opt => opt.MapFrom(d => d.Name));
            #endregion

            // Groups, AllowedReports and ReportCategoryList are left at their defaults. Any
            // remaining same-named members, such as a name, map by convention.
            CreateMap<DataProviderModels.OperatorLevel, ClientCommon.WebServiceModels.OperatorLevel>()
                .ForMember(d => d.Groups, opt => opt.Ignore())
                .ForMember(d => d.HardwareType, opt => opt.Ignore())
                .ForMember(d => d.Description, opt => opt.Ignore())
                .ForMember(d => d.ID, opt => opt.Ignore())
                .ForMember(d => d.ObjectTypeID, opt => opt.Ignore())
                .ForMember(d => d.IsAssignedToImage, opt => opt.Ignore())
                .ForMember(d => d.IsActive, opt => opt.Ignore())
                .ForMember(d => d.Parent, opt => opt.Ignore())
                .ForMember(d => d.AllowedReports, opt => opt.Ignore())
                .ForMember(d => d.ReportCategoryList, opt => opt.Ignore());
            // RightID and UIInterfaceID are copied as-is, while HardwareType and ObjectName stay
            // at their defaults.
            CreateMap<DataProviderModels.OperatorLevelRight, ClientCommon.WebServiceModels.UserRight>()
                .ForMember(d => d.RightID, opt => opt.MapFrom(s => s.RightID))
                .ForMember(d => d.UIInterfaceID, opt => opt.MapFrom(s => s.UIInterfaceID))
                .ForMember(d => d.HardwareType, opt => opt.Ignore())
                .ForMember(d => d.ObjectName, opt => opt.Ignore());
        }
    }
}
