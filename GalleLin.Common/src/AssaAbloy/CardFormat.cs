using System.ComponentModel;

namespace GalleLin.Common.AssaAbloy
{
	/// <summary>
	/// Only UNKNOWN is numbered explicitly, as 0. The rest count up implicitly, so SID_0_CID_32 is
	/// 1 and MAGNETIC_TRACK_2 is 20.
	/// </summary>
	public enum CardFormat
	{
		[Description("Unknown")]
		UNKNOWN = 0,
		SID_0_CID_32,
		SID_0_CID_64,
		SID_32_CID_32,
		MIFARE_CLASSIC_1_K,
		MIFARE_CLASSIC_4_K,
		MIFARE_ULTRALIGHT,
		MIFARE_DESFIRE,
		DALLAS,
		SOLID_DALLAS,
		MAGNETIC,
		PASSWORD,
		PIN_CODE,
		PROX_H_10301,
		PROX_H_10302,
		PROX_H_10304,
		HID_33_BIT_PROPRIETARY,
		HID_34_BIT_PROPRIETARY,
		CORPORATE_1000,
		PROX_RAW,
		MAGNETIC_TRACK_2,
		// The formats the card format screen offers beside the lock's own (88-bit defined, and the
		// common format it falls back to).
		DefinedBy88Bits,
		SimplifiedDefinedBy88Bits,
		CommonFormat44H00001,
	}
}
