using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Concurrent;
using GalleLin.Common;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.RoutingManager
{
    /// <summary>
    /// Command processor contract; Stop is the only member it adds to the inherited controller and
    /// version interfaces.
    /// </summary>
    public interface ICommandProcessor : IControllerManager, IVersions, IVersion
    {
        public void Stop();
        /// <summary>
        /// One command, sent as a batch of one.
        /// </summary>
        Task SendCommandMessage(CommandMessage message);
    }
}
