/*
 * Exposes one date-and-time value chosen in a report filter.
 */
using System;

namespace GalleLin.ReportCommon.Filters
{
    public interface IDateTimeFilter
    {
        public DateTime DateTime { get; }
    }
}
