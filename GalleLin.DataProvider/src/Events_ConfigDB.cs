/*
 * All 29 public methods share one signature, taking a context and the raw value, and the same
 * body, returning the private Text helper's result. They therefore differ only in their names, and
 * every field follows one conversion rule.
 */
using System.Globalization;
using Microsoft.EntityFrameworkCore;

namespace GalleLin.DataProvider
{
    /// <summary>
    /// Prepares the text fields of a historical log row for the Events_Add parameters of
    /// MillenniumLogContext.Events_AddFromFile: each value is sent as its invariant text, null as null.
    /// </summary>
    internal static class Events_ConfigDB
    {
        /// <summary>
        /// A null value stays null. Any other value goes through Convert.ToString with the
        /// invariant culture, so the text does not depend on the machine's regional settings. For
        /// example, the double 1234.5 becomes "1234.5" rather than "1234,5" under a comma-decimal
        /// culture, and true becomes "True". A DBNull value is not null, so it passes the check and
        /// is converted instead of being returned as null.
        /// </summary>
        private static string? Text(object? value) => value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);

        public static string? Event(DbContext context, object? value) => Text(value);
        public static string? Tenant(DbContext context, object? value) => Text(value);
        public static string? MilestoneKind(DbContext context, object? value) => Text(value);
        public static string? InstanceID(DbContext context, object? value) => Text(value);
        public static string? InstanceHost(DbContext context, object? value) => Text(value);
        /// <summary>
        /// A time value is also formatted with invariant rules, so its text layout does not follow
        /// the machine's culture either.
        /// </summary>
        public static string? SampleTime(DbContext context, object? value) => Text(value);
        public static string? User(DbContext context, object? value) => Text(value);
        public static string? UserHost(DbContext context, object? value) => Text(value);
        public static string? Object(DbContext context, object? value) => Text(value);
        public static string? ObjectType(DbContext context, object? value) => Text(value);
        public static string? Kind(DbContext context, object? value) => Text(value);
        public static string? Type(DbContext context, object? value) => Text(value);
        public static string? Category(DbContext context, object? value) => Text(value);
        public static string? Source(DbContext context, object? value) => Text(value);
        public static string? Cluster(DbContext context, object? value) => Text(value);
        public static string? InstanceName(DbContext context, object? value) => Text(value);
        public static string? ObjectName(DbContext context, object? value) => Text(value);
        public static string? ObjectPath(DbContext context, object? value) => Text(value);
        public static string? ObjectOperators(DbContext context, object? value) => Text(value);
        public static string? AdditionalPropName(DbContext context, object? value) => Text(value);
        public static string? AdditionalPropValue(DbContext context, object? value) => Text(value);
        public static string? SerialNumber(DbContext context, object? value) => Text(value);
        public static string? ObjectDescription(DbContext context, object? value) => Text(value);
        public static string? Param(DbContext context, object? value) => Text(value);
        public static string? DivisionID(DbContext context, object? value) => Text(value);
        public static string? Division(DbContext context, object? value) => Text(value);
        public static string? EmployeeID(DbContext context, object? value) => Text(value);
        /// <summary>
        /// Numeric IDs such as this one arrive as their invariant digits; for example, 42 becomes
        /// "42".
        /// </summary>
        public static string? MinAuthOperatorLevelID(DbContext context, object? value) => Text(value);
        public static string? TimeZone(DbContext context, object? value) => Text(value);
    }
}
