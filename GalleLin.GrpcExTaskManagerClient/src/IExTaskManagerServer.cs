using GalleLin.Common.Interfaces;

namespace GalleLin.ServerCommon.Interfaces
{
    /// <summary>
    /// The external-task manager as its callers see it: a controller manager (commands, companies, versions)
    /// that also runs task commands, takes hardware events and starts/stops.
    /// </summary>
    public interface IExTaskManagerServer : IControllerManager, IExTaskManager, IHardwareEventMessage, IStartStop
    {
    }
}
