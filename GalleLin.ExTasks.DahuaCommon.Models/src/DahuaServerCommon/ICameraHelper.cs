using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ExTasks.DahuaCommon.Models;

namespace GalleLin.ExTasks.DahuaServerCommon;

/// <summary>
/// One camera's link, as GalleLin.ExTasks.Dahua's DahuaCameraService loads it from submodules/DahuaHelper.dll
/// (CameraHelper): start and stop, a credential check, the connection state and a plate-list upload.
/// </summary>
public interface ICameraHelper
{
    void Start(int CompanyID, CCTVCamera cctvCamera, Camera camera, ICameraService cameraService, ILoggerAdapter logger, IServiceProvider serviceProvider);

    bool ValidateCredential(Camera config);

    void Stop();

    bool IsConnected { get; }

    Task<bool> UploadFile(string fileName, int PlatesCount);
}
