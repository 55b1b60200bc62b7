/*
 * Cuts string fields to a maximum length when writing CSV, then hands them to CsvHelper's standard
 * string conversion.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;

namespace GalleLin.ExTasks.Dahua.Services
{
    class TrimmedTextConverter : StringConverter
    {
        private int limit;

        public TrimmedTextConverter(int limit = 0)
        {
            this.limit = limit;
        }
        public override string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            // A null value is written as an empty string.
            string text = value?.ToString() ?? string.Empty;
            // With limit 24, a 30-character plate keeps its first 24 characters. Reading is
            // unchanged, because only ConvertToString is overridden.
            if (text.Length > limit)
            {
                text = text.Substring(0, limit);
            }
            return base.ConvertToString(text, row, memberMapData);
        }
    }
}
