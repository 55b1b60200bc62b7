namespace GalleLin.Common.DCD 
{
	using System.ComponentModel.DataAnnotations;

	/// <summary>
	/// Describes door forced operation alarm modes available in Conditional Access System software.<br />
	/// Standard door alarm modes includes two-states for alarms 1-4 or seven alarms using two-state (trigger/reset).<br />
	/// RCD hardware supports alarem monitoring with either two states (trigger/reset) or four states (trigger/reset/open/shorted).
	/// </summary>
	public enum DoorAlarmMode
	{
		/// <summary>
		/// Implicit values 0 to 2 in this order. Alarm_1_4_TwoState is the default. Adding a member
		/// in the middle would renumber the members after it.
		/// </summary>
		[Display(Name = "Supervise Alarms 1-4 with Two States: Trigger/Reset")]
		Alarm_1_4_TwoState,

		[Display(Name = "Supervise Alarms 1-7 with Two States: Trigger/Reset")]
		Alarm_1_7_TwoState,

		[Display(Name = "Supervise Alarms 1-7 with Four States: Trigger/Reset/Open/Shorted")]
		Alarm_1_7_FourState,
		Closed,
		FourStateInput,
		NONE,
		NoReport,
		PowerMonitored,
	};
}
