/*
 * Pairs a time period name with the name of what uses it.
 */
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    public class ReportTimePeriodUsage
    {
        public string TimePeriod { get; set; }
        public string UsedBy { get; set; }

        /// <summary>
        /// Formats as "TimePeriod - UsedBy", for example "Night - Door 1". A null part becomes
        /// empty text.
        /// </summary>
        public override string ToString()
        {
            return TimePeriod + " - " + UsedBy;
        }
    }
}
