/*
 * Calls two stored procedures through this context: one reads operator command results filtered by
 * optional operator, command, object and object type, and the other inserts one event filter
 * detail. Each procedure has a synchronous and an asynchronous method that build the same
 * parameter list with LoadStoredProc and WithSqlParam, run it, then write a debug log entry. The
 * read methods return an empty list instead of null when no rows were assigned. The calls share
 * nothing but the context and its logger.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using Microsoft.EntityFrameworkCore;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        /// <summary>public System.Collections.Generic.IList<GalleLin.DataProvider.Models.MillenniumNet.OperatorCommandResult> OperatorCommandResult_GetList(Nullable<int> OperatorID, Nullable<HardwareCommands> CommandID, Nullable<int> ObjectID, Nullable<ObjectType> ObjectTypeID)</summary>
        public IList<OperatorCommandResult> OperatorCommandResult_GetList(Nullable<int> OperatorID, Nullable<HardwareCommands> CommandID, Nullable<int> ObjectID, Nullable<ObjectType> ObjectTypeID)
        {
            // The enum filters are cast to int? and short? to match their DbType of Int32 and
            // Int16, so the parameter carries the numeric value and a null filter stays null.
            var command =
                this.LoadStoredProc("OperatorCommandResult_GetList")
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                    .WithSqlParam("CommandID", DbType.Int32, (int?)CommandID)
                    .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                    .WithSqlParam("ObjectTypeID", DbType.Int16, (short?)ObjectTypeID);
            // This stays null if the callback never assigns it; the return below turns that into
            // an empty list.
            IList<OperatorCommandResult> result = null;
            // SingleResult tells the provider to expect one result set, and the callback fills the
            // list from it.
            command.ExecuteStoredProc((handler) =>
                {
                    result =
                        handler.ReadToList<OperatorCommandResult>(null, int.MaxValue);
                }, System.Data.CommandBehavior.SingleResult);

            // The whole result list is serialized into the message; the ?. operator stops a null
            // result from throwing and leaves that part of the message empty.
            this.logger.LogDebug($"OperatorCommandResult_GetList @OperatorID={OperatorID}, @CommandID={CommandID}, @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID}{Environment.NewLine}{result?.ToJson()}");
            // Callers can always enumerate the returned list without a null check.
            return result ?? new List<OperatorCommandResult>();
        }

        /// <summary>public System.Threading.Tasks.Task<System.Collections.Generic.IList<GalleLin.DataProvider.Models.MillenniumNet.OperatorCommandResult>> OperatorCommandResult_GetListAsync(Nullable<int> OperatorID, Nullable<HardwareCommands> CommandID, Nullable<int> ObjectID, Nullable<ObjectType> ObjectTypeID, System.Threading.CancellationToken ct)</summary>
        public async System.Threading.Tasks.Task<IList<OperatorCommandResult>> OperatorCommandResult_GetListAsync(Nullable<int> OperatorID, Nullable<HardwareCommands> CommandID, Nullable<int> ObjectID, Nullable<ObjectType> ObjectTypeID, System.Threading.CancellationToken ct)
        {
            // This parameter list must match the synchronous version, so change both together if
            // the procedure's signature changes.
            var command =
                this.LoadStoredProc("OperatorCommandResult_GetList")
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                    .WithSqlParam("CommandID", DbType.Int32, (int?)CommandID)
                    .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                    .WithSqlParam("ObjectTypeID", DbType.Int16, (short?)ObjectTypeID);
            IList<OperatorCommandResult> result = null;
            // The same token goes to both the execute call and the reader, and
            // ConfigureAwait(false) lets the continuation run without the captured context.
            await command.ExecuteStoredProcAsync(async (handler) =>
                {
                    result =
                        await handler.ReadToListAsync<OperatorCommandResult>(null, int.MaxValue, ct)
                            .ConfigureAwait(false);
                }, System.Data.CommandBehavior.SingleResult, ct).ConfigureAwait(false);

            this.logger.LogDebug($"OperatorCommandResult_GetList @OperatorID={OperatorID}, @CommandID={CommandID}, @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID}{Environment.NewLine}{result?.ToJson()}");
            return result ?? new List<OperatorCommandResult>();
        }

        /// <summary>public void OperatorEventFilterDetails_Add(GalleLin.DataProvider.Models.MillenniumNet.OperatorEventFilterDetail detail)</summary>
        public void OperatorEventFilterDetails_Add(GalleLin.DataProvider.Models.MillenniumNet.OperatorEventFilterDetail detail)
        {
            // A null detail throws when its first property is read, before anything is sent.
            // EventCategoryID is cast to a non-nullable short, so this parameter always has a
            // value.
            var command =
                this.LoadStoredProc("OperatorEventFilterDetails_Add")
                    .WithSqlParam("OperatorEventFilterID", DbType.Int32, detail.OperatorEventFilterID)
                    .WithSqlParam("EventCategoryID", DbType.Int16, (short)detail.EventCategoryID)
                    .WithSqlParam("EventTypeID", DbType.Int16, detail.EventTypeID);
            // No rows are read back, and the log line below is written only if the call returns
            // without throwing.
            command.ExecuteNonQuery();
            this.logger.LogDebug($"OperatorEventFilterDetails_Add {detail.ToJson()}");
        }

        /// <summary>public System.Threading.Tasks.Task OperatorEventFilterDetails_AddAsync(GalleLin.DataProvider.Models.MillenniumNet.OperatorEventFilterDetail detail, System.Threading.CancellationToken ct)</summary>
        public async System.Threading.Tasks.Task OperatorEventFilterDetails_AddAsync(GalleLin.DataProvider.Models.MillenniumNet.OperatorEventFilterDetail detail, System.Threading.CancellationToken ct)
        {
            // This mirrors the synchronous insert, so change both together.
            var command =
                this.LoadStoredProc("OperatorEventFilterDetails_Add")
                    .WithSqlParam("OperatorEventFilterID", DbType.Int32, detail.OperatorEventFilterID)
                    .WithSqlParam("EventCategoryID", DbType.Int16, (short)detail.EventCategoryID)
                    .WithSqlParam("EventTypeID", DbType.Int16, detail.EventTypeID);
            // The detail is logged only after the awaited insert finishes, and a cancelled or
            // failed call skips the log.
            await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
            this.logger.LogDebug($"OperatorEventFilterDetails_Add {detail.ToJson()}");
        }

    }
}
