/*
 * Parameters for waiting on a message about a hardware event or alarm history entry, with a
 * timeout.
 */
namespace GalleLin.ServerCommon.Models
{
    public class HardwareEventMessageWaitMessageParam
    {
        public int CompanyID { get; set; }
        public int EventID { get; set; }
        public int AlarmHistoryID { get; set; }
        public TimeSpan timeout { get; set; }
    }
}
