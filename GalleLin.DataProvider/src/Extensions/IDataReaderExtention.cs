using System;
using System.Data;

namespace GalleLin.DataProvider.Extensions
{
    /// <summary>
    /// Column-by-name versions of the IDataReader getters. The overloads built on Convert accept
    /// any convertible column type. The overloads that delegate to typed getters need the
    /// provider's native type for that column.
    /// </summary>
    public static class IDataReaderExtention
    {
        /// <summary>
        /// Gets the value of the specified column as a Short object.
        /// </summary>
        /// <param name="reader">the results reader</param>
        /// <param name="ColumnName">a field name</param>
        /// <returns></returns>
        public static Int16 GetInt16(this IDataReader reader, string ColumnName)
        {
            // DBNull throws InvalidCastException, and a value outside the Int16 range, such as
            // 40000, throws OverflowException.
            return Convert.ToInt16(reader[ColumnName]);
        }
        /// <summary>
        /// Reads the column by name up to three times. Returns defaultValue for null or DBNull.
        /// </summary>
        public static Int16 GetInt16(this IDataReader reader, string ColumnName, Int16 defaultValue)
        {
            if (reader[ColumnName] == null || reader[ColumnName] == DBNull.Value)
                return defaultValue;

            return reader.GetInt16(ColumnName);
        }

        /// <summary>
        /// Gets the value of the specified column as a Int32 object.
        /// </summary>
        /// <param name="reader">the results reader</param>
        /// <param name="ColumnName">a field name</param>
        /// <returns></returns>
        public static Int32 GetInt32(this IDataReader reader, string ColumnName)
        {
            return Convert.ToInt32(reader[ColumnName]);
        }

        public static Int32 GetInt32(this IDataReader reader, string ColumnName, Int32 defaultValue)
        {
            // Returns defaultValue for null or DBNull; otherwise the value is converted as in
            // GetInt32.
            if (reader[ColumnName] == null || reader[ColumnName] == DBNull.Value)
                return defaultValue;

            return reader.GetInt32(ColumnName);
        }

        /// <summary>
        /// Gets the value of the specified column as a Boolean object.
        /// </summary>
        /// <param name="reader">the results reader</param>
        /// <param name="ColumnName">a field name</param>
        /// <returns></returns>
        public static bool GetBoolean(this IDataReader reader, string ColumnName)
        {
            // An unknown column name fails in GetOrdinal. DBNull reaches the provider's typed
            // getter unchanged.
            return reader.GetBoolean(reader.GetOrdinal(ColumnName));
        }

        /// <summary>
        /// Gets the value of the specified column as a Byte object.
        /// </summary>
        /// <param name="reader">the results reader</param>
        /// <param name="ColumnName">a field name</param>
        /// <returns></returns>
        public static byte GetByte(this IDataReader reader, string ColumnName)
        {
            // Values outside 0 to 255, such as 256, throw OverflowException.
            return Convert.ToByte(reader[ColumnName]);
        }

        /// <summary>
        /// Reads a stream of bytes from the specified column, starting at location indicated by fieldOffset, into the buffer, starting at the location indicated by bufferoffset.
        /// </summary>
        /// <param name="reader">the results reader</param>
        /// <param name="ColumnName">the name of a column</param>
        /// <param name="fieldOffset">the index within the field from which to start the read operation</param>
        /// <param name="buffer">the buffer into which to read the stream of bytes</param>
        /// <param name="bufferoffset">the index within the buffer where the write operation is to start</param>
        /// <param name="length">the number of bytes to read</param>
        /// <returns></returns>
        public static long GetBytes(this IDataReader reader, string ColumnName, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            // With a null buffer, IDataReader.GetBytes returns the length of the whole field.
            return reader.GetBytes(reader.GetOrdinal(ColumnName), fieldOffset, buffer, bufferoffset, length);
        }

