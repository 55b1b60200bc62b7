/*
 * Wraps the Events_Add, Events_GetID and Events_GetList stored procedures for writing to and
 * reading from the event log. Each method builds a command with LoadStoredProc and chained
 * WithSqlParam calls, runs it, writes the inputs and result to the shared logger at debug level,
 * then returns the result. AddEvent and GetEventID each come as an async and a sync pair with the
 * same parameters, so a change to either procedure's parameters must be made in both. GetEvents
 * reads two result sets in a fixed order: first the event rows, then one row holding MaxID.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumLog;

namespace GalleLin.DataProvider {
    public partial class MillenniumLogContext : DbContext, IMillenniumLog {
        /// <summary>
        /// Returns the first column of the first row that Events_Add produces, unboxed to int. The
        /// cast throws if that value is null, DBNull or not a boxed int.
        /// </summary>
        public async Task<int> AddEvent(Event addEvent, CancellationToken ct) {
            var command = this
                .LoadStoredProc("Events_Add")
                .WithSqlParam("EventCategoryID", DbType.Int16, (short)addEvent.EventCategoryID)
                .WithSqlParam("EventID", DbType.Int16, addEvent.EventID)
                .WithSqlParam("CustomText", DbType.String, addEvent.EventName, p => p.Size = 1024)
                .WithSqlParam("OriginTypeID", DbType.Int16, addEvent.OriginTypeID is null ? null : (short)addEvent.OriginTypeID)
                .WithSqlParam("OriginID", DbType.Int32, addEvent.OriginID)
                .WithSqlParam("OriginName", DbType.String, addEvent.OriginName, p => p.Size = 150)
                .WithSqlParam("ObjectTypeID", DbType.Int16, (short)addEvent.ObjectTypeID)
                .WithSqlParam("ObjectID", DbType.Int32, addEvent.InstanceID)
                .WithSqlParam("ObjectName", DbType.String, addEvent.InstanceName, p => p.Size = 150)
                .WithSqlParam("EncodedCardNumber", DbType.Int64, addEvent.EncodedCardNumber)
                .WithSqlParam("FacilityCode", DbType.Int16, addEvent.FacilityCode)
                .WithSqlParam("ParentInfo", DbType.String, addEvent.ParentInfo, p => p.Size = 150)
                .WithSqlParam("AdditionalInfo", DbType.String, addEvent.AdditionalInfo, p => p.Size = 500)
                .WithSqlParam("HardwareTypeID", DbType.Int16, (byte)addEvent.HardwareTypeID)
                .WithSqlParam("DateAdd", DbType.DateTime, addEvent.EventDate)
                .WithSqlParam("TimeOffset", DbType.Int16, addEvent.EventTimeOffset)
                .WithSqlParam("Tenants", DbType.String, addEvent.Tenants, p => p.Size = 2048);
            // ConfigureAwait(false) lets the rest of the method, including the log call, continue
            // without returning to the caller's synchronization context.
            var result = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);

            logger.LogDebug($"Events_Add {addEvent.ToJson()}{Environment.NewLine}Result:{result}");

            return result;
        }

        /// <summary>
        /// Synchronous twin of the async AddEvent. The parameter list must stay identical to the
        /// one above, or the two paths will write different rows.
        /// </summary>
        public int AddEvent(Event addEvent) {
            var command = this
                .LoadStoredProc("Events_Add")
                .WithSqlParam("EventCategoryID", DbType.Int16, (short)addEvent.EventCategoryID)
                .WithSqlParam("EventID", DbType.Int16, addEvent.EventID)
                .WithSqlParam("CustomText", DbType.String, addEvent.EventName, p => p.Size = 1024)
                .WithSqlParam("OriginTypeID", DbType.Int16, addEvent.OriginTypeID is null ? null : (short)addEvent.OriginTypeID)
                .WithSqlParam("OriginID", DbType.Int32, addEvent.OriginID)
                .WithSqlParam("OriginName", DbType.String, addEvent.OriginName, p => p.Size = 150)
                .WithSqlParam("ObjectTypeID", DbType.Int16, (short)addEvent.ObjectTypeID)
                .WithSqlParam("ObjectID", DbType.Int32, addEvent.InstanceID)
                .WithSqlParam("ObjectName", DbType.String, addEvent.InstanceName, p => p.Size = 150)
                .WithSqlParam("EncodedCardNumber", DbType.Int64, addEvent.EncodedCardNumber)
                .WithSqlParam("FacilityCode", DbType.Int16, addEvent.FacilityCode)
                .WithSqlParam("ParentInfo", DbType.String, addEvent.ParentInfo, p => p.Size = 150)
                .WithSqlParam("AdditionalInfo", DbType.String, addEvent.AdditionalInfo, p => p.Size = 500)
                .WithSqlParam("HardwareTypeID", DbType.Int16, (byte)addEvent.HardwareTypeID)
                .WithSqlParam("DateAdd", DbType.DateTime, addEvent.EventDate)
                .WithSqlParam("TimeOffset", DbType.Int16, addEvent.EventTimeOffset)
                .WithSqlParam("Tenants", DbType.String, addEvent.Tenants, p => p.Size = 2048);
            // The result is read the same way as in the async version, so the same cast rule
            // applies.
            var result = (int)command.ExecuteScalar();

            logger.LogDebug($"Events_Add {addEvent.ToJson()}{Environment.NewLine}Result:{result}");

            return result;
        }

        public async Task<LastEventID> GetEventID(EventStateIDs EventCategoryID, short EventID, int ObjectID, CancellationToken ct) {
            var command = this
                .LoadStoredProc("Events_GetID")
                .WithSqlParam("EventCategoryID", DbType.Int16, (short)EventCategoryID)
                .WithSqlParam("EventID", DbType.Int16, EventID)
                .WithSqlParam("ObjectID", DbType.Int32, ObjectID);
            // The timeout is in seconds, so 3600 allows the procedure up to one hour.
            command.CommandTimeout = 3600;
            IList<LastEventID> list = null;
            // list is set only inside the callback. If the callback never assigns it, list stays
            // null, and the check below handles that.
            await command.ExecuteStoredProcAsync(async h => {
                list = await h.ReadToListAsync<LastEventID>(ct: ct).ConfigureAwait(false);
            }, CommandBehavior.SingleRow, ct: ct).ConfigureAwait(false);
            // Exactly one row yields that row. Zero rows, more than one row or a null list all
            // yield null, because list?.Count is null when list is null and null == 1 is false.
            var result = list?.Count == 1 ? list[0] : null;

            logger.LogDebug($"Events_GetID @EventCategoryID={EventCategoryID}, @EventID={EventID}, @ObjectID={ObjectID}{Environment.NewLine}Result:{result}");

            return result;
        }

        public LastEventID GetEventID(EventStateIDs EventCategoryID, short EventID, int ObjectID) {
            var command = this
                .LoadStoredProc("Events_GetID")
                .WithSqlParam("EventCategoryID", DbType.Int16, (short)EventCategoryID)
                .WithSqlParam("EventID", DbType.Int16, EventID)
                .WithSqlParam("ObjectID", DbType.Int32, ObjectID);
            command.CommandTimeout = 3600;
            IList<LastEventID> list = null;
            // Same flow as the async GetEventID, with blocking calls and no cancellation token.
            command.ExecuteStoredProc(h => {
                list = h.ReadToList<LastEventID>();
            }, CommandBehavior.SingleRow);
            var result = list?.Count == 1 ? list[0] : null;

            logger.LogDebug($"Events_GetID @EventCategoryID={EventCategoryID}, @EventID={EventID}, @ObjectID={ObjectID}{Environment.NewLine}Result:{result}");

            return result;
        }

        /// <summary>
        /// FirstID, TopID and MaxRecords are passed through unchanged, so any paging rules are
        /// applied by the procedure itself.
        /// </summary>
        public async Task<GetEventsResult> GetEvents(int MaxRecords, int OperatorID, string Tenants,
            int FirstID, int TopID, CancellationToken ct) {
            var command = this
                .LoadStoredProc("Events_GetList")
                .WithSqlParam("MaxRecords", DbType.Int32, MaxRecords)
                .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                .WithSqlParam("Tenants", DbType.String, Tenants)
                .WithSqlParam("FirstID", DbType.Int32, FirstID)
                .WithSqlParam("TopID", DbType.Int32, TopID);
            command.CommandTimeout = 3600;
            // MaxID keeps its default value when the second result set has no row.
            var result = new GetEventsResult();
            await command.ExecuteStoredMultiplyResultSetProcAsync(async h => {
                result.Events = await h.ReadToListAsync<Event>(ct: ct).ConfigureAwait(false);
                // Must come after the events are read, because the reader only moves forward from
                // the first result set to the second.
                await h.NextResultAsync(ct);
                var reader = h.Reader;
                if (await reader.ReadAsync(ct).ConfigureAwait(false)) {
                    // The unboxing cast requires MaxID to be a non-null int column. A DBNull or a
                    // wider type throws here.
                    result.MaxID = (int)(reader["MaxID"]);
                }
            }, ct: ct).ConfigureAwait(false);
            // Makes sure callers always get a list, which is empty when the procedure returned no
            // event rows.
            if (result.Events == null) {
                result.Events = new List<Event>();
            }

            // The result is written through its string form, so how much detail appears in the log
            // depends on GetEventsResult.ToString.
            logger.LogDebug($"Events_GetList @MaxRecords={MaxRecords}, @OperatorID={OperatorID}, @Tenants={Tenants}, @FirstID={FirstID}, @TopID={TopID}{Environment.NewLine}Result:{result}");

            return result;
        }
    }
}
