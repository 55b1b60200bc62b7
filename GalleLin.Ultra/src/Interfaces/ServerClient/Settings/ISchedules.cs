/*
 * Asynchronous contract for scheduled tasks: listing them by ScheduleTaskType, saving one, and
 * deleting one by integer ID.
 */
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using System.Threading;
using System.Collections.Generic;

namespace GalleLin.Ultra.Interfaces.ServerClient.Settings
{

    public interface ISchedules
    {
        Task<IEnumerable<ScheduledTask>> GetList(ScheduleTaskType ScheduleType, CancellationToken token = default);

        /// <summary>
        /// There is no separate Add or Update; this single Save returns an int.
        /// </summary>
        Task<int> Save(ScheduledTask schedule, CancellationToken token = default);

        Task Delete(int ID, CancellationToken token = default);

    }

  
}
