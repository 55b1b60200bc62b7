/*
 * Declares per-operator active card handling, all awaitable: adding cards from an XML string,
 * reading inactive cards through an open data reader, and clearing them.
 */
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Threading.Tasks;
using System.Threading;
using System.Data.Common;

#pragma warning disable CS0618
namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Warning CS0618 is silenced before the namespace and restored after it, so the suppression
    /// covers this whole interface.
    /// </summary>
    public interface IActiveCards
    {
        Task ActiveCards_AddAsync(int OperatorID, string xml, CancellationToken ct = default(CancellationToken));

        Task<IUltraDbDataReader> InActiveCards_GetListAsync(int OperatorID, CancellationToken ct = default(CancellationToken));

        Task ActiveCards_ClearAsync(int OperatorID, CancellationToken ct = default(CancellationToken));
    }
}
#pragma warning restore
