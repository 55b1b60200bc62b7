using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// How many visitors a tenant may have, and has.
/// </summary>
public class VisitorTenantLimits
{
    public VisitorTenantLimit LimitType { get; set; }
    public int Allowed { get; set; }
    public int Used { get; set; }
}
