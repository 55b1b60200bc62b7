/*
 * Pairs a company and a target object of a given type with the hardware command to send in
 * emergency mode.
 */
using GalleLin.Common;

namespace GalleLin.ServerCommon.Models
{
	public class ScheduleEmergencyMode
	{
		public int CompanyID { get; set; }
		public int ObjectID { get; set; }
		public ObjectType ObjectType { get; set; }
		public HardwareCommands Command { get; set; }
	}
}
