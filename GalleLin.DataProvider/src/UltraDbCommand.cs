/*
 * Wraps an ADO.NET DbCommand behind IUltraDbCommand, forwarding every property and execution call
 * to the wrapped command. The async reader call is the only member that changes the result type:
 * it wraps the provider's reader in UltraDbDataReader.
 */
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Interfaces;

namespace GalleLin.DataProvider;

/// <summary>
/// Holds one command for its whole lifetime. Disposing the wrapper disposes that command too, so
/// the wrapper should be treated as its owner.
/// </summary>
public class UltraDbCommand : IUltraDbCommand
{
    /// <summary>
    /// Set only in the constructor. No member replaces it, so every call reaches the same command.
    /// </summary>
    private readonly DbCommand command;


    public UltraDbCommand(DbCommand command)
    {
        this.command = command;
    }


    #region IUltraDbCommand Members

    /// <summary>
    /// Exposes the underlying DbCommand for code that needs provider-specific members not on the
    /// interface.
    /// </summary>
    public DbCommand Command => command;

    #region IDbCommand Members

    public string CommandText
    {
        get => command.CommandText;
        set => command.CommandText = value;
    }

    public int CommandTimeout
    {
        get => command.CommandTimeout;
        set => command.CommandTimeout = value;
    }

    public CommandType CommandType
    {
        get => command.CommandType;
        set => command.CommandType = value;
    }

    public IDbConnection Connection
    {
        get => command.Connection;
        // The as cast turns any IDbConnection that is not a DbConnection into null, which clears
        // the command's connection instead of throwing.
        set => command.Connection = value as DbConnection;
    }

    public IDataParameterCollection Parameters => command.Parameters;

    public IDbTransaction Transaction
    {
        get => command.Transaction;
        // Same as the connection setter: a transaction that is not a DbTransaction is stored as
        // null.
        set => command.Transaction = value as DbTransaction;
    }

    public UpdateRowSource UpdatedRowSource
    {
        get => command.UpdatedRowSource;
        set => command.UpdatedRowSource = value;
    }

    public void Cancel()
    {
        command.Cancel();
    }

    public IDbDataParameter CreateParameter()
    {
        return command.CreateParameter();
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Disposes the wrapped command itself, so it must not be used after this call.
    /// </summary>
    public void Dispose()
    {
        command.Dispose();
    }

    #endregion

    #region IAsyncDisposable Members

    public ValueTask DisposeAsync()
    {
        return command.DisposeAsync();
    }

    #endregion

    #region IDbCommand Members

    public int ExecuteNonQuery()
    {
        return command.ExecuteNonQuery();
    }

    public Task<int> ExecuteNonQueryAsync(CancellationToken cancellationToken = default)
    {
        return command.ExecuteNonQueryAsync(cancellationToken);
    }

    public IDataReader ExecuteReader()
    {
        return command.ExecuteReader();
    }

    /// <summary>
    /// A call with no arguments binds to the parameterless overload above, because C# prefers the
    /// candidate that needs no optional parameters.
    /// </summary>
    public IDataReader ExecuteReader(CommandBehavior behavior = CommandBehavior.Default)
    {
        return command.ExecuteReader(behavior);
    }

    public async Task<IUltraDbDataReader> ExecuteReaderAsync(CommandBehavior behavior = CommandBehavior.Default,
        CancellationToken cancellationToken = default)
    {
        // ConfigureAwait(false) lets the continuation that wraps the reader run without returning
        // to the caller's context.
        var reader = await command.ExecuteReaderAsync(behavior, cancellationToken).ConfigureAwait(false);
        // The caller receives the wrapper and disposes it, not the raw DbDataReader.
        return new UltraDbDataReader(reader);
    }

    public object ExecuteScalar()
    {
        return command.ExecuteScalar();
    }

    public async Task<object> ExecuteScalarAsync(CancellationToken cancellationToken = default)
    {
        return await command.ExecuteScalarAsync(cancellationToken);
    }

    public void Prepare()
    {
        command.Prepare();
    }

    public Task PrepareAsync(CancellationToken cancellationToken = default)
    {
        return command.PrepareAsync(cancellationToken);
    }

    #endregion

    #endregion
}
