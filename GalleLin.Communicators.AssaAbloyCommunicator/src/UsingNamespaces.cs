// Stand-ins for namespaces that using directives in this part name but that no part, package or
// reference defines. Nothing here is used: each declaration only lets the using directive bind.

namespace GalleLin.Logging { }
namespace GalleLin.ServerCommon.Messages { }
