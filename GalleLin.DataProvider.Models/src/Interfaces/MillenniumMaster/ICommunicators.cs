/*
 * Declares listing of Communicator records, with Enabled defaulting to true in both the blocking
 * and awaitable forms.
 */
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumMaster;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumMaster
{
    public interface ICommunicators
    {
        IList<Communicator> Communicators_GetList(bool Enabled = true);

        Task<IList<Communicator>> Communicators_GetListAsync(bool Enabled = true, CancellationToken ct = default(CancellationToken));

    }
}
