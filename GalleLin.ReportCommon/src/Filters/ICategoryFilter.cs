/*
 * Exposes the single filter category chosen in a report filter.
 */
using GalleLin.Common;

namespace GalleLin.ReportCommon.Filters
{
    public interface ICategoryFilter
    {
        FilterCategory Category { get; }
    }
}
