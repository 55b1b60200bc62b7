using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common
{
    /// <summary>
    /// Enumerates type of holidays representation in database
    /// </summary>
    public enum HolidayType
    {
        Undefined = 0,
        Absolute = 1,
        Annual = 2,
        Relative = 3,
        Installation = 4,
        OneTime = 5,
        Range = 6,
        Regular = 7,
        WeekDayOfMonth = 8,
        Weekly = 9,
    }

    /// <summary>
    /// Enumerates  occurrence type when holidays must be calculated
    /// </summary>
    public enum HolidayOccurrence
    {
        Undefined = 0,
        [Display(Name="First")]
        First = 1,
        [Display(Name = "Second")]
        Second = 2,
        [Display(Name = "Third")]
        Third = 3,
        [Display(Name = "Fourth")]
        Fourth = 4,
        [Display(Name = "Fifth")]
        Fifth = 5,
        [Display(Name = "Last")]
        Last = 6,
        Unknown = 7,
    }
}
