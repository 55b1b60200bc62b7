/*
 * Asynchronous contract to list, add, update and delete grouped schedules, with deletion by
 * integer ID.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using System.Collections.Generic;


namespace GalleLin.Ultra.Interfaces.ServerClient.Settings
{

    public interface IGroupedSchedules
    {
        Task<IEnumerable<GroupedSchedule>> GetList(CancellationToken token = default);

        /// <summary>
        /// Returns a GroupScheduleCreateResponse object rather than a plain int.
        /// </summary>
        Task<GroupScheduleCreateResponse> Add(GroupedSchedule schedule, CancellationToken token = default);

        Task Update(GroupedSchedule schedule, CancellationToken token = default);

        Task Delete(int ID, CancellationToken token = default);
    }

}
