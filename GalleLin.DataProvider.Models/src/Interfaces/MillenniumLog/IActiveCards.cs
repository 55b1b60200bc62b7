/*
 * Declares two active card reads: an awaitable open data reader over cards from a given date, and
 * a list of contact badge models.
 */
using System;
using System.Data.Common;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
#pragma warning disable CS0618
    /// <summary>
    /// Warning CS0618, about use of obsolete members, is turned off around this interface and
    /// restored after it.
    /// </summary>
    public interface IActiveCards
    {

        Task<IUltraDbDataReader> ActiveCards_GetListAsync(DateTime FromDate, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// The variant of this member that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<IList<Models.MillenniumLog.DBContactBadge>> GetActiveCards();
    }
#pragma warning restore
}
