/*
 * Registers AutoMapper maps that turn MillenniumNet data-provider Mercury records (readers,
 * outputs, inputs, input-output links, controllers, doors, elevators, elevator floors and regions)
 * into the client web-service Mercury models. Every map sets ObjectType to a constant for its
 * kind, and every map except the reader's also sets HardwareType to Mercury. Command and selection
 * members, and in some maps child collections, are ignored. Ignored members stay at whatever the
 * destination type initialises them to. The CreateMap calls only record configuration and take
 * effect when this profile is added to a MapperConfiguration.
 */
using AutoMapper;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;
using MercuryOutput = GalleLin.DataProvider.Models.MillenniumNet.MercuryOutput;
using MercuryInput = GalleLin.DataProvider.Models.MillenniumNet.MercuryInput;
using MercuryInputOutputLink = GalleLin.DataProvider.Models.MillenniumNet.MercuryInputOutputLink;
using MercuryDoor = GalleLin.DataProvider.Models.MillenniumNet.MercuryDoor;
using MercuryElevator = GalleLin.DataProvider.Models.MillenniumNet.MercuryElevator;
using MercuryElevatorFloor = GalleLin.DataProvider.Models.MillenniumNet.MercuryElevatorFloor;
using MercuryReader = GalleLin.DataProvider.Models.MillenniumNet.MercuryReader;
using MercuryRegion = GalleLin.DataProvider.Models.MillenniumNet.MercuryRegion;

