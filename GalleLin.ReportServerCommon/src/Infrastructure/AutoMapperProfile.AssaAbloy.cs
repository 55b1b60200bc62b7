/*
 * Registers AutoMapper maps from the data-provider models to the client web-service models for a
 * region, a data chart and four AssaAbloy object kinds. Only the region map is two-way; the others
 * go from the data model to the client model only. Every other map writes fixed HardwareType and
 * ObjectType values instead of reading them from the source. Members marked Ignore are never
 * written by AutoMapper and are left out of its unmapped-member check. Those members keep whatever
 * value the destination object starts with, so any code that needs them must fill them after
 * mapping.
 */
using AutoMapper;
using Newtonsoft.Json;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using AssaAbloyController = GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyController;
using AssaAbloyReader = GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyReader;
using AssaAbloyMagCardField = GalleLin.DataProvider.Models.MillenniumNet.AssaAbloyMagCardField;
using AssaAbloySchedule = GalleLin.DataProvider.Models.MillenniumNet.AssaAbloySchedule;
using GalleLin.Common;
using GalleLin.Common.Models;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;
using DataChart = GalleLin.ClientCommon.WebServiceModels.ExternalSystems.DataChart;
using MercuryRegion = GalleLin.DataProvider.Models.MillenniumNet.MercuryRegion;

