using System.Linq;
using System.Threading.Tasks;
using GalleLin.ReportCommon.Filters;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    /// <summary>
    /// Tenant, site (controller) and several doors of the site; no door chosen means all.
    /// </summary>
    public class TenantSiteDoorsFilter : TenantControllerFilter, ITenantSiteDoorsFilter
    {
        public TenantSiteDoorsFilter(TenantFilter tenantFilter, IOperatorCommandHelper operatorCommand)
            : base(tenantFilter, operatorCommand)
        {
            SetNames("Site", "Doors");
        }

        public int[] DoorIDs => SelectedDoors.Select(d => d.ID).ToArray();

        /// <summary>
        /// The chosen doors' names joined by "; ", or "&lt;All&gt;" (as ObjectsFilter.Names).
        /// </summary>
        public string DoorNames => SelectedDoors.Count > 0 ? string.Join("; ", SelectedDoors.Select(d => d.Name)) : "<All>";

        public Task LoadData(ITreeForm baseWindow, int? tenantID, int? controllerID, int[] doorIDs)
        {
            return LoadLists(baseWindow, tenantID, controllerID, null, true, doorIDs);
        }
    }
}
