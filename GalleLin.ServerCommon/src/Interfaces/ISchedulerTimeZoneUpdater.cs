/*
 * Updates the time zone of the schedules in a named database and accepts a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface ISchedulerTimeZoneUpdater
    {
        Task UpdateSchedulesTimeZoneAsync(string DatabaseName, CancellationToken ct = default);
    }
}
