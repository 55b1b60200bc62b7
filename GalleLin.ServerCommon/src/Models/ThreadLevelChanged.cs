/*
 * Tells a company its current threat level and whether every session is to be logged off.
 */
using GalleLin.Common;

namespace GalleLin.ServerCommon.Models
{
	public class ThreadLevelChanged
	{
		public int CompanyID { get; set; }
		public ThreatLevel CurrentLevel { get; set; }
		public bool LogoffAll { get; set; }
	} // ThreadLevelChanged
}
