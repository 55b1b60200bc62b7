/*
 * Base filter for history reports, made of a date range, an inclusiveness flag, an optional
 * timezone offset and a set of filter categories. SingleCategory reduces the categories to one
 * value when it can. GetObjectTypesFromCategory expands the categories into object types through
 * FilterCategoryHelper, and HistoryReportFilter builds on that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleLin.ReportCommon.Models
{
    public class HistoryBaseReportFilter
    {
        public DateTime DateTimeRangeFrom { get; set; }
        public DateTime DateTimeRangeTo { get; set; }
        public GalleLin.Common.FilterCategory[] FilterCategories { get; set; }

        /// <summary>
        /// A single category returns that category. Two categories return Credentials for
        /// [Credentials, All_System] and Elevator_Drivers_Actions for [Elevator_Drivers_Actions,
        /// All_System], but only in that order. Any other case, including null or [All_System,
        /// Credentials], returns None.
        /// </summary>
        public GalleLin.Common.FilterCategory SingleCategory
        {
            get
            {
                GalleLin.Common.FilterCategory result = GalleLin.Common.FilterCategory.None;
                if (FilterCategories != null && FilterCategories.Length == 1) result = FilterCategories[0];
                if (result == GalleLin.Common.FilterCategory.None && FilterCategories != null && FilterCategories.Length == 2)
                {
                    if (FilterCategories[0] == GalleLin.Common.FilterCategory.Credentials && FilterCategories[1] == GalleLin.Common.FilterCategory.All_System)
                    {
                        result = GalleLin.Common.FilterCategory.Credentials;
                    }

                    if (FilterCategories[0] == GalleLin.Common.FilterCategory.Elevator_Drivers_Actions && FilterCategories[1] == GalleLin.Common.FilterCategory.All_System)
                    {
                        result = GalleLin.Common.FilterCategory.Elevator_Drivers_Actions;
                    }
                }

                return result;
            }
        }
        /// <summary>
        /// Defaults to true when not set.
        /// </summary>
        public bool DateTimeRangeIsInclusive { get; set; } = true;
        public int? TimezoneOffset { get; set; }

        /// <summary>
        /// A null, empty or None-containing category list falls back to the object types
        /// FilterCategoryHelper gives for None. Otherwise each category's types are appended in
        /// order with no de-duplication, so overlapping categories can repeat a type.
        /// </summary>
        public List<GalleLin.Common.ObjectType> GetObjectTypesFromCategory()
        {
            var result = new List<GalleLin.Common.ObjectType>();
            if (FilterCategories == null || FilterCategories.Any() == false || FilterCategories.Contains(GalleLin.Common.FilterCategory.None))
            {
                foreach (var objType in GalleLin.Common.FilterCategoryHelper.GetObjectsByFilterCategory(GalleLin.Common.FilterCategory.None))
                {
                    result.Add(objType);
                }
            }
            else
            {
                foreach (var category in FilterCategories)
                {    
                    foreach (var objType in GalleLin.Common.FilterCategoryHelper.GetObjectsByFilterCategory(category))
                    {
                        result.Add(objType);
                    }

                }
            }
            return result;
        }
    }
}
