namespace GalleLin.Common
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Numbering starts at 1, so 0 is not a defined member and is also what an uninitialized field
    /// holds.
    /// </summary>
    public enum ThreatLevel
    {
        //0 is not used. It is set aside for maintaining consistency with the Millennium System
        [Display(Name = "Normal")]
        Normal = 1,

        /// <summary>
        /// Implicit values follow Normal: Green 2, Blue 3, Yellow 4, Orange 5, Red 6.
        /// </summary>
        [Display(Name = "Green")]
        Green,

        [Display(Name = "Blue")]
        Blue,

        [Display(Name = "Yellow")]
        Yellow,

        [Display(Name = "Orange")]
        Orange,

        [Display(Name = "Red")]
        Red,
        Critical = 7,
        TL1 = Normal,
    }
}
