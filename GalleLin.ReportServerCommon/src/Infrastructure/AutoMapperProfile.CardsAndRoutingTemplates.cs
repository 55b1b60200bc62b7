/*
 * Registers AutoMapper maps between the data provider's MillenniumNet models and the client web
 * service models for cardholders, cards, card access levels and alarm routing templates. Each
 * private method adds its maps to this profile through CreateMap, so its maps exist only once that
 * method has run while the profile is being configured. Most cardholder maps are two-way:
 * ReverseMap builds the model-to-data direction, and ForPath spells out the renamed members for
 * that reverse trip.
 */
using AutoMapper;
using System;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
using AlarmEventDefinition = GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using Cardholders = GalleLin.ClientCommon.WebServiceModels.Cardholders;

namespace GalleLin.ReportServerCommon.Infrastructure
{
    public partial class AutoMapperProfile : Profile
    {
        /// <summary>
        /// Builds four cardholder-related maps, each with a reverse direction so data can flow back
        /// from the client models to the provider models.
        /// </summary>
        private void Cardholders()
        {
            // Maps a custom field value onto the generic BaseHardwareClass shape, with FieldID
            // becoming ID and Value becoming Name. For example, FieldID 7 with Value "Blue"
            // becomes ID 7 and Name "Blue", and the reverse paths turn it back into FieldID 7 and
            // Value "Blue".
            CreateMap<DataProvider.Models.MillenniumNet.CardholderCustomFieldData, BaseHardwareClass>()
                .ForMember(opt => opt.ID, s => s.MapFrom(c => c.FieldID))
                .ForMember(opt => opt.Name, s => s.MapFrom(c => c.Value))
                .ReverseMap()
                .ForPath(opt => opt.Value, s => s.MapFrom(c => c.Name))
                .ForPath(opt => opt.FieldID, s => s.MapFrom(c => c.ID));

            // Ignores the client-side selection, hardware and ownership members, which have no
            // source on the provider model. Every other member matches by name, and the reverse
            // map has no renames.
            CreateMap<DataProvider.Models.MillenniumNet.CardholderCustomField, Cardholders.CardholderCustomField>()
                .ForMember(opt => opt.IsSelected, opt2 => opt2.Ignore())
                .ForMember(opt => opt.HardwareType, opt2 => opt2.Ignore())
                .ForMember(opt => opt.HardwareIndexNr, opt2 => opt2.Ignore())
                .ForMember(opt => opt.OwnerClass, opt2 => opt2.Ignore())
                .ForMember(opt => opt.ObjectType, opt2 => opt2.Ignore())
                .ForMember(opt => opt.IsInherited, opt2 => opt2.Ignore())
                .ForMember(opt => opt.Owner, opt2 => opt2.Ignore())
                .ReverseMap();

            // Renames PrintedNumber to PrintedCardNumber and AssaAbloyUserFlag to
            // AssaAbloyCardUserFlag, and the ForPath calls after ReverseMap restore both names
            // going back. ID, Name, the access level list and the client editing members are
            // ignored, so this map leaves them at whatever the destination already holds.
            CreateMap<DataProvider.Models.MillenniumNet.Card, Cardholders.Card>()
                .ForMember(opt => opt.IsSelected, opt2 => opt2.Ignore())
                .ForMember(opt => opt.Index, opt2 => opt2.Ignore())
                .ForMember(opt => opt.Cy, opt2 => opt2.Ignore())
                .ForMember(opt => opt.ModifiedBy, opt2 => opt2.Ignore())
                .ForMember(opt => opt.PrintedCardNumber, opt => opt.MapFrom(c => c.PrintedNumber))
                .ForMember(opt => opt.HardwareType, opt2 => opt2.Ignore())
                .ForMember(opt => opt.HardwareIndexNr, opt2 => opt2.Ignore())
                .ForMember(opt => opt.OwnerClass, opt2 => opt2.Ignore())
                .ForMember(opt => opt.ObjectType, opt2 => opt2.Ignore())
                .ForMember(opt => opt.IsInherited, opt2 => opt2.Ignore())
                .ForMember(opt => opt.Owner, opt2 => opt2.Ignore())
                .ForMember(opt => opt.AssaAbloyCardUserFlag, opt => opt.MapFrom(c => c.AssaAbloyUserFlag))
                .ForMember(opt => opt.CardAccessLevel_List, opt2 => opt2.Ignore())
                .ForMember(opt => opt.IgnoreSelectedItemsChange, opt2 => opt2.Ignore())
                .ForMember(opt => opt.ID, opt2 => opt2.Ignore())
                .ForMember(opt => opt.Name, opt2 => opt2.Ignore())
                .ForMember(opt => opt.DeletedAtClient, opt2 => opt2.Ignore())
                .ForMember(opt => opt.EditMode, opt2 => opt2.Ignore())
                .ForMember(opt => opt.ValidationFunc, opt2 => opt2.Ignore())
                .ReverseMap()
                .ForPath(opt => opt.PrintedNumber, s => s.MapFrom(c => c.PrintedCardNumber))
                .ForPath(opt => opt.AssaAbloyUserFlag, s => s.MapFrom(c => c.AssaAbloyCardUserFlag));

            // Converts the provider's ActivationTime and ExpirationTime into the client's
            // ActivationDate and ExpirationDate, and back again through the reverse paths.
            // ReportingOwner, HasPairedAccesLevel and the other client-only members are ignored.
            CreateMap<DataProvider.Models.MillenniumNet.CardAccessLevel, Cardholders.CardAccessLevel>()
                .ForMember(opt => opt.IsSelected, opt2 => opt2.Ignore())
                .ForMember(opt => opt.Cy, opt2 => opt2.Ignore())
                .ForMember(opt => opt.ActivationDate, s => s.MapFrom(c => c.ActivationTime))
                .ForMember(opt => opt.ExpirationDate, s => s.MapFrom(c => c.ExpirationTime))
                .ForMember(opt => opt.HardwareType, opt2 => opt2.Ignore())
                .ForMember(opt => opt.HardwareIndexNr, opt2 => opt2.Ignore())
                .ForMember(opt => opt.OwnerClass, opt2 => opt2.Ignore())
                .ForMember(opt => opt.ObjectType, opt2 => opt2.Ignore())
                .ForMember(opt => opt.IsInherited, opt2 => opt2.Ignore())
                .ForMember(opt => opt.ReportingOwner, opt2 => opt2.Ignore())
                .ForMember(opt => opt.Owner, opt2 => opt2.Ignore())
                .ForMember(opt => opt.HasPairedAccesLevel, opt2 => opt2.Ignore())
                .ForMember(opt => opt.IgnoreSelectedItemsChange, opt2 => opt2.Ignore())
                .ReverseMap()
                .ForPath(opt => opt.ActivationTime, s => s.MapFrom(c => c.ActivationDate))
                .ForPath(opt => opt.ExpirationTime, s => s.MapFrom(c => c.ExpirationDate));
        }

