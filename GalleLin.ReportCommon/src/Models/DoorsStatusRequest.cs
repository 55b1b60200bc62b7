/*
 * Door status request, optionally narrowed by tenant or controller ID.
 */
namespace GalleLin.ReportCommon.Models
{
    public class DoorsStatusRequest
    {
        public int[] IDs { get; set; }
        public int? TenantID { get; set; }
        public int? ControllerID { get; set; }
    }
}
