/*
 * Formats counts and lists of added, removed, updated and re-downloaded items into event and log
 * text, and picks the earliest or latest of several nullable dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleLin.Communicators.MobileLockOneCommunicator.Common
{
    internal class Utils
    {
        /// <summary>
        /// Each non-empty group adds one "Name:count" part, joined with "; ", for example "Added:2;
        /// Errors:1"; when nothing applies the result is an empty string.
        /// </summary>
        public static string GetEventDetail(IEnumerable<string> added, IEnumerable<string> deleted, IEnumerable<string> updated, IEnumerable<string> fulled, int errors)
        {
            List<string> headerItems = new List<string>();

            if (added != null && added.Any())
            {
                headerItems.Add($"Added:{added.Count()}");
            }
            if (deleted != null && deleted.Any())
            {
                headerItems.Add($"Removed:{deleted.Count()}");
            }
            if (updated != null && updated.Any())
            {
                headerItems.Add($"Updated:{updated.Count()}");
            }
            if (fulled != null && fulled.Any())
            {
                headerItems.Add($"Redownloaded:{fulled.Count()}");
            }
            if (errors > 0)
            {
                headerItems.Add($"Errors:{errors}");
            }

            return string.Join("; ", headerItems);
        }

        /// <summary>
        /// Sections come in the order deleted, added, updated, full; each has a header line
        /// followed by its items, one per line and each indented by a tab.
        /// </summary>
        public static string GetLogDetail(IEnumerable<string> added, IEnumerable<string> deleted, IEnumerable<string> updated, IEnumerable<string> fulled)
        {
            string strMsg = string.Empty;

            if (deleted != null && deleted.Count() != 0)
            {
                strMsg += "DELETED     CardID | LockItemID\r\n\t";
                // The lambda always returns true, so All visits every item; it is used as a loop.
                deleted.All(val => { strMsg += val + "\r\n\t"; return true; });
                // Trims the tab left after the last item so that the next header starts at the
                // beginning of its line.
                strMsg = strMsg.TrimEnd('\t');
            }

            if (added != null && added.Count() != 0)
            {
                strMsg += "ADDED       CardID | LockItemID | CardNumber\r\n\t";
                added.All(val => { strMsg += val + "\r\n\t"; return true; });
                strMsg = strMsg.TrimEnd('\t');
            }

            if (updated != null && updated.Count() != 0)
            {
                strMsg += "UPDATED     CardID | LockItemID | CardNumber\r\n\t";
                updated.All(val => { strMsg += val + "\r\n\t"; return true; });
                strMsg = strMsg.TrimEnd('\t');
            }
            if (fulled != null && fulled.Count() != 0)
            {
                strMsg += "FULL        CardID | LockItemID | CardNumber\r\n\t";
                fulled.All(val => { strMsg += val + "\r\n\t"; return true; });
                strMsg = strMsg.TrimEnd('\t');
            }

            if (string.IsNullOrEmpty(strMsg))
            {
                // Returned when every group is null or empty.
                return "No changes!";
            }

            return "\r\n" + strMsg;
        }

        public static class DB
        {
            public static string GetOperatorName(int id)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Skips null entries; the first value seeds the result and a later value replaces it only
        /// when compare says so, so on ties the earlier one stays. A null array or all-null values
        /// give null.
        /// </summary>
        private static DateTime? _CompareDate(Func<DateTime?, DateTime?, bool> compare, params DateTime?[] values)
        {
            if (values == null)
            {
                return null;
            }

            DateTime? result = null;

            foreach (var value in values)
            {
                if (value.HasValue)
                {
                    if (!result.HasValue)
                    {
                        result = value;
                    }
                    else if (compare(value, result))
                    {
                        result = value;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// For example MinDate(null, 5 May, 3 May) returns 3 May.
        /// </summary>
        public static DateTime? MinDate(params DateTime?[] values)
        {
            return _CompareDate((x, y) => x.HasValue && y.HasValue && x.Value < y.Value, values);
        }

        public static DateTime? MaxDate(params DateTime?[] values)
        {
            return _CompareDate((x, y) => x.HasValue && y.HasValue && x.Value > y.Value, values);
        }
    }
}
