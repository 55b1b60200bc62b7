namespace GalleLin.DataProvider
{
    internal static class StringExtensions
    {
        /// <summary>
        /// The text split at each separator; with removeEmpty the empty parts are left out.
        /// </summary>
        public static string[] SplitBy(this string value, string separator, bool removeEmpty)
        {
            return value.Split(separator, removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
        }
    }
}
