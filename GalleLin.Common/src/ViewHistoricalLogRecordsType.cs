/*
 * Historical log record filters; All is 0 and so is the default filter.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common {
    public enum ViewHistoricalLogRecordsType {
        [Display(Name = "All")]
        All = 0,

        [Display(Name = "Alarms")]
        Alarms,

        [Display(Name = "Events")]
        Events,
    }
}
