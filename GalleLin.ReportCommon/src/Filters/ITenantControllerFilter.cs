/*
 * Exposes a tenant ID, a controller ID and a hardware type.
 */
using GalleLin.Common;

namespace GalleLin.ReportCommon.Filters
{
    public interface ITenantControllerFilter
    {
        int TenantID { get; }
        int ControllerID { get; }
        HardwareType HardwareType { get; }
    }
}
