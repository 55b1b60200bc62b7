/*
 * Exposes tenant, controller and door IDs together with a hardware type.
 */
using GalleLin.Common;

namespace GalleLin.ReportCommon.Filters
{
    public interface ITenantControllerDoorFilter
    {
        int TenantID { get; }
        int ControllerID { get; }
        int DoorID { get; }
        HardwareType HardwareType { get; }
    }
}
