using System.ComponentModel;

namespace GalleLin.Common.DCD 
{
	#region Enumerations


	/// <summary>
	/// Describes the possible configurations supported by RCD alarm points
	/// </summary>
	public enum AlarmPointMode
	{
		/// <summary>
		/// Both values are explicit, 0 and 1.
		/// </summary>
		[Description("Normal")]
		Normal = 0,

		[Description("Door Contact")]
		DoorContact = 1,
		Ajar = 2,
		DoorAjarAlarm = 3,
		NormallyOpen = 4,
		[Description("Not Used")]
		NotUsed = 5,
	}
	#endregion
}
