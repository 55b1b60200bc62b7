/*
 * Localizable time period labels; the Display name of HolidayList holds a {0} placeholder that
 * must be formatted in.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common {
    public enum TimePeriodLocalizedText {
        [Display(Name = "All Holidays")]
        AllHolidays = 0,
        [Display(Name = "Holiday List {0}")]
        HolidayList,
        [Display(Name = "All Day")]
        AllDay
    }
}
