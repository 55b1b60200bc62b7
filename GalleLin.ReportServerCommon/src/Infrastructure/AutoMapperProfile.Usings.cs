using AutoMapper;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ClientCommon.WebServiceModels.DbOperatrion;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.DataProvider;
using System.Security.Principal;
using DataModel = GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.ReportServerCommon.Infrastructure
{
    public partial class AutoMapperProfile : Profile
    {
    }
}
