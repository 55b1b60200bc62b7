/*
 * ABA modes numbered 0 to 4; _01 has a leading underscore because identifiers cannot begin with a
 * digit.
 */
namespace GalleLin.Common.DCD
{
	using System.ComponentModel.DataAnnotations;

	public enum ABAMode
	{
		[Display(Name = "Clock / Data")]
		ClockData,

		[Display(Name = "Clock / Data Inverted")]
		ClockDataInverted,

		[Display(Name = "0 / 1")]
		_01,
		Invert,
		Two_Signal,
	}
}
