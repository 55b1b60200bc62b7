using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// The free space of a server disk, as text.
/// </summary>
public class DiskFreeSize
{
    public string Name { get; set; }
    public string FreeSize { get; set; }
}
