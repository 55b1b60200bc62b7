/*
 * Filter for one object's history: object ID and type, a date range, an int timezone offset and
 * tenant filter text.
 */
using System;
using GalleLin.Common;

namespace GalleLin.ReportCommon.Models
{
    public class HistoryByObjectFilter
    {
        public DateTime DateTimeRangeFrom { get; set; }
        public DateTime DateTimeRangeTo { get; set; }
        public int ObjectID { get; set; }
        public ObjectType ObjectType { get; set; }
        public int TimezoneOffset { get; set; }
        public string TenantFilters { get; set; }
    }
}
