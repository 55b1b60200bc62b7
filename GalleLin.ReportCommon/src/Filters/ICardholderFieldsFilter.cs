/*
 * Exposes the chosen set of cardholder field groups, which is a flags value, so several groups can
 * be combined.
 */
using GalleLin.ReportCommon.Models;

namespace GalleLin.ReportCommon.Filters
{
    public interface ICardholderFieldsFilter
    {
       CardholderReportFieldsGroup CardholderFieldsGroup { get; }

    }
}
