/*
 * Narrows the tenant-and-controller filter to ATMA hardware and labels the controller list Site,
 * with an empty door label. LoadData passes no door mode, so no doors are fetched, and no window,
 * so the parent ITreeForm is found from the visual tree.
 */
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ReportCommon.Filters;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    /// <summary>
    /// Tenant and one ATMA site (an ATMA controller); -1 means all.
    /// </summary>
    public class TenantAtmaSiteFilter : TenantControllerFilter, ITenantAtmaSiteFilter
    {
        public TenantAtmaSiteFilter(TenantFilter tenantFilter, IOperatorCommandHelper operatorCommand)
            : base(tenantFilter, operatorCommand)
        {
            SetNames("Site", "");
        }

        public Task LoadData(int? tenantID, int? controllerID)
        {
            return LoadLists(null, tenantID, controllerID, HardwareType.Atma, null, null);
        }
    }
}
