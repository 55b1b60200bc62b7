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
using DCDController = GalleLin.ClientCommon.WebServiceModels.DCD.DCDController;
using DCDDoor = GalleLin.ClientCommon.WebServiceModels.DCD.DCDDoor;
using DCDNode = GalleLin.ClientCommon.WebServiceModels.DCD.DCDNode;
using Role = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Role;
using User = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.User;
using Task = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Task;
using TimeLineEvent = GalleLin.ClientCommon.WebServiceModels.Task.TimeLineEvent;
using MiscTask = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.MiscTask;
using TimePeriod = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.TimePeriod;
using TimePeriodItem = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.TimePeriodItem;
using XmlSchema = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.XmlSchema;
using XmlSchemaElement = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.XmlSchemaElement;
using ClientVideoGate = GalleLin.ClientCommon.WebServiceModels.ClientVideoGateProxyService.VideoGate;
using ClientGndIOUnit = GalleLin.ClientCommon.WebServiceModels.DCD.GndIOUnit;
using EventMessageDiagnostic = GalleLin.Common.EventMessageDiagnostic;


namespace GalleLin.ReportServerCommon.Infrastructure
{
    /// <summary>
    /// Mapper Profile Class
    /// </summary>
    public class AutoMapperProfile : Profile
    {
    }
}
