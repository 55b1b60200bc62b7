using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common;
using GalleLin.Common.HistoricalLog;
using GalleLin.ReportCommon;
using Xunit;

namespace GalleLin.Tests.ReportCommon
{
    /// <summary>
    /// The rules the report filters apply to the saved filter values and to the rows they return.
    /// </summary>
    public class ReportFilterRulesTests
    {
        private readonly ReportFilterHelper helper = ReportFilterHelper.Instance;

        [Fact]
        public void CredentialCodes_ReadIdFacilityAndNumber_FacilityIsOptional()
        {
            // Entries are "id(facility-number)" or "id(number)", separated by commas. A missing
            // facility reads as 0.
            var filters = new Dictionary<string, string> { [ReportFilterNames.CredentialCodes] = "5(26-1234),7(99)" };

            var codes = helper.GetCredentialCodes(filters, ReportFilterNames.CredentialCodes);

            Assert.Equal(2, codes.Length);
            Assert.Equal((5, (short)26, 1234L), (codes[0].ID, codes[0].FacilityCode, codes[0].EncodedCardNum));
            Assert.Equal((7, (short)0, 99L), (codes[1].ID, codes[1].FacilityCode, codes[1].EncodedCardNum));
        }

        [Fact]
        public void DateRangeOffset_PreviousMonthPreset_IsTheWholePreviousCalendarMonth()
        {
            helper.GetDateRangeFromOffset(helper.PrevMonth.ToString(), out var from, out var to);

            var firstOfThisMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            Assert.Equal(firstOfThisMonth, to);
            Assert.Equal(firstOfThisMonth.AddMonths(-1), from);
        }

        [Fact]
        public void DateRangeOffset_FiveDayPreset_CountsBackFromNow()
        {
            // Five whole days ending now, not at midnight.
            helper.GetDateRangeFromOffset(helper.Prev5Days.ToString(), out var from, out var to);

            Assert.True(from < to);
            Assert.Equal(TimeSpan.FromDays(5), to - from);
        }

        [Fact]
        public void DateRangeOffset_UnreadableText_FallsBackToYesterday()
        {
            // Text that is not a time span gives yesterday's midnight to today's midnight.
            helper.GetDateRangeFromOffset("not a span", out var from, out var to);

            Assert.Equal(DateTime.Today, to);
            Assert.Equal(DateTime.Today.AddDays(-1), from);
        }

        [Fact]
        public void SplitParts_LongValueIsSplitUnderNumberedKeys_AndRestoredWhole()
        {
            // 300 numbers serialise to 1093 characters.
            var values = Enumerable.Range(1, 300).ToArray();
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(values);
            var parameters = new Dictionary<string, string>();

            helper.SplitParts(parameters, ReportFilterNames.ObjectIDs, json, partLength: 450);

            // Rounds up: 1093 characters at 450 per part gives 3 numbered parts, plus the base
            // key.
            Assert.Equal((json.Length + 449) / 450, parameters.Count - 1);
            Assert.NotEqual(json, parameters[ReportFilterNames.ObjectIDs]);
            Assert.Equal(values, helper.RestoreParts<int[]>(parameters, ReportFilterNames.ObjectIDs));
        }

        [Fact]
        public void SplitParts_ShortArrayIsStoredAsIs_AndRestored()
        {
            var parameters = new Dictionary<string, string>();

            // A 7-character value fits under the default part length and is stored under its own
            // key.
            helper.SplitParts(parameters, ReportFilterNames.ObjectIDs, "[1,2,3]");

            Assert.Equal(new[] { 1, 2, 3 }, helper.RestoreParts<int[]>(parameters, ReportFilterNames.ObjectIDs));
        }

        [Fact]
        public void IntArray_WrittenByToStringDictionary_IsReadBack_DroppingNonNumbers()
        {
            var written = helper.ToStringDictionary(new Dictionary<string, object> { [ReportFilterNames.DoorIDs] = new[] { 3, 1, 2 } });
            // Stored as comma-separated text; the appended "x" must be skipped while order is
            // kept.
            written[ReportFilterNames.DoorIDs] += ",x";

            Assert.Equal(new[] { 3, 1, 2 }, helper.GetIntArray(written, ReportFilterNames.DoorIDs));
        }

        [Fact]
        public void CardholderTypeFilter_DropsRowsOfOtherTypesAndRowsNotInTheMap()
        {
            var data = new BeforeReadCardholdersData();
            // Row 3 has no entry in the map and row 2 has the wrong type, so only row 1 remains.
            data.CarholderIdToVisitor[1] = CardholderType.Visitor;
            data.CarholderIdToVisitor[2] = CardholderType.Cardholder;
            var rows = new[] { 1, 2, 3 }.Select(id => new HistoricalLogRow { ObjectID = id, HardwareTypeID = HardwareType.Unknown }).ToList();

            var result = data.Filter(rows, FilterCategory.AllEvents, CardholderType.Visitor, HardwareType.Unknown).ToList();

            Assert.Equal(new[] { 1 }, result.Select(r => r.ObjectID));
        }

        [Fact]
        public void ConvertCategories_DeniedWithLprVerification_CountsAsDenied_OnlyInThatOrder()
        {
            // The pair counts as denied only with CardholderAccessDenied first; the reverse order
            // gives All.
            BeforeReadCardholdersData.ConvertCategories(new[] { FilterCategory.CardholderAccessDenied, FilterCategory.CardholderVerifyLPR }, out var single);
            BeforeReadCardholdersData.ConvertCategories(new[] { FilterCategory.CardholderVerifyLPR, FilterCategory.CardholderAccessDenied }, out var reversed);

            Assert.Equal(FilterCategory.CardholderAccessDenied, single);
            Assert.Equal(FilterCategory.All, reversed);
        }
    }
}
