/*
 * Exposes one text value under the property TextFileter.
 */
namespace GalleLin.ReportCommon.Filters
{
    public interface ITextFilter
    {
        string TextFileter { get; }
    }
}
