using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Define interface methods associated with tools of rebuldindexes
    /// </summary>
    public interface IRebuldIndexes
    {
        /// <summary>
        /// Method executes command which rebuld indexes in tables.
        /// <br/>
        /// !!! CAUTION !!!
        /// <br/>
        /// Executes command without
        /// logging!!! Insert operation first, delete second
        /// </summary>
        void RebuldIndexes();
        /// <inheritdoc cref="RebuldIndexes"/>
        /// <returns>TASK</returns>
        Task RebuldIndexesAsync(CancellationToken ct = default);
    }
}
