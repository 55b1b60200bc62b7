/*
 * Declares alarm history reads. They return the last history ID, the last AlarmState recorded for
 * one alarm, and history lists selected by an ID array or by a nullable long log ID.
 */
using GalleLin.DataProvider.Models.MillenniumLog;
using GalleLin.Common;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    public interface IAlarmHistory
    {
        /// <summary>
        /// This read and the last-state read each have a blocking and an awaitable form, and the
        /// awaitable form adds an optional CancellationToken.
        /// </summary>
        int AlarmHistory_GetLastID();

        Task<int> AlarmHistory_GetLastIDAsync(CancellationToken ct = default(CancellationToken));

        AlarmState AlarmHistory_GetLastState(int AlarmID);

        Task<AlarmState> AlarmHistory_GetLastStateAsync(int AlarmID, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// The variants of these members that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<IList<AlarmHistory>> GetList(int[] ids);
        Task<IList<AlarmHistory>> GetListWithPhotoFileName(int[] ids);
        Task<IList<AlarmHistory>> GetNewAlarms(long? oldNewestLogID);
    }
}