namespace GalleLin.ReportServerCommon.Infrastructure
{
    public partial class AutoMapperProfile : Profile
    {
        /// <summary>
        /// Maps the region's PolicyID to the client's Policy. ReverseMap adds the opposite
        /// direction, and ForPath there writes Policy back into PolicyID, so a client region that
        /// is mapped back keeps its policy.
        /// </summary>
        private void CreateAssaAbloyMaps()
        {
            //Пример
            CreateMap<MercuryRegion, ClientCommon.WebServiceModels.Mercury.MercuryRegion>().ForMember(opt => opt.Policy,
                opt => opt.MapFrom(c => c.PolicyID))
                .ReverseMap()
                .ForPath(o => o.PolicyID, opt => opt.MapFrom(c => c.Policy));
            #region DataChart

            // A mapped chart always gets HardwareType.NotSet and ObjectType.DataChart, whatever
            // the source holds. Password, Name, IsModuleConnected and ActivatedControllerCount are
            // ignored, so they stay at the client object's defaults.
            CreateMap<DataProvider.Models.MillenniumNet.DataChart, DataChart>()
                .ForMember(o => o.HardwareType, opt => opt.MapFrom(c => Common.HardwareType.NotSet))
                .ForMember(o => o.Password, opt => opt.Ignore())
                .ForMember(s => s.ObjectType, opt => opt.MapFrom(s => Common.ObjectType.DataChart))
                .ForMember(o => o.IsSimpleInterface, opt => opt.Ignore())
                .ForMember(o => o.BaseClass, opt => opt.Ignore())
                .ForMember(o => o.ActivatedControllerCount, opt => opt.Ignore())
                .ForMember(o => o.Name, opt => opt.Ignore())
                .ForMember(o => o.IsModuleConnected, opt => opt.Ignore());

            #endregion

            #region AssaAbloy Controller

            // ReadersCount is always set to 0 here, not counted from the source, so any real
            // reader count must be set after mapping. IsOnline and ComIsFree are ignored, so a
            // mapped controller carries no connection state until other code sets it.
            CreateMap<AssaAbloyController,
                    ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyController>()
                .ForMember(s => s.ReadersCount, opt => opt.MapFrom(s => 0))
                .ForMember(c => c.HardwareType, o => o.MapFrom(c => Common.HardwareType.AssaAbloy))
                .ForMember(c => c.ObjectName, o => o.Ignore())
                .ForMember(s => s.ObjectType, o => o.MapFrom(s => Common.ObjectType.AssaAbloyController))
                .ForMember(c => c.ComIsFree, o => o.Ignore())
                .ForMember(c => c.BaseClass, opt => opt.Ignore())
                .ForMember(c => c.IsOnline, opt => opt.Ignore());

            #endregion

            #region Assa Abloy Reader

            // Readers are tagged with HardwareType.AssaAbloy and ObjectType.AssaAbloyReader.
            // IsMainReader is ignored, so mapping alone never marks a reader as the main one.
            CreateMap<AssaAbloyReader,
                    ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyReader>()
                .ForMember(o => o.HardwareType, opt => opt.MapFrom(c => Common.HardwareType.AssaAbloy))
                .ForMember(o => o.ComIsFree, opt => opt.Ignore())
                .ForMember(s => s.ObjectType, o => o.MapFrom(s => Common.ObjectType.AssaAbloyReader))
                .ForMember(o => o.BaseClass, opt => opt.Ignore())
                .ForMember(o => o.IsMainReader, opt => opt.Ignore())
                .ForMember(o => o.ObjectName, opt => opt.Ignore());

            #endregion

            #region Assa Abloy MagCard Field

            // Magnetic card fields get fixed AssaAbloy type tags. The eight Mc1Enabled to
            // Mc8Enabled flags, IsBindingEnabled, IsRegisterEnabled and Zone are all ignored, so
            // after mapping they hold the client object's initial values and must be filled
            // separately.
            CreateMap<AssaAbloyMagCardField, ClientCommon.WebServiceModels.AssaAbloy.AssaAbloyMagCardField>()
                .ForMember(o => o.HardwareType, opt => opt.MapFrom(c => Common.HardwareType.AssaAbloy))
                .ForMember(o => o.ComIsFree, opt => opt.Ignore())
                .ForMember(s => s.ObjectType, o => o.MapFrom(s => Common.ObjectType.AssaAbloyMagCardField))
                .ForMember(o => o.BaseClass, opt => opt.Ignore())
                .ForMember(o => o.ObjectName, opt => opt.Ignore())
                .ForMember(o => o.Mc1Enabled, opt => opt.Ignore())
                .ForMember(o => o.Mc2Enabled, opt => opt.Ignore())
                .ForMember(o => o.Mc3Enabled, opt => opt.Ignore())
                .ForMember(o => o.Mc4Enabled, opt => opt.Ignore())
                .ForMember(o => o.Mc5Enabled, opt => opt.Ignore())
                .ForMember(o => o.Mc6Enabled, opt => opt.Ignore())
                .ForMember(o => o.Mc7Enabled, opt => opt.Ignore())
                .ForMember(o => o.Mc8Enabled, opt => opt.Ignore())
                .ForMember(o => o.IsBindingEnabled, opt => opt.Ignore())
                .ForMember(o => o.IsRegisterEnabled, opt => opt.Ignore())
                .ForMember(o => o.Zone, opt => opt.Ignore());

            #endregion

            #region Assa Abloy Schedule

            // Schedules get fixed AssaAbloy type tags. All seven weekday members and Holiday are
            // ignored, so a mapped schedule has no day data until other code sets those members.
            CreateMap<AssaAbloySchedule, ClientCommon.WebServiceModels.AssaAbloy.AssaAbloySchedule>()
                .ForMember(o => o.HardwareType, opt => opt.MapFrom(c => Common.HardwareType.AssaAbloy))
                .ForMember(o => o.ComIsFree, opt => opt.Ignore())
                .ForMember(s => s.ObjectType, o => o.MapFrom(s => Common.ObjectType.AssaAbloySchedule))
                .ForMember(o => o.BaseClass, opt => opt.Ignore())
                .ForMember(o => o.ObjectName, opt => opt.Ignore())
                .ForMember(o => o.Monday, opt => opt.Ignore())
                .ForMember(o => o.Tuesday, opt => opt.Ignore())
                .ForMember(o => o.Wednesday, opt => opt.Ignore())
                .ForMember(o => o.Thursday, opt => opt.Ignore())
                .ForMember(o => o.Friday, opt => opt.Ignore())
                .ForMember(o => o.Saturday, opt => opt.Ignore())
                .ForMember(o => o.Sunday, opt => opt.Ignore())
                .ForMember(o => o.Holiday, opt => opt.Ignore());

            #endregion
        }
    }
}
