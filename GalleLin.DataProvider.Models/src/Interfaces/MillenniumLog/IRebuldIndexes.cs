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
        /// Rebuilds indexes and gives the rows the procedure returns; the form MillenniumLogContext.ExplicitInterfaces.cs
        /// implements (the void form stands as a plain method of MillenniumLogContext).
        /// </summary>
        Task<IList<Models.MillenniumLog.RebuldIndex>> RebuldIndexes();

        /// <summary>
        /// Rebuld indexes async
        /// </summary>
        /// <param name="ct">Сancellation token</param>
        /// <returns>void</returns>
        Task RebuldIndexesAsync(CancellationToken ct = default(CancellationToken));

    }
}
