using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// The server's folders.
/// </summary>
public class FoldersConfiguration : BaseHardwareClass
{

}
