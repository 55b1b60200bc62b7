using System.ComponentModel.DataAnnotations;


namespace GalleLin.Common
{
    /// <summary>
    /// Backed by short. Values start at 1.
    /// </summary>
    public enum CardFormatType : short
    {
        Wiegand = 1,
        Magnetic = 2,
        [Display(Name = "Wiegand BCD (LSB)")]
        WiegandBcdLsb = 3,
        [Display(Name = "Wiegand BCD (MSB)")]
        WiegandBcdMsb = 4
    }
}
