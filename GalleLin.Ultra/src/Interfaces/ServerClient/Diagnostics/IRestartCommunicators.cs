/*
 * Sends a CommunicatorsToRestart model to restart communicators; returns nothing and takes an
 * optional token.
 */
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Diagnostics;
using GalleLin.Common;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Diagnostics
{
    public interface IRestartCommunicators
    {
        Task Restart(CommunicatorsToRestart model, CancellationToken token = default);
    }
}
