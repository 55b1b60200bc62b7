/*
 * Lists the months as an enum whose Display attributes give the label shown for each value, with
 * Undefined standing for every month at once.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common
{
    /// <summary>
    /// Undefined takes 0 and is shown as "All Months", so January through December map to 1 through
    /// 12.
    /// </summary>
    public enum Month
    {
        [Display(Name = "All Months")]
        Undefined,
        [Display(Name = "January")]
        January,
        [Display(Name = "February")]
        February,
        [Display(Name = "March")]
        March,
        [Display(Name = "April")]
        April,
        [Display(Name = "May")]
        May,
        [Display(Name = "June")]
        June,
        [Display(Name = "July")]
        July,
        [Display(Name = "August")]
        August,
        [Display(Name = "September")]
        September,
        [Display(Name = "October")]
        October,
        [Display(Name = "November")]
        November,
        [Display(Name = "December")]
        December,
        /// <summary>
        /// Unknown follows December by position, so it takes 13, and it has no Display name.
        /// </summary>
        Unknown,
    }
}
