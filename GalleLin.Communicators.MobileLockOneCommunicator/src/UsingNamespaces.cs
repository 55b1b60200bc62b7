// Stand-ins for namespaces that using directives in this part name but that no part, package or
// reference defines. Nothing here is used: each declaration only lets the using directive bind.

namespace GalleLin.Communicators.MobileLockOneCommon.API.Client { }
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Query { }
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.TimePeriods { }
