// Stand-ins for namespaces that using directives in this part name but that no part, package or
// reference defines. Nothing here is used: each declaration only lets the directive bind.

namespace GalleLin.GrpcCommonScheduler.Models { }
