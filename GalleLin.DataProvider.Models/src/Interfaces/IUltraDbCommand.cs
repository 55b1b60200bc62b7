/*
 * Pairs the synchronous IDbCommand members with awaitable execute, prepare and dispose calls, and
 * exposes the underlying DbCommand. The async reader call hands back an IUltraDbDataReader rather
 * than a bare DbDataReader.
 */
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces
{
    public interface IUltraDbCommand : IDbCommand
    {
        DbCommand Command { get; }

        ValueTask DisposeAsync();

        Task<int> ExecuteNonQueryAsync(CancellationToken cancellationToken = default);

        Task<IUltraDbDataReader> ExecuteReaderAsync(CommandBehavior behavior = CommandBehavior.Default, CancellationToken cancellationToken = default);

        Task<object> ExecuteScalarAsync(CancellationToken cancellationToken = default);

        Task PrepareAsync(CancellationToken cancellationToken = default);

    }
}
