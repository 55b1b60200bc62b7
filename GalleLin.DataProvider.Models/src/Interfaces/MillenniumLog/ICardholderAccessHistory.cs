/*
 * Declares cardholder access reads: one cardholder's history in blocking and awaitable forms, a
 * location profile looked up by card serial number, and a filtered, date-ranged access log list.
 */
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumLog;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    public interface ICardholderAccessHistory
    {
        IList<CardholderAccessHistory> CardholderAccessHistory(int CardholderID);

        Task<IList<CardholderAccessHistory>> CardholderAccessHistoryAsync(int CardholderID, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// The variants of these members that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<CardholderAccessHistory> GetLocationProfile(int cardSerialNbr);
        /// <summary>
        /// Every filter after tenants is nullable. The card serial number is int? here but a
        /// required int in GetLocationProfile.
        /// </summary>
        Task<IList<CardholderAccessLog>> CardholderAccessHistory_GetList(DateTime startDate, DateTime endDate, string[] tenants, int? cardSerialNumber, bool? outsideAccessPoint, bool? lastDayVisitor, bool? reverse, int top);
    }
}
