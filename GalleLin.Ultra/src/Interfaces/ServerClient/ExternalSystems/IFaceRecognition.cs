/*
 * Asynchronous reading and saving of FaceRecognitionSettings, plus two sync operations that take
 * no arguments and return no value.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

namespace GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;

public interface IFaceRecognition
{
    Task<FaceRecognitionSettings> Get(CancellationToken token = default);
    /// <summary>
    /// Save returns a settings object rather than nothing, so the caller gets a value back after
    /// saving.
    /// </summary>
    Task<FaceRecognitionSettings> Save(FaceRecognitionSettings settings, CancellationToken token = default);
    Task CamerasSync(CancellationToken token = default);
    Task FacesSync(CancellationToken token = default);
}
