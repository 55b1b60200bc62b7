// Stand-ins for namespaces that using directives in this part name but that no part, package or
// reference defines. Nothing here is used: each declaration only lets the directive bind.

namespace FENRIVEXCommon { }
namespace GalleLin.Common.Json { }
namespace GalleLin.DataProvider.Base { }
namespace GalleLin.Scheduler { }
namespace GalleLin.Services.BackgroundTasks { }
