/*
 * Identifies one schedule by its ID together with the company that owns it.
 */
namespace GalleLin.ServerCommon.Models
{
	public class ScheduleInfo
	{
		public int CompanyID { get; set; }
		public int ScheduleID { get; set; }
	}
}
