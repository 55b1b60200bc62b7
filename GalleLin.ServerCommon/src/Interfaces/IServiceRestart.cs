/*
 * Stops, starts or restarts sets of services, and ExecuteCommand applies one ActionType to a
 * single named service. ActionType is nested here, so callers write it as
 * IServiceRestart.ActionType.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IServiceRestart
    {
        Task RestartServices(IEnumerable<GalleLin.Common.Services> Services);
        Task StopServices(IEnumerable<GalleLin.Common.Services> Services);
        Task StartServices(IEnumerable<GalleLin.Common.Services> Services);
        Task ExecuteCommand(ActionType action, string serviceName, GalleLin.Common.Services service);
        enum ActionType
        { Stop, Start, Restart }
    }
}
