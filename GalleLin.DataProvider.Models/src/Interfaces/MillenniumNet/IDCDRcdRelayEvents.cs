/*
 * Declares the contract for relay event records: add takes the whole record, delete takes optional
 * relay and event type keys, and list takes an optional relay key. Each sync call has an async
 * twin whose cancellation token defaults to none.
 */
using GalleLin.Common.DCD;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IDCDRcdRelayEvents
    {
        void DCDRcdRelayEvents_Add(DCDRcdRelayEvent relayEvent);

        Task DCDRcdRelayEvents_AddAsync(DCDRcdRelayEvent relayEvent, CancellationToken ct = default);

        /// <summary>
        /// Both parameters default to null when omitted. RcdRelayEventTypeID takes an RcdEventType
        /// value rather than an int.
        /// </summary>
        void DCDRcdRelayEvents_Delete(int? RcdRelayID = null, RcdEventType? RcdRelayEventTypeID = null);

        Task DCDRcdRelayEvents_DeleteAsync(int? RcdRelayID = null, RcdEventType? RcdRelayEventTypeID = null, CancellationToken ct = default);

        /// <summary>
        /// Omitting RcdRelayID passes null. Unlike delete, listing offers no event type filter,
        /// only the relay key.
        /// </summary>
        IList<DCDRcdRelayEvent> DCDRcdRelayEvents_GetList(int? RcdRelayID = null);

        Task<IList<DCDRcdRelayEvent>> DCDRcdRelayEvents_GetListAsync(int? RcdRelayID = null, CancellationToken ct = default);
    }
}
