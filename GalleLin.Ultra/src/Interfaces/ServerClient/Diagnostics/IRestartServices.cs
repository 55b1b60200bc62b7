/*
 * Defines an asynchronous call that restarts a batch of services, each identified by the aliased
 * Common Services type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Diagnostics
{
    using Services = GalleLin.Common.Services;
    /// <summary>
    /// Restarts each listed service.
    /// </summary>
    public interface IRestartServices
    {
        /// <summary>
        /// Omitting the token passes default, which never signals cancellation.
        /// </summary>
        Task Restart(IEnumerable<Services> Services, CancellationToken token = default);
    }
}
