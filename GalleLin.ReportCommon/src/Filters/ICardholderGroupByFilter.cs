/*
 * Exposes how cardholders are grouped, plus a nullable value to filter by.
 */
namespace GalleLin.ReportCommon.Filters
{
    public interface ICardholderGroupByFilter
    {
        GalleLin.ClientCommon.CardholderGroupBy GroupBy { get; }
        int? FilterBy { get; }
    }
}
