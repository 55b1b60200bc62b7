// Stand-ins for namespaces that using directives in this part name but that no part, package or
// reference defines. Nothing here is used: each declaration only lets the directive bind. The
// last group stands in for the targets of using aliases that no code of the part uses.

namespace DataProviderInterfaces.DataProviderInterfaces { }
namespace GalleLin.Common.DataProvider { }
namespace GalleLin.Common.DataProviderConfiguration { }
namespace GalleLin.Communicators.DcdCommunicator.MillenniumExchange { }
namespace GalleLin.Controller { }
namespace GalleLin.Controller.Common.ExceptionBase { }
namespace GalleLin.DAL.ModelAdapters { }
namespace GalleLin.DataProvider.Common { }
namespace GalleLin.DataProvider.Models.McsDlr { }
namespace GalleLin.DataProvider.MSSQL { }
namespace ServerCommon.ActionServerConnection { }
namespace ServerCommon.Business.MDM { }
namespace SharedServicesApi { }

namespace DataProviderInterfaces.DataProviderInterfaces.IControllerRequestAll { }
namespace DataProviderInterfaces.DataProviderInterfaces.IRevisionRequest { }
namespace DataProviderInterfaces.DataProviderInterfaces.ITimeRequest { }
namespace GalleLin.Common.ControllerType { }
namespace ServerCommon.ActionServerConnection.Currency { }
