/*
 * Sends ImageVerificationSettings for update; returns nothing and takes an optional cancellation
 * token.
 */
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.EventMonitor
{
    public interface IImageVerification
    {
        Task Update(ImageVerificationSettings settings, CancellationToken token = default);
    }
}