namespace GalleLin.ReportServerCommon.Infrastructure
{
    /// <summary>
    ///     映射配置
    /// </summary>
    public partial class AutoMapperProfile : Profile
    {
        /// <summary>
        /// Adds the Mercury maps to this partial profile and returns nothing; each CreateMap here
        /// is independent, so their order does not matter.
        /// </summary>
        private void CreateMercuryMaps()
        {
            #region Mercury管理位置
            // The reader map never sets HardwareType explicitly, so any such destination member
            // falls back to AutoMapper's by-name matching; ChannelIdList is ignored and must be
            // filled by the caller if needed.
            CreateMap<MercuryReader, GalleLin.ClientCommon.WebServiceModels.Mercury.MercuryReader>()
           .ForMember(o => o.ObjectType, opt => opt.MapFrom(s => ObjectType.Mercury))
           .ForMember(o => o.IsChecked, opt => opt.Ignore())
           .ForMember(o => o.BaseCommand, opt => opt.Ignore())
           .ForMember(o => o.IsSelected, opt => opt.Ignore())
           .ForMember(o => o.ChannelIdList, opt => opt.Ignore());

            // Command and BaseCommand are ignored, as are IsChecked and IsSelected. Without
            // Ignore, configuration validation would report them as unmapped destination members.
            CreateMap<MercuryOutput, GalleLin.ClientCommon.WebServiceModels.Mercury.MercuryOutput>()
                .ForMember(o => o.HardwareType, c => c.MapFrom(c => HardwareType.Mercury))
               .ForMember(o => o.Command, opt => opt.Ignore())
               .ForMember(o => o.ObjectType, opt => opt.MapFrom(s => ObjectType.MercuryOutput))
               .ForMember(o => o.IsChecked, opt => opt.Ignore())
               .ForMember(o => o.BaseCommand, opt => opt.Ignore())
               .ForMember(o => o.IsSelected, opt => opt.Ignore());

            // MercuryInputOutputLinks is ignored, so a mapped input carries no links; the links
            // have their own map just below and must be mapped and attached separately.
            CreateMap<MercuryInput, GalleLin.ClientCommon.WebServiceModels.Mercury.MercuryInput>()
                 .ForMember(o => o.HardwareType, c => c.MapFrom(c => HardwareType.Mercury))
               .ForMember(o => o.Command, opt => opt.Ignore())
               .ForMember(o => o.ObjectType, opt => opt.MapFrom(s => ObjectType.MercuryInput))
               .ForMember(o => o.IsChecked, opt => opt.Ignore())
               .ForMember(o => o.BaseCommand, opt => opt.Ignore())
               .ForMember(o => o.IsSelected, opt => opt.Ignore())
               .ForMember(o=>o.MercuryInputOutputLinks,opt=>opt.Ignore());

            
            // This map runs both ways. Going forward, IsActivationTrigger feeds IsActivation, and
            // members with matching names copy across. ReverseMap adds the client-to-data
            // direction, and ForPath explicitly pairs IsActivation back onto IsActivationTrigger,
            // because the names differ and cannot be matched by name.
            CreateMap<MercuryInputOutputLink, ClientCommon.WebServiceModels.Mercury.MercuryInputOutputLink>().ForMember(o => o.IsActivation, c => c.MapFrom(c => c.IsActivationTrigger)).ReverseMap()
                .ForPath(o=>o.IsActivationTrigger,opt=>opt.MapFrom(c=>c.IsActivation));

            // The controller map tags HardwareType as Mercury and ObjectType as MercuryController.
            CreateMap<GalleLin.DataProvider.Models.MillenniumNet.MercuryController, GalleLin.ClientCommon.WebServiceModels.Mercury.MercuryController>()
                .ForMember(o => o.HardwareType, c => c.MapFrom(c => HardwareType.Mercury))
                .ForMember(o => o.ObjectType, opt => opt.MapFrom(s => ObjectType.MercuryController));

            // The door map follows the same pattern as the output map, with ObjectType fixed to
            // MercuryDoor.
            CreateMap<MercuryDoor, GalleLin.ClientCommon.WebServiceModels.Mercury.MercuryDoor>()
                 .ForMember(o => o.HardwareType, c => c.MapFrom(c => HardwareType.Mercury))
                .ForMember(o => o.Command, opt => opt.Ignore())
               .ForMember(o => o.ObjectType, opt => opt.MapFrom(s => ObjectType.MercuryDoor))
               .ForMember(o => o.IsChecked, opt => opt.Ignore())
               .ForMember(o => o.BaseCommand, opt => opt.Ignore())
               .ForMember(o => o.IsSelected, opt => opt.Ignore());



            // MercuryElevatorFloors is ignored, so an elevator arrives without floors; the floor
            // map below converts them when they are mapped on their own.
            CreateMap<MercuryElevator, GalleLin.ClientCommon.WebServiceModels.Mercury.MercuryElevator>()
                .ForMember(o => o.HardwareType, c => c.MapFrom(c => HardwareType.Mercury))
                .ForMember(o => o.Command, opt => opt.Ignore())
                   .ForMember(o => o.ObjectType, opt => opt.MapFrom(s => ObjectType.MercuryElevator))
                   .ForMember(o => o.IsChecked, opt => opt.Ignore())
                   .ForMember(o => o.BaseCommand, opt => opt.Ignore())
                   .ForMember(o => o.IsSelected, opt => opt.Ignore())
                   .ForMember(o => o.MercuryElevatorFloors, opt => opt.Ignore());

            // ElevatorName and ControllerName get no source value here, so they remain at their
            // destination defaults after mapping.
            CreateMap<MercuryElevatorFloor, GalleLin.ClientCommon.WebServiceModels.Mercury.MercuryElevatorFloor>()
                 .ForMember(o => o.HardwareType, c => c.MapFrom(c=>HardwareType.Mercury))
                .ForMember(o => o.Command, opt => opt.Ignore())
                   .ForMember(o => o.ObjectType, opt => opt.MapFrom(s => ObjectType.MercuryElevatorFloor))
                   .ForMember(o => o.IsChecked, opt => opt.Ignore())
                   .ForMember(o => o.BaseCommand, opt => opt.Ignore())
                   .ForMember(o => o.IsSelected, opt => opt.Ignore())
                   .ForMember(o => o.ElevatorName, opt => opt.Ignore())
                   .ForMember(o => o.ControllerName, opt => opt.Ignore());

            // AccessPolicy is taken from PolicyID, since the names differ. CreateTime, UpdateTime
            // and MercuryRegionReaders are not copied, so a mapped region has them only at
            // destination defaults.
            CreateMap<MercuryRegion, GalleLin.ClientCommon.WebServiceModels.Mercury.MercuryRegion>()
                .ForMember(o => o.HardwareType, c => c.MapFrom(c => HardwareType.Mercury))
               .ForMember(o => o.Command, opt => opt.Ignore())
               .ForMember(o => o.AccessPolicy, opt => opt.MapFrom(s => s.PolicyID))
               .ForMember(o => o.ObjectType, opt => opt.MapFrom(s => ObjectType.MercuryRegion))
               .ForMember(o => o.IsChecked, opt => opt.Ignore())
               .ForMember(o => o.BaseCommand, opt => opt.Ignore())
               .ForMember(o => o.IsSelected, opt => opt.Ignore())
               .ForMember(o=>o.MercuryRegionReaders,opt=>opt.Ignore())
               .ForMember(o => o.CreateTime, opt => opt.Ignore())
               .ForMember(o => o.UpdateTime, opt => opt.Ignore());
            #endregion

        }

    }
}
