// Stand-ins for namespaces that using directives in this part name but that no part, package or
// reference defines. Nothing here is used: each declaration only lets the using directive bind.

namespace BCSchedulerClient { }
namespace GalleLin.Common.Integration { }
namespace GalleLin.Common.Messages { }
