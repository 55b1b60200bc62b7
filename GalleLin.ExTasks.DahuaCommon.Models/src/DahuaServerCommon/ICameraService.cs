using GalleLin.Common;
using static GalleLin.Common.EventStateValue.DahuaCamera;

namespace GalleLin.ExTasks.DahuaServerCommon;

/// <summary>
/// What a camera helper calls back on the module (GalleLin.ExTasks.Dahua's DahuaCameraService): its events, and the end
/// of a plate-list upload.
/// </summary>
public interface ICameraService
{
    void SendEvent(HardwareEventMessage message, DahuaCameraEvent eventType);

    Task DownloadPlatesCompleted(string fileName, int cameraID);

    Task ProcessEventMessage(HardwareEventMessage message);
}
