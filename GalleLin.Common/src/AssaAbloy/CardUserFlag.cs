/*
 * Card user flags numbered 0 to 7, where the explicit values from Deadman (3) onward continue the
 * implicit count.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common.AssaAbloy
{
	public enum CardUserFlag
	{
		Undefined = 0,

		[Display(Name = "null")]
		NULL,
		
		[Display(Name = "Extended")]
		Extended,
		Deadman = 3,
		FactoryToBeDefined = 4,
		Informative = 5,
		None = 6,
		Normal = 7,
	}
}
