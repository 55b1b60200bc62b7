/*
 * Asynchronous list, add, update and delete of Intercom2N records. It also checks an address
 * string and a set of credentials, and queries a JpegResolution.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

namespace GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;

public interface IIntercom2Ns
{
    Task<IEnumerable<Intercom2N>> GetList(CancellationToken token = default);
    Task<int> Add(Intercom2N intercom, CancellationToken token = default);
    Task Update(Intercom2N intercom, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
    Task<bool> VerifyAddress(string Address, CancellationToken token = default);
    /// <summary>
    /// VerifyCredential and CameraResolution both take an IntercomVerifyCredential, so one object
    /// can serve both calls.
    /// </summary>
    Task<bool> VerifyCredential(IntercomVerifyCredential verifyCredential, CancellationToken token = default);
    Task<JpegResolution> CameraResolution(IntercomVerifyCredential verifyCredential, CancellationToken token = default);
}
