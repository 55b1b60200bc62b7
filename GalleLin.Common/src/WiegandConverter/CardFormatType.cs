/*
 * Numbers card formats in a short-backed enum with values 1 to 26 and no zero member, so
 * default(CardFormatType) names none; only the two Wiegand BCD members carry Display names.
 */
using System.ComponentModel.DataAnnotations;


namespace GalleLin.Common
{
    public enum CardFormatType : short
    {
        /// <summary>
        /// Being short-backed, any new value must fit -32768 to 32767.
        /// </summary>
        Wiegand = 1,
        Magnetic = 2,
        [Display(Name = "Wiegand BCD (LSB)")]
        WiegandBcdLsb = 3,
        [Display(Name = "Wiegand BCD (MSB)")]
        WiegandBcdMsb = 4,
        BCDEncodedMode = 5,
        Bcd1 = 6,
        Bcd2 = 7,
        HID = 8,
        HIDBlackList = 9,
        HIDSWING = 10,
        HexIdMode = 11,
        HidMode = 12,
        Internal = 13,
        Other = 14,
        Short = 15,
        Universal = 16,
        HID26 = 17,
        HID35 = 18,
        HID37 = 19,
        HIDApex16 = 20,
        HIDApex21 = 21,
        HIDApex32 = 22,
        HIDApex35 = 23,
        // The DCD and AssaAbloy formats of the card format screen.
        DCD = 24,
        DCDExtended = 25,
        AssaAbloy = 26,
    }
}
