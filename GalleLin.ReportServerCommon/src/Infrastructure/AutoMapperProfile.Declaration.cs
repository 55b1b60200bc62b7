using AutoMapper;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.DataProvider.Models.MillenniumLog;
using DCDSite = GalleLin.ClientCommon.WebServiceModels.DCD.DCDSite;
using GalleLin.DataProvider.Models.MillenniumNet;
using CardFormat = GalleLin.DataProvider.Models.MillenniumNet.CardFormat;
using DCDCardFormat = GalleLin.DataProvider.Models.MillenniumNet.DCDCardFormat;
using DCDDoor = GalleLin.ClientCommon.WebServiceModels.DCD.DCDDoor;


namespace GalleLin.ReportServerCommon.Infrastructure
{
    /// <summary>
    /// Mapper Profile Class
    /// </summary>
    public partial class AutoMapperProfile : Profile
    {
    }
}
