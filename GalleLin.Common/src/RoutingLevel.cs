using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common 
{	
	/// <summary>
    ///     The method of routing events from the controllers 
    /// </summary>
	public enum RoutingLevel
	{
		/// <summary>
		/// Members are numbered implicitly from zero, so Unknown is 0 and inserting a member shifts
		/// every later value.
		/// </summary>
		[Display(Name = "Unknown")]
        Unknown,
        
        [Display(Name = "Primary")]
        Primary,

        [Display(Name = "Secondary")]
        Secondary,
		Alarm,
		Level1,
		Level2,
		Low,
		Normal,
		SecAlarmTimeout,
		Significant,
	}
}
