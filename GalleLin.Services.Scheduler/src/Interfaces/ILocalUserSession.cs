using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.Scheduler.Interfaces
{
    /// <summary>
    /// The scheduler's own session store behind the UserSession gRPC service; the web monitor also
    /// lists its sessions.
    /// </summary>
    public interface ILocalUserSession : IUserSession
    {
        /// <summary>
        /// An HTML table of the open sessions for the web monitor page.
        /// </summary>
        string GetActiveOperatorsTable();
    }
}
