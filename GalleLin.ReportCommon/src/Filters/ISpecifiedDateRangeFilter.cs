/*
 * Exposes a date range given as a length of time rather than as two endpoints.
 */
using System;

namespace GalleLin.ReportCommon.Filters
{
    public interface ISpecifiedDateRangeFilter
    {
        TimeSpan DateRange { get; }
    }
}
