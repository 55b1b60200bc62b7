using System;

namespace GalleLin.ReportCommon.Filters
{
    public interface IRelativeDateTimeRangeFilter
    {
        //Defines interval of time relative to the current time on the client machine from which the resulting data will begin.
        TimeSpan Offset { get; }
    }
}
