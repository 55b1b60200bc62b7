/*
 * Door anti-passback modes numbered None (0) to TimedExit (14), and only the first seven, through
 * TimeOutReset (6), carry Display names for selection lists.
 */
namespace GalleLin.Common.DCD 
{
	using System.ComponentModel.DataAnnotations;

	/// <summary>
	/// Describe modes of Door Anti-Passback supported by board
	/// </summary>
	public enum DoorAntiPassbackMode
	{
		[Display(Name = "None")]
		None,

		[Display(Name = "Entrance")]
		Entrance,

		[Display(Name = "Exit")]
		Exit,

		[Display(Name = "Timed Entrance")]
		TimedEntrance,

		[Display(Name = "Global Entrance")]
		GlobalEntrance,

		[Display(Name = "Global Exit")]
		GlobalExit,

		[Display(Name = "Time Out Reset")]
		TimeOutReset,
		/// <summary>
		/// The members from here on have no Display name.
		/// </summary>
		Controller_Based_Soft,
		HardAntiPassback,
		InterSiteEntry,
		InterSiteExit,
		NoAntiPassback,
		Server_Based,
		TimeTimeout,
		TimedExit,
	};
}
