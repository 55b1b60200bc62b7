/*
 * Pairs a filter name with a nullable enabled state, unlike ICheckBoxFilter's plain bool.
 */
namespace GalleLin.ReportCommon.Filters
{
    public interface IEnabledFilter
    {
        string FilterName { get; }
        bool? Enabled { get; }
    }
}
