/*
 * Reads typed values out of string-keyed report filter dictionaries and turns missing, empty or
 * unparsable entries into fixed defaults instead of throwing. Callers reach one shared instance
 * through Instance. Apart from the readonly offset presets, which GetDateRangeFromOffset compares
 * against to pick calendar-aligned ranges, the class keeps no state between calls.
 * ToStringDictionary flattens object values into the string form that the getters read back.
 * SplitParts and RestoreParts work as a pair: a long JSON string is stored as a small root marker
 * under its key plus numbered chunk entries, and RestoreParts joins and deserializes those chunks,
 * so both calls must use the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GalleLin.Common;
using GalleLin.ReportCommon.Models;
using Newtonsoft.Json;
using Converter = GalleLin.Common.Converter;

namespace GalleLin.ReportCommon
{
    public class ReportFilterHelper
    {
        /// <summary>
        /// Created by the Instance getter on its first read and reused on every later read.
        /// </summary>
        private static ReportFilterHelper _ReportFilterHelper;
        /// <summary>
        /// Every caller gets the same object, and so the same preset values.
        /// </summary>
        public static ReportFilterHelper Instance
        {
            get
            {
                if (_ReportFilterHelper == null)
                {
                    _ReportFilterHelper = new ReportFilterHelper();
                }
                return _ReportFilterHelper;
            }
        }


        #region DateTime presets
        /// <summary>
        /// These are negative offsets that GetDateRangeFromOffset matches exactly; for example,
        /// parsing "-7.00:00:00" gives a value equal to PrevWeek. The 31 days of PrevMonth serve
        /// only as a match value, because the month branch uses calendar months. Prev5Days has no
        /// branch of its own and falls through to the plain offset case.
        /// </summary>
        public readonly TimeSpan PrevDay = TimeSpan.FromDays(-1);
        public readonly TimeSpan Prev5Days = TimeSpan.FromDays(-5);
        public readonly TimeSpan PrevWeek = TimeSpan.FromDays(-7);
        public readonly TimeSpan PrevMonth = TimeSpan.FromDays(-31);

        #endregion

        /// <summary>
        /// Null becomes an empty string, an int array is comma-joined (new[] {3, 5} gives "3,5",
        /// which GetIntArray parses back), and any other value uses ToString.
        /// </summary>
        public Dictionary<string, string> ToStringDictionary(Dictionary<string, object> values)
        {
            return values.ToDictionary(
                k => k.Key,
                v => v.Value == null ? string.Empty :
                (v.Value is int[] ? string.Join(",", (int[])v.Value) :
                v.Value.ToString()));

        }

        /// <summary>
        /// Returns an empty string when the dictionary is null or lacks the key; a stored null
        /// comes back as null.
        /// </summary>
        public string GetString(Dictionary<string, string> filters, string name)
        {
            if (filters == null || !filters.ContainsKey(name))
                return string.Empty;
            return filters[name];
        }

        /// <summary>
        /// A missing key gives defaultValue, and Converter.ToInt32 receives the same default as its
        /// own fallback.
        /// </summary>
        public int GetInt(Dictionary<string, string> filters, string name, int defaultValue = -1)
        {
            if (filters == null || !filters.ContainsKey(name))
                return defaultValue;

            return Converter.ToInt32(filters[name], defaultValue);
        }

        /// <summary>
        /// Unlike GetInt, an unparsable value such as "abc" yields null rather than a default, so
        /// callers can tell an absent value from zero.
        /// </summary>
        public int? GetIntNullable(Dictionary<string, string> filters, string name)
        {
            if (filters == null || !filters.ContainsKey(name))
                return null;

            int res;
            return int.TryParse(filters[name], out res) ? (int?)res : null;
        }

        public bool GetBool(Dictionary<string, string> filters, string name, bool defaultValue = false)
        {
            if (filters == null || !filters.ContainsKey(name))
                return defaultValue;

            return Converter.ToBoolean(filters[name], defaultValue);
        }

        /// <summary>
        /// bool.TryParse accepts only "true" or "false" in any letter case, so "1" or "yes" give
        /// null, and every failing case returns null.
        /// </summary>
        public bool? GetBoolNullable(Dictionary<string, string> filters, string name, bool? defaultValue = null)
        {
            if (filters == null || !filters.ContainsKey(name) || string.IsNullOrEmpty(filters[name]))
                return null;

            if (!bool.TryParse(filters[name], out var val))
                return null;

            return val;
        }

        /// <summary>
        /// Parses with the current culture and converts to UTC, which treats a string without zone
        /// information as local time. Any failure returns DateTime.MinValue, which serves as the
        /// "not set" marker.
        /// </summary>
        public DateTime GetDateTime(Dictionary<string, string> filters, string name)
        {
            if (filters == null || !filters.ContainsKey(name) || string.IsNullOrEmpty(filters[name]))
                return DateTime.MinValue;

            if (!DateTime.TryParse(filters[name], out var dt))
                return DateTime.MinValue;

            return dt.ToUniversalTime();
        }

        /// <summary>
        /// Accepts TimeSpan text such as "-1.00:00:00" or "02:30"; anything else, including a
        /// missing or empty entry, gives TimeSpan.Zero.
        /// </summary>
        public TimeSpan GetTimeSpan(Dictionary<string, string> filters, string name)
        {
            if (filters == null || !filters.ContainsKey(name) || string.IsNullOrEmpty(filters[name]))
                return TimeSpan.Zero;

            if (TimeSpan.TryParse(filters[name], out var timeSpan))
            {
                return timeSpan;
            }

            return TimeSpan.Zero;
        }

        /// <summary>
        /// defaultValue applies only when the entry is missing or empty; otherwise the raw string
        /// goes to Converter.ToEnum.
        /// </summary>
        public TEnum GetEnum<TEnum>(Dictionary<string, string> filters, string name, TEnum defaultValue)
            where TEnum : struct
        {
            if (filters == null || !filters.ContainsKey(name) || string.IsNullOrEmpty(filters[name]))
                return defaultValue;

            var id = Converter.ToInt32(filters[name], -100);
            return Converter.ToEnum<TEnum>(filters[name]);
        }

        /// <summary>
        /// Joins the numeric values of TEnum with commas, so members 0, 1 and 2 give "0,1,2". TEnum
        /// must be int-backed, because each boxed value is unboxed to int.
        /// </summary>
        public string GetAllEnumValues<TEnum>()
        {
            return string.Join(",", from int val in Enum.GetValues(typeof(TEnum)) select val);
        }

        /// <summary>
        /// Splits on commas, skips empty pieces and drops any piece that does not parse, so
        /// "1,,x,3" gives [1, 3]. A missing or empty entry gives an empty array, not null.
        /// </summary>
        public int[] GetIntArray(Dictionary<string, string> filters, string name)
        {
            if (filters == null || !filters.ContainsKey(name) || string.IsNullOrEmpty(filters[name]))
                return new int[] { };

            var strings = filters[name].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            var lst = new List<int>();

            foreach (var s in strings)
            {
                var res = 0;
                if (int.TryParse(s, out res))
                    lst.Add(res);
            }
            return lst.ToArray();
        }

        /// <summary>
        /// Enum.TryParse accepts a member name or a numeric string, so a number outside the defined
        /// members still parses and is returned unchanged.
        /// </summary>
        public ScheduleType? GetScheduleTypesNullable(Dictionary<string, string> filters, string name)
        {

            if (filters == null || !filters.ContainsKey(name) || string.IsNullOrEmpty(filters[name]))
                return null;

            ScheduleType result;

            if (!Enum.TryParse<ScheduleType>(filters[name], out result))
                return null;

            return result;
        }

        /// <summary>
        /// Builds on GetIntArray, so bad pieces are dropped; Enum.ToObject does not check
        /// membership, so undefined numbers become unnamed ScheduleTaskType values.
        /// </summary>
        public ScheduleTaskType[] GetScheduleTaskTypeArray(Dictionary<string, string> filters, string name)
        {
            var lst = new List<ScheduleTaskType>();
            foreach (var i in GetIntArray(filters, name))
            {
                lst.Add((ScheduleTaskType)Enum.ToObject(typeof(ScheduleTaskType), i));
            }
            return lst.ToArray();
        }

        /// <summary>
        /// Expects a run of entries such as "12(3-4567)" or "12(4567)". Group 1 is the ID, optional
        /// group 3 the format number and group 4 the number, so "12(3-4567)" gives ID 12, format 3
        /// and number 4567. Text between matches is ignored.
        /// </summary>
        public CredentialCode[] GetCredentialCodes(Dictionary<string, string> filters, string name)
        {
            if (filters == null || !filters.ContainsKey(name) || string.IsNullOrEmpty(filters[name]))
                return new CredentialCode[] { };

            var lst = new List<CredentialCode>();
            foreach (Match m in Regex.Matches(filters[name], @"(\d+)\(((\d+)-)?(\d+)\)", RegexOptions.Compiled | RegexOptions.Singleline))
            {
                if (m.Success && m.Groups.Count == 5)
                {
                    var id = 0;
                    int.TryParse(m.Groups[1].Value, out id);
                    short formatNum = 0;
                    // When the format part is absent, group 3 is empty, TryParse fails and
                    // formatNum ends as 0.
                    short.TryParse(m.Groups[3].Value, out formatNum);
                    long number = 0;
                    long.TryParse(m.Groups[4].Value, out number);
                    lst.Add(new CredentialCode(number, formatNum) { ID = id }
                            );
                }
            }
            return lst.ToArray();

        }

        /// <summary>
        /// Wraps each item in itemName tags inside an itemsName element, so [1, 2] with "Ids" and
        /// "Id" gives "&lt;Ids&gt;&lt;Id&gt;1&lt;/Id&gt;&lt;Id&gt;2&lt;/Id&gt;&lt;/Ids&gt;". Null
        /// or empty input yields an empty itemName element rather than an itemsName one.
        /// </summary>
        public string ToArrayXml(int[] items, string itemsName, string itemName)
        {
            if (items == null || items.Length == 0)
                return $"<{itemName}></{itemName}>";

            return string.Format("<{0}>{1}</{0}>",
                itemsName,
                string.Join(string.Empty, items.Select(a => string.Format("<{0}>{1}</{0}>", itemName, a))));
        }

        /// <summary>
        /// Turns an offset string into a from/to range; unparsable text keeps the default range of
        /// yesterday to today at midnight.
        /// </summary>
        public void GetDateRangeFromOffset(string value, out DateTime from, out DateTime to)
        {
            to = DateTime.Today;
            from = to.AddDays(-1);
            if (!TimeSpan.TryParse(value, out var timeSpan))
                return;

            if (timeSpan.CompareTo(PrevDay) == 0)
            {
                to = DateTime.Today;
                from = to.AddDays(-1);
                return;
            }
            // Ends on this week's Monday and starts seven days earlier: on a Wednesday DayOfWeek
            // is 3, so to is today minus 2 days.
            if (timeSpan.CompareTo(PrevWeek) == 0)
            {
                to = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek + 1);
                from = to.AddDays(-7);
                return;
            }

            // Covers the whole previous calendar month, from the first of last month up to the
            // first of this month, both at midnight.
            if (timeSpan.CompareTo(PrevMonth) == 0)
            {
                to = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                from = to.AddMonths(-1);
                return;
            }

            // Any other offset is taken by its absolute size and counted back from the current
            // moment, so "02:00:00" and "-02:00:00" both give the last two hours.
            to = DateTime.Now;
            from = to.Add(-timeSpan.Duration());

            return;
        }

        #region for json property partitioning

        /// <summary>
        /// Transformation of a string (json property) longer than partLength to root class.
        /// Added to the result array with numbered keys.
        /// The part of the function that sets the parameter key for the SQL query must be the same.
        /// The json object itself should be xml-encoded before calling this function. 
        /// </summary>       
        /// <param name="parameters">parameters</param>
        /// <param name="key">The key for the json object.</param>
        /// <param name="json">Json object itself.</param>
        /// <param name="partLength">Part string length</param>
        public void SplitParts(Dictionary<string, string> parameters, string key, string json, int partLength = 450)
        {
            if (parameters == null || string.IsNullOrEmpty(key)) return;

            // Short or empty JSON is stored directly under the key; RestoreParts then finds no
            // root marker and deserializes the text as is.
            if (string.IsNullOrEmpty(json) || json.Length <= partLength)
            {
                parameters[key] = json;
                return;
            }

            var parts = _SplitByWidth(json, partLength);
            if (parts == null || parts.Length == 0) return;

            // The root marker records only the chunk count, and the chunks go under key0, key1 and
            // so on. For example, 1000 characters with partLength 450 give chunks of 450, 450 and
            // 100 characters under "Filter0" to "Filter2".
            var root = new RootPartitionableProperty
            {
                IsRoot = true,
                Parts = parts.Length
            };
            // The key's value becomes a JSON object whose IsRoot flag RestoreParts checks first.
            parameters[key] = JsonConvert.SerializeObject(root);
            for (var i = 0; i < parts.Length; i++)
            {
                parameters[$"{key}{i}"] = parts[i];
            }
        }

        private string[] _SplitByWidth(string s, int len)
        {
            if (string.IsNullOrEmpty(s)) return new string[] { };
            if (s.Length <= len) return new[] { s };

            var lst = new List<string>();

            var index = 0;

            // The do-while always yields at least one chunk; with 1000 characters and len 450,
            // index runs 0, 450, 900, and the last chunk holds the remaining 100.
            do
            {
                lst.Add(new string(s.Skip(index).Take(len).ToArray()));
                index += len;
            }
            while (index < s.Length);

            return lst.ToArray();
        }

        /// <summary>
        /// Restore json-array sended with SplitParts function.
        /// The part of the function that sets the parameter key for the SQL query must be the same.       
        /// </summary>       
        /// <param name="parameters">parameters</param>
        /// <param name="key">The key for the json object.</param> 
        public T RestoreParts<T>(Dictionary<string, string> parameters, string key)
        {
            // A missing or empty entry gives default(T).
            if (parameters == null || !parameters.ContainsKey(key)) return default;
            var root = parameters[key];
            if (string.IsNullOrEmpty(root)) return default;

            RootPartitionableProperty rootPartitionableProperty;
            // If the stored text cannot be read as a root marker, for example a JSON array, it is
            // treated as an unsplit value and deserialized straight into T.
            try
            {
                rootPartitionableProperty = JsonConvert.DeserializeObject<RootPartitionableProperty>(root);
            }
            catch (JsonException)
            {
                return JsonConvert.DeserializeObject<T>(root);
            }
            if (rootPartitionableProperty == null) return default;
            // A JSON object without IsRoot set to true is an ordinary value that SplitParts stored
            // whole.
            if (!rootPartitionableProperty.IsRoot)
                return JsonConvert.DeserializeObject<T>(root);

            // Concatenates chunks key0 through key(Parts-1) in order; a missing chunk is skipped
            // instead of raising an error.
            var lst = new List<string>();
            for (var i = 0; i < rootPartitionableProperty.Parts; i++)
            {
                var k = $"{key}{i}";
                if (parameters.ContainsKey(k))
                {
                    lst.Add(parameters[k]);
                }
            }

            var json = string.Join(string.Empty, lst);
            return JsonConvert.DeserializeObject<T>(json);
        }

        #endregion
    }
}
