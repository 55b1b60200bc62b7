/*
 * Declares dashboard reads: event and invalid-user statistics over a date range with a roundToMin
 * argument, the database size as text, two 64-bit counters, and a report prepared for a given
 * time.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading.Tasks;
using System.Threading;
using GalleLin.DataProvider.Models.MillenniumLog;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    public interface IDashboard
    {
        /// <summary>
        /// roundToMin defaults to 15 in the blocking and awaitable forms of both statistics reads,
        /// so omitting it gives the same value in every case.
        /// </summary>
        IList<EventsStatistics> Events_EventsStatistics_GetList(DateTime startdate, DateTime enddate, int roundToMin = 15);

        Task<IList<EventsStatistics>> Events_EventsStatistics_GetListAsync(DateTime startdate, DateTime enddate, int roundToMin = 15,
          CancellationToken ct = default(CancellationToken));

        IList<EventsStatistics> Events_InvalidUserStatistics_GetList(DateTime startdate, DateTime enddate, int roundToMin = 15);

        Task<IList<EventsStatistics>> Events_InvalidUserStatistics_GetListAsync(DateTime startdate, DateTime enddate, int roundToMin = 15,
          CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// The size comes back as a string rather than a number, so arithmetic on it needs parsing
        /// first.
        /// </summary>
        string DatabaseSize_Get();

        Task<string> DatabaseSize_GetAsync(CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// The variants of these members that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<Int64> GetTimeCardsReadAllCounter();
        Task<Int64> GetTimeAlarmHistoryAllCounter();
        Task<string> PrepareReport(DateTime time);
    }
}
