/*
 * Declares event storage and reads, each blocking and awaitable. They add an event directly or
 * from a historical log row, look up an ID by category, short event ID and object ID, read the
 * last event ID, and list events by operator, tenants and ID bounds. A wide date-ranged list and a
 * description lookup by 64-bit ID are also declared.
 */
using GalleLin.DataProvider.Models.MillenniumLog;
using GalleLin.Common;
using GalleLin.Common.HistoricalLog;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    public interface IEvents
    {
        int Events_Add(Event addEvent);

        /// <summary>
        /// The event parameter is named addEvent in the blocking form but Event here, so
        /// named-argument calls must use the name of the form they call.
        /// </summary>
        Task<int> Events_AddAsync(Event Event, CancellationToken ct = default(CancellationToken));

        LastEventID Events_GetID(EventStateIDs EventCategoryID, short EventID, int ObjectID);

        Task<LastEventID> Events_GetIDAsync(EventStateIDs EventCategoryID, short EventID, int ObjectID, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// Tenants is one string here, while the date-ranged GetList takes a string array.
        /// </summary>
        GetEventsResult Events_GetList(int MaxRecords, int OperatorID, string Tenants, int FirstID, int TopID);

        Task<GetEventsResult> Events_GetListAsync(int MaxRecords, int OperatorID, string Tenants, int FirstID, int TopID, CancellationToken ct = default(CancellationToken));

        int Events_GetLastID();

        Task<int> Events_GetLastIDAsync(CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// Takes the same HistoricalLogRow type whose card reader names CleanObjectName shortens.
        /// </summary>
        void Events_AddFromFile(HistoricalLogRow record);

        Task Events_AddFromFileAsync(HistoricalLogRow record, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// The variants of these members that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<IList<Event>> GetList(DateTime startDate, DateTime endDate, string filterEventCategory, string[] tenants, int? switchNbr, string order, string include, bool includeDescription, Int64 endLogID, int top, bool getUserData, bool getExportData, bool getEventID, Int64 startLogID, bool returnLogID, bool returnDatetimeTransaction, bool imagesOnServer, bool returnLogTable, bool returnNodeAddr, bool returnNodeNumber, bool returnTreeID, bool returnSwitch, bool returnNodeSubType);
        Task<IList<Event>> Description(Int64 id);
    }
}
