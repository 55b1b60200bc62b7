/*
 * Exposes the single tenant ID chosen in a report filter.
 */
namespace GalleLin.ReportCommon.Filters
{
    public interface ITenantFilter
    {
        int TenantID { get; }
    }
}
