using AutoMapper;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ClientCommon.WebServiceModels.DbOperatrion;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels.IPConverter;
using GalleLin.Common.ViewModels;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.DataProvider;
using GalleLin.DataProvider.Models.Mercury;
using System.Security.Principal;
using DataModel = GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.ReaderDriverPropertySet;

namespace GalleLin.ReportServerCommon.Infrastructure
{
    public partial class AutoMapperProfile : Profile
    {
    }
}
