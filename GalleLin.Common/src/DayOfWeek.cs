/*
 * Numbers days and day groups; Sunday 0 to Saturday 6 match System.DayOfWeek, so a cast between
 * the two keeps those days, while 7 to 13 have no System counterpart. Inside GalleLin.Common this
 * name hides System.DayOfWeek.
 */
using System.ComponentModel.DataAnnotations;


namespace GalleLin.Common
{
    public enum DayOfWeek : int
    {
        [Display(Name = "Sunday")]
        Sunday = 0,
        [Display(Name = "Monday")]
        Monday = 1,
        [Display(Name = "Tuesday")]
        Tuesday = 2,
        [Display(Name = "Wednesday")]
        Wednesday = 3,
        [Display(Name = "Thursday")]
        Thursday = 4,
        [Display(Name = "Friday")]
        Friday = 5,
        [Display(Name = "Saturday")]
        Saturday = 6,
        [Display(Name = "All Days")]
        AllDays = 7,
        [Display(Name = "Monday-Friday")]
        MondayFriday = 8,
        Chain = 9,
        WholeDay = 10,
        WorkDays = 11,
        Workdays = 12,
        WorkingDays = 13,
    }
}
