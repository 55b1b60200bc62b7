using GalleLin.Common;
using System.Collections.Generic;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// The sizes of the database, of the historical log and the free disk space, as text.
/// </summary>
public class DashboardSizes
{
    public string DatabaseSize { get; set; }
    public string HisroricalLogSize { get; set; }
    public IEnumerable<DiskFreeSize> DiskFreeSizes { get; set; }
}
