/*
 * Adds by-name overloads of the IDataReader getters so callers can read a column of the current
 * row by its name instead of its ordinal. Most overloads look up the ordinal with GetOrdinal and
 * pass it to the reader's own typed getter. GetInt16, GetInt32 and GetByte instead read the value
 * through the name indexer and convert it. GetString reads through the indexer and casts.
 */
using System;
using System.Data;
using System.Text;

namespace GalleLin.Services.Scheduler.CardholdersImportExport
{
    public static class IDataReaderExtention
    {
        /// <summary>
        /// Goes through Convert rather than a typed getter, so any convertible stored value works:
        /// a long 42 or a string "42" both yield 42. A DBNull throws InvalidCastException, and an
        /// out-of-range value such as 40000 throws OverflowException.
        /// </summary>
        public static short GetInt16(this IDataReader reader, string ColumnName)
        {
            return Convert.ToInt16(reader[ColumnName]);
        }
        public static int GetInt32(this IDataReader reader, string ColumnName)
        {
            return Convert.ToInt32(reader[ColumnName]);
        }
        public static bool GetBoolean(this IDataReader reader, string ColumnName)
        {
            // The int ordinal picks the reader's own getter, so no value conversion happens and
            // the provider decides whether the column's type is accepted.
            return reader.GetBoolean(reader.GetOrdinal(ColumnName));
        }
        public static byte GetByte(this IDataReader reader, string ColumnName)
        {
            return Convert.ToByte(reader[ColumnName]);
        }
        /// <summary>
        /// Returns what the provider's GetBytes returns, with the offsets and length passed through
        /// unchanged, so chunked reads keep their usual meaning.
        /// </summary>
        public static long GetBytes(this IDataReader reader, string ColumnName, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return reader.GetBytes(reader.GetOrdinal(ColumnName), fieldOffset, buffer, bufferoffset, length);
        }
        public static char GetChar(this IDataReader reader, string ColumnName)
        {
            return reader.GetChar(reader.GetOrdinal(ColumnName));
        }
        public static long GetChars(this IDataReader reader, string ColumnName, long fieldOffset, char[] buffer, int bufferoffset, int length)
        {
            return reader.GetChars(reader.GetOrdinal(ColumnName), fieldOffset, buffer, bufferoffset, length);
        }
        public static DateTime GetDateTime(this IDataReader reader, string ColumnName)
        {
            return reader.GetDateTime(reader.GetOrdinal(ColumnName));
        }
        public static decimal GetDecimal(this IDataReader reader, string ColumnName)
        {
            return reader.GetDecimal(reader.GetOrdinal(ColumnName));
        }
        public static long GetInt64(this IDataReader reader, string ColumnName)
        {
            return reader.GetInt64(reader.GetOrdinal(ColumnName));
        }
        public static float GetFloat(this IDataReader reader, string ColumnName)
        {
            return reader.GetFloat(reader.GetOrdinal(ColumnName));
        }
        public static Guid GetGuid(this IDataReader reader, string ColumnName)
        {
            return reader.GetGuid(reader.GetOrdinal(ColumnName));
        }

        public static string GetString(this IDataReader reader, string ColumnName)
        {
            // The "as" cast yields null for DBNull or any non-string value instead of throwing.
            return reader[reader.GetOrdinal(ColumnName)] as string;
        }
    }
}
