/*
 * Pairs a named filter with a plain true or false state.
 */
namespace GalleLin.ReportCommon.Filters
{
    public interface ICheckBoxFilter
    {
        string FilterName { get; }
        bool Enabled { get; }
    }
}
