/*
 * Exposes the start and end dates of a report filter's range.
 */
using System;

namespace GalleLin.ReportCommon.Filters
{
    public interface IDateRangeFilter 
    {
        DateTime DateFrom { get; }
        DateTime DateTo { get; }
    }
}
