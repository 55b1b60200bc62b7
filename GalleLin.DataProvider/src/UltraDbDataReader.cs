/*
 * Lets code that needs a DbDataReader read from any IDataReader. Synchronous members pass straight
 * through. Members that IDataReader lacks (HasRows, enumeration, the async reads, CloseAsync,
 * DisposeAsync) use the wrapped reader's own versions when it is a DbDataReader. Otherwise they
 * fall back to DbDataReader's defaults, which run the synchronous forwarded members. The wrapper
 * owns the wrapped reader: disposing the wrapper disposes it too.
 */
using System.Collections;
using System.Data;
using System.Data.Common;
using GalleLin.DataProvider.Interfaces;

namespace GalleLin.DataProvider;

/// <summary>
/// Thin wrapper that forwards every member to the wrapped reader, as UltraDbCommand does for the
/// command. It is a DbDataReader itself, so the async paths of SprocResults use the provider's own
/// async reads when the wrapped reader is a DbDataReader.
/// </summary>
public class UltraDbDataReader : DbDataReader, IUltraDbDataReader
{
    /// <summary>
    /// Disposed together with the wrapper in Dispose(bool), so its lifetime ends when the wrapper's
    /// does.
    /// </summary>
    private readonly IDataReader reader;

    public UltraDbDataReader(IDataReader reader)
    {
        this.reader = reader;
    }

    /// <summary>
    /// Evaluated again on each access. It is null for a reader that implements only IDataReader,
    /// and that null sends the members below to their fallbacks.
    /// </summary>
    private DbDataReader? DbReader => reader as DbDataReader;

    public override object this[int ordinal] => reader[ordinal];
    public override object this[string name] => reader[name];
    public override int Depth => reader.Depth;
    public override int FieldCount => reader.FieldCount;
    /// <summary>
    /// A plain IDataReader cannot say whether rows exist, so true is reported and only Read tells
    /// for certain.
    /// </summary>
    public override bool HasRows => DbReader?.HasRows ?? true;
    public override bool IsClosed => reader.IsClosed;
    public override int RecordsAffected => reader.RecordsAffected;

    public override bool GetBoolean(int ordinal) => reader.GetBoolean(ordinal);
    public override byte GetByte(int ordinal) => reader.GetByte(ordinal);
    public override long GetBytes(int ordinal, long dataOffset, byte[]? buffer, int bufferOffset, int length) => reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
    public override char GetChar(int ordinal) => reader.GetChar(ordinal);
    public override long GetChars(int ordinal, long dataOffset, char[]? buffer, int bufferOffset, int length) => reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
    public override string GetDataTypeName(int ordinal) => reader.GetDataTypeName(ordinal);
    public override DateTime GetDateTime(int ordinal) => reader.GetDateTime(ordinal);
    public override decimal GetDecimal(int ordinal) => reader.GetDecimal(ordinal);
    public override double GetDouble(int ordinal) => reader.GetDouble(ordinal);
    /// <summary>
    /// For a plain reader, DbEnumerator yields each row as a data record by calling Read on it.
    /// </summary>
    public override IEnumerator GetEnumerator() => DbReader?.GetEnumerator() ?? new DbEnumerator(reader);
    public override Type GetFieldType(int ordinal) => reader.GetFieldType(ordinal);
    public override float GetFloat(int ordinal) => reader.GetFloat(ordinal);
    public override Guid GetGuid(int ordinal) => reader.GetGuid(ordinal);
    public override short GetInt16(int ordinal) => reader.GetInt16(ordinal);
    public override int GetInt32(int ordinal) => reader.GetInt32(ordinal);
    public override long GetInt64(int ordinal) => reader.GetInt64(ordinal);
    public override string GetName(int ordinal) => reader.GetName(ordinal);
    public override int GetOrdinal(string name) => reader.GetOrdinal(name);
    public override DataTable? GetSchemaTable() => reader.GetSchemaTable();
    public override string GetString(int ordinal) => reader.GetString(ordinal);
    public override object GetValue(int ordinal) => reader.GetValue(ordinal);
    public override int GetValues(object[] values) => reader.GetValues(values);
    public override bool IsDBNull(int ordinal) => reader.IsDBNull(ordinal);
    public override bool NextResult() => reader.NextResult();
    public override bool Read() => reader.Read();
    public override void Close() => reader.Close();

    /// <summary>
    /// With a plain reader, DbDataReader's base ReadAsync runs the synchronous Read forwarded above
    /// and returns an already completed task, or a cancelled one when the token is already
    /// cancelled. NextResultAsync, IsDBNullAsync, GetFieldValueAsync and CloseAsync below fall back
    /// the same way.
    /// </summary>
    public override Task<bool> ReadAsync(CancellationToken cancellationToken) =>
        DbReader?.ReadAsync(cancellationToken) ?? base.ReadAsync(cancellationToken);

    public override Task<bool> NextResultAsync(CancellationToken cancellationToken) =>
        DbReader?.NextResultAsync(cancellationToken) ?? base.NextResultAsync(cancellationToken);

    public override Task<bool> IsDBNullAsync(int ordinal, CancellationToken cancellationToken) =>
        DbReader?.IsDBNullAsync(ordinal, cancellationToken) ?? base.IsDBNullAsync(ordinal, cancellationToken);

    public override Task<T> GetFieldValueAsync<T>(int ordinal, CancellationToken cancellationToken) =>
        DbReader?.GetFieldValueAsync<T>(ordinal, cancellationToken) ?? base.GetFieldValueAsync<T>(ordinal, cancellationToken);

    public override Task CloseAsync() => DbReader?.CloseAsync() ?? base.CloseAsync();

    /// <summary>
    /// With a plain reader, the base DisposeAsync calls Dispose(), which reaches Dispose(bool)
    /// below and disposes the wrapped reader.
    /// </summary>
    public override ValueTask DisposeAsync() => DbReader?.DisposeAsync() ?? base.DisposeAsync();

    protected override void Dispose(bool disposing)
    {
        // Disposing the wrapper disposes the wrapped reader as well.
        if (disposing)
            reader.Dispose();
        base.Dispose(disposing);
    }

}
