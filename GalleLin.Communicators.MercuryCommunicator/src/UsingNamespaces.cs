// Stand-ins for namespaces that using directives in this part name but that no part, package or
// reference defines. Nothing here is used: each declaration only lets the using directive bind.

namespace GalleLin.Common.Messages { }
namespace GalleLin.DataProvider.Exceptions { }
namespace GalleLin.Common.AccessControlProtocol { }
namespace GalleLin.Common.CentralStorage { }
namespace GalleLin.Common.Extensions { }
namespace GalleLin.Common.Map { }
namespace GalleLin.Database { }
namespace GalleLin.Services { }
namespace GalleLin.ServerCommon.Enumerations { }
namespace GalleLin.ServerCommon.IniFile { }
namespace GalleLin.ServerCommon.Logging { }
namespace ClHelpers { }
