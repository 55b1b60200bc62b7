/*
 * Adds a single-door combo to the tenant-and-controller filter. LoadData passes multipleDoors
 * false, which shows the combo and hides the multi-select list, and wraps the saved door ID in a
 * one-item array. DoorID reads the combo's choice, which is -1 for <All>.
 */
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ReportCommon.Filters;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    /// <summary>
    /// Tenant, controller and one door of the controller, of one hardware type; -1 means all.
    /// </summary>
    public class TenantControllerDoorFilter : TenantControllerFilter, ITenantControllerDoorFilter
    {
        public TenantControllerDoorFilter(TenantFilter tenantFilter, IOperatorCommandHelper operatorCommand)
            : base(tenantFilter, operatorCommand)
        {
        }

        public int DoorID => SelectedDoorID;

        public Task LoadData(ITreeForm? baseWindow, int? tenantID, int? controllerID, int? doorID, HardwareType? hardwareType)
        {
            return LoadLists(baseWindow, tenantID, controllerID, hardwareType, false, doorID.HasValue ? new[] { doorID.Value } : null);
        }
    }
}
