/*
 * Identifies a filter target by tenant, item ID and HardwareType.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Interfaces
{
    public interface IGroupFilter
    {
        int TenantID { get; set; }

        int ID { get; set; }

        HardwareType HardwareType { get; set; }
    }
}
