/*
 * Exposes the single cardholder ID chosen in a report filter.
 */
namespace GalleLin.ReportCommon.Filters
{
    public interface ICardholderFilter
    {
        int CardholderID { get; }
    }
}