        /// <summary>
        /// Gets the value of the specified column as a Char object.
        /// </summary>
        /// <param name="reader">the results reader</param>
        /// <param name="ColumnName">a field name</param>
        /// <returns></returns>
        public static char GetChar(this IDataReader reader, string ColumnName)
        {
            return reader.GetChar(reader.GetOrdinal(ColumnName));
        }

        /// <summary>
        /// Reads a stream of characters from the specified column, 
        /// starting at location indicated by fieldOffset, into the buffer, 
        /// starting at the location indicated by bufferoffset.
        /// </summary>
        /// <param name="reader">the results reader</param>
        /// <param name="ColumnName">the name of a column</param>
        /// <param name="fieldOffset">the index within the field from which to start the read operation</param>
        /// <param name="buffer">the buffer into which to read the stream of bytes</param>
        /// <param name="bufferoffset">the index within the buffer where the write operation is to start</param>
        /// <param name="length">the number of bytes to read</param>
        /// <returns></returns>
        public static long GetChars(this IDataReader reader, string ColumnName, long fieldOffset, char[] buffer, int bufferoffset, int length)
        {
            return reader.GetChars(reader.GetOrdinal(ColumnName), fieldOffset, buffer, bufferoffset, length);
        }

        /// <summary>
        /// Gets the value of the specified column as a DateTime object.
        /// </summary>
        /// <param name="reader">the results reader</param>
        /// <param name="ColumnName">a field name</param>
        /// <returns></returns>
        public static DateTime GetDateTime(this IDataReader reader, string ColumnName)
        {
            // The DateTime Kind is whatever the provider returns; MapToList resets it to
            // Unspecified.
            return reader.GetDateTime(reader.GetOrdinal(ColumnName));
        }

        /// <summary>
        /// Gets the value of the specified column as a Decimal object.
        /// </summary>
        /// <param name="reader">the results reader</param>
        /// <param name="ColumnName">a field name</param>
        /// <returns></returns>
        public static decimal GetDecimal(this IDataReader reader, string ColumnName)
        {
            return reader.GetDecimal(reader.GetOrdinal(ColumnName));
        }

        /// <summary>
        /// Gets the value of the specified column as a Int64 object.
        /// </summary>
        /// <param name="reader">the results reader</param>
        /// <param name="ColumnName">a field name</param>
        /// <returns></returns>
        public static Int64 GetInt64(this IDataReader reader, string ColumnName)
        {
            // Unlike GetInt16 and GetInt32, this uses the typed getter, so the column must already
            // hold a 64-bit integer.
            return reader.GetInt64(reader.GetOrdinal(ColumnName));
        }

        public static Int64 GetInt64(this IDataReader reader, string ColumnName, Int64 defaultValue)
        {
            // Returns defaultValue for null or DBNull.
            if (reader[ColumnName] == null || reader[ColumnName] == DBNull.Value)
                return defaultValue;

            return reader.GetInt64(ColumnName);
        }

        /// <summary>
        /// Gets the value of the specified column as a float object.
        /// </summary>
        /// <param name="reader">the results reader</param>
        /// <param name="ColumnName">a field name</param>
        /// <returns></returns>
        public static float GetFloat(this IDataReader reader, string ColumnName)
        {
            return reader.GetFloat(reader.GetOrdinal(ColumnName));
        }

        /// <summary>
        /// Gets the value of the specified column as a Guid object.
        /// </summary>
        /// <param name="reader">the results reader</param>
        /// <param name="ColumnName">a field name</param>
        /// <returns></returns>
        public static Guid GetGuid(this IDataReader reader, string ColumnName)
        {
            return reader.GetGuid(reader.GetOrdinal(ColumnName));
        }

        /// <summary>
        /// Gets the value of the specified column as a string object.
        /// </summary>
        /// <param name="reader">the results reader</param>
        /// <param name="ColumnName">a field name</param>
        /// <returns></returns>
        public static string GetString(this IDataReader reader, string ColumnName)
        {
            // Returns null for DBNull and for any value that is not a string, such as an int
            // column, instead of throwing.
            return reader[reader.GetOrdinal(ColumnName)] as string;
        }

    }
}
