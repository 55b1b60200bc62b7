/*
 * Declares loading scheduled tasks of one schedule type into a tree form, and saving one scheduled
 * task back.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.Settings
{
    public interface ISchedules
    {
        /// <summary>
        /// The element type is written in full so it resolves to the SystemAdministration scheduled
        /// task.
        /// </summary>
        Task<ObservableCollection<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.ScheduledTask>> LoadSchedules(ITreeForm form, ScheduleTaskType ScheduleType, ILongTask? LongTask = null);

        /// <summary>
        /// Returns a bool rather than completing without a result.
        /// </summary>
        Task<bool> Save(ITreeForm form, ScheduledTask schedule);

    }
}
