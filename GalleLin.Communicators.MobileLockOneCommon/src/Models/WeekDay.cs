/*
 * Monday is 1 through Sunday 7, unlike DayOfWeek, where Sunday is 0.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models
{
    public enum WeekDay : byte
    {
        Monday = 1,
        Tuesday = 2,
        Wednesday = 3,
        Thursday = 4,
        Friday = 5,
        Saturday = 6,
        Sunday = 7
    }
}
