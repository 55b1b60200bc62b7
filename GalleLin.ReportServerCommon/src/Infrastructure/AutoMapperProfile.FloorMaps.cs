/*
 * Registers AutoMapper maps between data-provider models and client web-service models for floor
 * maps, their items and item images, access-level objects, card view settings and dashboard card
 * statistics. Each map pairs differently named type and ID members and leaves client-only members,
 * such as selection, change tracking, base object and path data, unmapped. Item and image maps are
 * declared in both directions, while the card view settings map gets its reverse direction through
 * ReverseMap.
 */
using AutoMapper;
using GalleLin.ClientCommon;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using DataProvider = GalleLin.DataProvider.Models.MillenniumNet;
using Reports = GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using StatisticsDTO = GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using FloorMapDTO = GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.ClientCommon.WebServiceModels.Settings;

namespace GalleLin.ReportServerCommon.Infrastructure
{
    public partial class AutoMapperProfile : Profile
    {
        /// <summary>
        /// Only declares maps; nothing is converted until a mapper built from this profile is used.
        /// </summary>
        private void CreateFloorMapMaps()
        {

            // The source carries no hardware or object type, so both are set to the fixed values
            // Cards and AccessLevel for every mapped object, and the UI-state members are left at
            // their defaults.
            CreateMap<ObjectForAccessLevel, GalleLin.ClientCommon.WebServiceModels.SystemAdministration.ObjectForAccessLevel>()
                .ForMember(c => c.HardwareType, x => x.MapFrom(_ => HardwareType.Cards))
                .ForMember(c => c.SubPath, x => x.Ignore())
                .ForMember(c => c.TranslatedName, x => x.Ignore())
                .ForMember(c => c.IsSelected, x => x.Ignore())
                .ForMember(c => c.BaseObject, x => x.Ignore())
                .ForMember(c => c.IsAltered, x => x.Ignore())
                .ForMember(c => c.ObjectType, x => x.MapFrom(_ => ObjectType.AccessLevel));
            
            
            // Only client-side state members are ignored, so all other destination members are
            // filled by AutoMapper's same-name matching.
            CreateMap<GalleLin.DataProvider.Models.MillenniumNet.FloorMap, GalleLin.ClientCommon.WebServiceModels.Maps.FloorMap>()
                .ForMember(c => c.ObjectType, x => x.Ignore())
                .ForMember(c => c.HardwareType, x => x.Ignore())
                .ForMember(c => c.SubPath, x => x.Ignore())
                .ForMember(c => c.IsSelected, x => x.Ignore())
                .ForMember(c => c.BaseObject, x => x.Ignore())
                .ForMember(c => c.IsAltered, x => x.Ignore());
            
            // Items and LayoutServiceDto are ignored as well, so a result of this map has neither
            // set by it.
            CreateMap<GalleLin.DataProvider.Models.MillenniumNet.FloorMap, FloorMapDTO.FloorMapDetailed>()
                .ForMember(c => c.ObjectType, x => x.Ignore())
                .ForMember(c => c.HardwareType, x => x.Ignore())
                .ForMember(c => c.SubPath, x => x.Ignore())
                .ForMember(c => c.IsSelected, x => x.Ignore())
                .ForMember(c => c.BaseObject, x => x.Ignore())
                .ForMember(c => c.IsAltered, x => x.Ignore())
                .ForMember(c => c.LayoutServiceDto, x => x.Ignore())
                .ForMember(c => c.Items, x => x.Ignore());
                
            // The client's ObjectType and ItemType are written into the model's ObjectTypeID and
            // ItemTypeID, and AutoMapper converts between the two member types.
            CreateMap<FloorMapDTO.FloorMapItem, GalleLin.DataProvider.Models.MillenniumNet.FloorMapItem>()
                .ForPath(d => d.ObjectTypeID, opt => opt.MapFrom(d => d.ObjectType))
                .ForPath(d => d.ItemTypeID, opt => opt.MapFrom(d => d.ItemType));

            // Images and State are ignored here, so an item read from the model comes back without
            // images or state.
            CreateMap<GalleLin.DataProvider.Models.MillenniumNet.FloorMapItem, FloorMapDTO.FloorMapItem>()
                .ForMember(c => c.ObjectType, x => x.MapFrom(c => c.ObjectTypeID))
                .ForMember(c => c.ItemType, x => x.MapFrom(c => c.ItemTypeID))
                .ForMember(c => c.Images, x => x.Ignore())
                .ForMember(c => c.BaseObject, x => x.Ignore())
                .ForMember(c => c.IsAltered, x => x.Ignore())
                .ForMember(c => c.IsSelected, x => x.Ignore())
                .ForMember(c => c.State, x => x.Ignore());

            // ImageType is the only member renamed on the way into the model; the rest match by
            // name.
            CreateMap<FloorMapDTO.FloorMapItemImage, GalleLin.DataProvider.Models.MillenniumNet.FloorMapItemImage>()
                .ForPath(d => d.ImageTypeID, opt => opt.MapFrom(d => d.ImageType));

            // Image is ignored, so only the image type ID and same-named members come across to
            // the client.
            CreateMap<GalleLin.DataProvider.Models.MillenniumNet.FloorMapItemImage, FloorMapDTO.FloorMapItemImage>()
                .ForMember(c => c.ImageType, x => x.MapFrom(c => c.ImageTypeID))
                .ForMember(c => c.BaseObject, x => x.Ignore())
                .ForMember(c => c.Image, x => x.Ignore())
                .ForMember(c => c.IsAltered, x => x.Ignore());

            // Forward, string.Join gets a one-element array, so each result is the source value's
            // string form with no separator inserted, and a null value gives an empty string.
            // ReverseMap builds the opposite map, whose ForPath calls comma-join the client-side
            // values, so two values 3 and 7 become "3,7".
            CreateMap<GalleLin.DataProvider.Models.MillenniumNet.CardsViewConfig, GalleLin.ClientCommon.WebServiceModels.Settings.CardsViewConfig>()
                .ForMember(c => c.HardwareType, x => x.Ignore())
                .ForMember(c => c.BaseObject, x => x.Ignore())
                .ForMember(c => c.IsSelected, x => x.Ignore())
                .ForMember(c => c.AccessLevels, x => x.MapFrom(d => string.Join(",", new object[] { d.AccessLevels })))
                .ForMember(c => c.CardNumbers, x => x.MapFrom(d => string.Join(",", new object[] { d.CardNumbers })))
                .ForMember(c => c.Statuses, x => x.Ignore())
                .ForMember(c => c.ObjectIDs, x => x.Ignore())
                .ForMember(c => c.AccessGroups, x => x.Ignore())
                .ForMember(c => c.SubPath, x => x.Ignore())
                .ForMember(c => c.TranslatedName, x => x.Ignore())
                .ForMember(c => c.ObjectType, x => x.Ignore())
                .ForMember(c => c.BMP3Options, x => x.Ignore())
                .ForMember(c => c.WO3Options, x => x.Ignore())
                .ForMember(c => c.BIO3Options, x => x.Ignore())
                .ForMember(c => c.IsAltered, x => x.Ignore())
                .ReverseMap()
                .ForPath(d => d.AccessLevels, opt => opt.MapFrom(d => string.Join(",", d.AccessLevels)))
                .ForPath(d => d.CardNumbers, opt => opt.MapFrom(d => string.Join(",", d.CardNumbers)));

            // Card counts are copied member for member, while EventTime is ignored and stays at
            // its default.
            CreateMap<DashboardCardDetail, StatisticsDTO.DashboardCardStatistics>()
               .ForMember(c => c.DatabaseCards, x => x.MapFrom(c => c.DatabaseCards))
                .ForMember(c => c.HardwareCards, x => x.MapFrom(c => c.HardwareCards))
                .ForMember(c => c.EventTime, x => x.Ignore());
        }

    }
}
