/*
 * Extends IDataReader with awaitable row and result-set advancing, typed field reads, null checks,
 * closing and disposal. Every read call takes an optional CancellationToken, while the close and
 * dispose calls take none.
 */
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces
{
    public interface IUltraDbDataReader : IDataReader
    {
        Task CloseAsync();

        ValueTask DisposeAsync();

        Task<T> GetFieldValueAsync<T>(int ordinal, CancellationToken cancellationToken = default);

        Task<bool> IsDBNullAsync(int ordinal, CancellationToken cancellationToken = default);
        Task<bool> NextResultAsync(CancellationToken cancellationToken = default);

        Task<bool> ReadAsync(CancellationToken cancellationToken = default);


    }
}
