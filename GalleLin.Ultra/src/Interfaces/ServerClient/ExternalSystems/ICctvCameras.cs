/*
 * Cancellable client for CCTV cameras. GetList and Get return the view-model CctvCamera from
 * GalleLin.Ultra.ViewModels.ExternalSystems, while Add and Update take the web-service CctvCamera
 * imported above, so reads and writes use different types.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using System.Threading;


namespace GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems
{
    public interface ICctvCameras
    {
        Task<IEnumerable<GalleLin.Ultra.ViewModels.ExternalSystems.CctvCamera>> GetList(CancellationToken token = default);
        Task Update(CctvCamera camera, CancellationToken token = default);
        Task Delete(int ID, CancellationToken token = default);
        Task<int> Add(CctvCamera camera, CancellationToken token = default);
        Task<GalleLin.Ultra.ViewModels.ExternalSystems.CctvCamera> Get(int ID, CancellationToken token = default);
    }
}
