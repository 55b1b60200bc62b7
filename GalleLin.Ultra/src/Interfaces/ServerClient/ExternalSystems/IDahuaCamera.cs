/*
 * Two asynchronous checks on a Camera model, each yielding a bool and taking an optional
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ExTasks.DahuaCommon.Models;

namespace GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;

public interface IDahuaCamera
{
    Task<bool> ValidateAddress(Camera camera, CancellationToken token = default);
    Task<bool> ValidateCredential(Camera camera, CancellationToken token = default);
}
