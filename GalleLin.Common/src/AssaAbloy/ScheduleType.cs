/*
 * Lock schedule kinds; a separate GalleLin.Common.ScheduleType also exists, so code importing both
 * namespaces must qualify the name.
 */
namespace GalleLin.Common.AssaAbloy {
    using System.ComponentModel;

    public enum ScheduleType {
        [Description("Always")]
        Always,

        [Description("Simple")]
        Simple,

        [Description("Day of Week")]
        DayOfWeek,

        [Description("Comm User")]
        CommUser
    }
}