        /// <summary>
        /// Both maps here are one-way, from provider model to client model, because neither calls
        /// ReverseMap.
        /// </summary>
        private void AlarmEventDefinition()
        {
            // ObjectType does not come from the source: it is always set to
            // ObjectType.RoutingTemplate. RoutingTemplateTarget_List is ignored, so this map never
            // fills the target list from the source.
            CreateMap<DataProvider.Models.MillenniumNet.RoutingTemplate, AlarmEventDefinition.RoutingTemplate>()
                .ForMember(opt => opt.IsSelected, opt2 => opt2.Ignore())
                .ForMember(opt => opt.Cy, opt2 => opt2.Ignore())
                .ForMember(opt => opt.HardwareType, opt2 => opt2.Ignore())
                .ForMember(opt => opt.OwnerClass, opt2 => opt2.Ignore())
                .ForMember(opt => opt.ObjectType, opt2 => opt2.MapFrom(s => ObjectType.RoutingTemplate))
                .ForMember(opt => opt.IsInherited, opt2 => opt2.Ignore())
                .ForMember(opt => opt.Owner, opt2 => opt2.Ignore())
                .ForMember(opt => opt.RoutingTemplateTarget_List, opt2 => opt2.Ignore());


            // Only RoutingLevel is configured, taking its value from RoutingLevelID. Every other
            // member of the target maps by matching name.
            CreateMap<DataProvider.Models.MillenniumNet.RoutingTemplatesTarget, AlarmEventDefinition.RoutingTemplateTarget>()
                .ForMember(opt => opt.RoutingLevel, opt2 => opt2.MapFrom(c => c.RoutingLevelID));
        }
    }
}
