using System;

namespace GalleLin.ReportCommon.Filters
{
    public interface IDateTimeRangeFilter
    {

        //Determines will the resulting filter be inclusive (i.e. include both ends of the range in the results).
        bool IsInclusive { get; }
        /// <summary>
        /// IsInclusive decides whether events exactly at DateTimeFrom or DateTimeTo appear in the
        /// results.
        /// </summary>
        DateTime DateTimeFrom { get; }
        DateTime DateTimeTo { get; }
    }
}
