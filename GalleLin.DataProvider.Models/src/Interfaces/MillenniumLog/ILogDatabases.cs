/*
 * Declares reads and writes of LogDatabase rows: listing them, optionally bounded by start and end
 * dates, and adding one. An unfiltered awaitable list is also declared.
 */
using System;
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumLog;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    public interface ILogDatabases
    {
        IList<LogDatabase> LogDatabases_GetList(DateTime? StartDate = null, DateTime? EndDate = null);

        Task<IList<LogDatabase>> LogDatabases_GetListAsync(
            DateTime? StartDate = null,
            DateTime? EndDate = null,
            CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// Add returns an int, unlike the void adds for event categories and event types.
        /// </summary>
        int LogDatabases_Add(LogDatabase logDatabase);

        Task<int> LogDatabases_AddAsync(LogDatabase logDatabase,
            CancellationToken ct = default(CancellationToken));


        /// <summary>
        /// The variant of this member that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<IList<LogDatabase>> GetList();
    }
}
