using System.Globalization;

namespace GalleLin.DataProvider
{
    internal static class DebugStringExtensions
    {
        /// <summary>
        /// A parameter value as the debug lines of the stored-procedure methods write it: "NULL" for
        /// null (as their "?? \"NULL\"" does for text), else its invariant text.
        /// </summary>
        public static string ToUltraDebugString<T>(this T value)
        {
            return value == null ? "NULL" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
