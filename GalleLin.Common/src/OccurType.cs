/*
 * Occurrence kinds are numbered 0 to 2, and WithTimePeriodWithin is fixed at 9, which leaves 3 to
 * 8 unused.
 */
using System.ComponentModel.DataAnnotations;
namespace GalleLin.Common
{
    public enum OccurType
    {
        [Display(Name = "Once At")]
        OnceAt,

        [Display(Name = "Every Minutes")]
        EveryMinutes,

        [Display(Name = "Every Hours")]
        EveryHours,
        WithTimePeriodWithin = 9,
    }
}
