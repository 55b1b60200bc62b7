/*
 * Narrows and annotates historical log rows for one cardholder report page, using two cardholder
 * lookups that are filled before Filter runs. Filter applies an optional cardholder-type filter
 * and an optional hardware-type filter. It then, depending on the category, writes employee ids
 * into ParentInfo or appends them to ObjectName. ConvertCategories turns a requested category
 * array into the list to query, and picks the single category that Filter switches on. All steps
 * are deferred LINQ, so rows are filtered and changed only when the result is enumerated.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common;
using GalleLin.Common.HistoricalLog;

namespace GalleLin.ReportCommon
{
	/// <summary>
	/// Данные из базы данных на сервере до начала чтения данных держателей карт из отчета. На сервере для текущей страницы отчета готовиться этот объект и передается клиенту. 
	/// </summary>
	public class BeforeReadCardholdersData
	{
		/// <summary>
		/// Looked up by the row's ObjectID; when empty, the cardholder-type filter is skipped even
		/// if a type is requested.
		/// </summary>
		public Dictionary<int, CardholderType> CarholderIdToVisitor { get; set; } = new Dictionary<int, CardholderType>();
		public Dictionary<int, string> CarholderIdToEmployeeId { get; set; } = new Dictionary<int, string>();

        public IEnumerable<HistoricalLogRow> Filter(IEnumerable<HistoricalLogRow> rows, FilterCategory singleCategory, CardholderType? cardholderType, HardwareType hardwareType)
        {
            // Rows whose ObjectID is not in the map are dropped rather than kept, so only known
            // cardholders of the requested type survive.
            if (CarholderIdToVisitor.Count > 0 && cardholderType != null)
			{
				rows = rows.Where(r => CarholderIdToVisitor.ContainsKey(r.ObjectID) ? CarholderIdToVisitor[r.ObjectID] == cardholderType : false);
			}

			if (hardwareType != HardwareType.Unknown)
			{
				rows = rows.Where(r => r.HardwareTypeID == hardwareType);
			}

			switch (singleCategory)
			{
				case FilterCategory.CardholderAccessDenied:
				case FilterCategory.CardholderAccessGranted:
				case FilterCategory.CardholderStatistics:
					{
						if (CarholderIdToEmployeeId.Count > 0)
						{
							// ParentInfo is overwritten on every row, and set to an empty string
							// when the origin is not a cardholder or has no mapped employee id.
							rows = rows.Select(r => {
								r.ParentInfo = r.OriginTypeID == ObjectType.Cardholder && CarholderIdToEmployeeId.ContainsKey(r.OriginID) ? CarholderIdToEmployeeId[r.OriginID] : string.Empty;
								return r;
							});
						}
					}
					break;
				case FilterCategory.LockedById:
					{
						if (CarholderIdToEmployeeId.Count > 0)
						{
							rows = rows.Select(r => {
								if (CarholderIdToEmployeeId.ContainsKey(r.ObjectID))
                                {
									// Example: ObjectName "Door 1" with a mapped employee id "E17"
									// becomes "Door 1 [E17]".
									r.ObjectName += $" [{CarholderIdToEmployeeId[r.ObjectID]}]";
								}
								return r;
							});
						}
					}
					break;
			}

            return rows;
		}

		public static List<FilterCategory> ConvertCategories(FilterCategory[] filterCategories, out FilterCategory singleCategory)
		{
			List<FilterCategory> categories = new List<FilterCategory>();
			// A null or empty array, or one containing All, expands to every enum value, All
			// included, so singleCategory ends up All.
			if (filterCategories == null || filterCategories.Length == 0 || filterCategories.Any(c => c == FilterCategory.All))
			{
				foreach (FilterCategory filterCategory in Enum.GetValues<FilterCategory>())
				{
					int index = (int)filterCategory;
					categories.Add((FilterCategory)index);
				}
			}
			else
			{
				foreach (FilterCategory category in filterCategories)
				{
					categories.Add(category);
				}
			}
			singleCategory = categories != null && categories.Count == 1 ? (FilterCategory)categories[0] : FilterCategory.All;
			// Order matters here: {CardholderAccessGranted, CardholderVerifyLPR} yields
			// CardholderAccessGranted, but the reversed order leaves All.
			if (singleCategory == FilterCategory.All && filterCategories != null && filterCategories.Length == 2)
			{
				if (filterCategories[0] == FilterCategory.CardholderAccessDenied && filterCategories[1] == FilterCategory.CardholderVerifyLPR)
				{
					singleCategory = FilterCategory.CardholderAccessDenied;
				}
				if (filterCategories[0] == FilterCategory.CardholderAccessGranted && filterCategories[1] == FilterCategory.CardholderVerifyLPR)
				{
					singleCategory = FilterCategory.CardholderAccessGranted;
				}
			}
            return categories;
		}
	}
}
