/*
 * Exposes a tenant ID and a controller ID chosen together.
 */
namespace GalleLin.ReportCommon.Filters
{
    public interface ITenantAtmaSiteFilter
    {
        int TenantID { get; }
        int ControllerID { get; }
    }
}
