using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    /// <summary>
    /// Rebuld indexes interface
    /// </summary>
    public interface IRebuldIndexes
    {
        /// <summary>
        /// Rebuilds indexes synchronously; the async variant below does the same work.
        /// </summary>
        void RebuldIndexes();

        /// <summary>
        /// Rebuld indexes async
        /// </summary>
        /// <param name="ct">Сancellation token</param>
        /// <returns>void</returns>
        Task RebuldIndexesAsync(CancellationToken ct = default(CancellationToken));

    }
}
