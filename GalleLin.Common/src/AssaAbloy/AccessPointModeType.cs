/*
 * Lists access point modes numbered from Primary (0) to ScanOnly (7), and only the three
 * primary/secondary combinations carry Description text.
 */
namespace GalleLin.Common.AssaAbloy 
{
	using System.ComponentModel;

	public enum AccessPointModeType
	{
		Primary,
		
		[Description("Primary then secondary")]
		PrimaryThenSecondary,
		
		[Description("Primary or secondary")]
		PrimaryOrSecondary,
		
		[Description("Primary and secondary")]
		PrimaryAndSecondary,
		Card_And_PIN,
		LockedOut,
		Normal,
		ScanOnly,
	}
}
