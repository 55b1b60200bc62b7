/*
 * Exposes the global hardware type chosen in a report filter.
 */
using GalleLin.Common;

namespace GalleLin.ReportCommon.Filters
{
    public interface IGlobalHardwareTypeFilter
    {
        GlobalHardwareType GlobalHardwareType { get; }
    }
}
