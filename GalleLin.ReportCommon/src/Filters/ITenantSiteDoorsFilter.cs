/*
 * Exposes tenant and controller IDs, plus many door IDs with their names joined in one string.
 */
namespace GalleLin.ReportCommon.Filters
{
    public interface ITenantSiteDoorsFilter
    {
        int TenantID { get; }
        int ControllerID { get; }
        int[] DoorIDs { get; }
        string DoorNames { get; }
    }
}
