/*
 * Exposes the cardholder field settings chosen in a custom-fields report filter.
 */
using GalleLin.ReportCommon.Models;

namespace GalleLin.ReportCommon.Filters
{
    public interface ICardholderCustomFieldsFilter
    {
        CardholderFieldSettings FieldSettings { get; }
    }
}
