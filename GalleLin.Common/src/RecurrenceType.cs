/*
 * Recurrence kinds are numbered 0 to 2 in declaration order, so Weekly, not Daily, is the default.
 */
namespace GalleLin.Common
{
    public enum RecurrenceType
    {
        Weekly,
        Monthly,
        Daily,
    }
}
