/*
 * Wraps two stored procedures that return door lists, one filtered by door, controller and
 * operator and one keyed for access levels, each with a blocking and an asynchronous entry point.
 * Every method builds its command with LoadStoredProc and nullable Int32 parameters, then runs it
 * inside ExecuteCode or ExecuteCodeAsync. The single result set is read into a typed list, and the
 * parameters and the JSON-serialized rows are logged at debug level. An empty list stands in for a
 * null result. Exceptions are rethrown through ParseException, which receives the command, and the
 * command is disposed in finally whether the call succeeded or not.
 */
namespace GalleLin.DataProvider{using System;
using System.Collections.Generic;
using System.Data.Common;


using Extensions;
using Models.Common;
using Models.MillenniumNet;
using Interfaces.MillenniumNet;
using Common.Interfaces;
using System.Data;
using GalleLin.DataProvider.Interfaces;
using System.Threading.Tasks;
using System.Threading;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;
using GalleLin.Common;

public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {

        #region Real Stored Procedures

        /// <summary>
        /// All three filters are optional, and each is passed as an Int32 parameter even when it is
        /// null.
        /// </summary>
        public IList<MercuryDoor> MercuryDoors_GetList(int? ID = null, int? ControllerID = null, int? OperatorID = null)
        {
            IList<MercuryDoor> Result = null;
            // The command is declared outside the delegate so the catch block can hand it to
            // ParseException and the finally block can dispose it. It stays null if the failure
            // happened before the command was built.
            IUltraDbCommand cmd = null;
            try { return this.ExecuteCode<IList<MercuryDoor>>(() =>
                {
                    // The null-coalescing assignment means that if ExecuteCode invokes the
                    // delegate a second time, it reuses the command already built instead of
                    // creating and leaking another one.
                    cmd = cmd ??
                        //Sprocs/MercuryDoors_GetList.sql
                        this.LoadStoredProc("MercuryDoors_GetList")
                        .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID)
                        .WithSqlParam("OperatorID", System.Data.DbType.Int32, OperatorID);

                    // CommandBehavior.SingleResult declares that only the first result set is
                    // wanted, and the handler maps that set's rows into MercuryDoor objects.
                    cmd.ExecuteStoredProc((handler) =>
                        {
                            Result = handler.ReadToList<MercuryDoor>();
                        }, CommandBehavior.SingleResult);

                    //log
                    logger.LogDebug($"MercuryDoors_GetList @ID={ID}, @ControllerID={ControllerID}, @OperatorID={OperatorID}{System.Environment.NewLine}{Result?.ToJson()}");

                    // Result stays null if the handler never assigned it. Callers then get an
                    // empty list rather than null, so they can iterate without a null check.
                    return Result ?? new List<MercuryDoor>();
            }); }
            catch (Exception ex) { throw this.ParseException(cmd, ex, logger); }
            finally { cmd?.Dispose(); }
        }

        /// <summary>
        /// Async twin of MercuryDoors_GetList. The token is forwarded both to ExecuteCodeAsync and
        /// to the command execution.
        /// </summary>
        public async Task<IList<MercuryDoor>> MercuryDoors_GetListAsync(int? ID = null, int? ControllerID = null, int? OperatorID = null, CancellationToken ct = default)
        {
            IList<MercuryDoor> Result = null;
            IUltraDbCommand cmd = null;
            try
            {
                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context.
                return await this.ExecuteCodeAsync<IList<MercuryDoor>>(async () =>
                {
                    // Task.WhenAll with no arguments returns an already completed task, so this
                    // await finishes immediately and the delegate carries on synchronously.
                    await Task.WhenAll();

                    cmd = cmd ??
                        //Sprocs/MercuryDoors_GetList.sql
                        this.LoadStoredProc("MercuryDoors_GetList")
                        .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID)
                        .WithSqlParam("OperatorID", System.Data.DbType.Int32, OperatorID);

                    // Passing ct lets a cancellation request stop the database call while it is
                    // running, not only before it starts.
                    await cmd.ExecuteStoredProcAsync((handler) =>
                    {
                        Result = handler.ReadToList<MercuryDoor>();
                    }, CommandBehavior.SingleResult, ct);

                    logger.LogDebug($"MercuryDoors_GetListAsync @ID={ID}, @ControllerID={ControllerID}, @OperatorID={OperatorID}{System.Environment.NewLine}{Result?.ToJson()}");

                    return Result ?? new List<MercuryDoor>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex) { throw this.ParseException(cmd, ex, logger); }
            finally { if (cmd != null) await cmd.DisposeAsync().ConfigureAwait(false); }
        }
        /// <summary>
        /// Lists door objects shaped as ObjectForAccessLevel, filtered by operator and an alternate
        /// tenant, both of which are optional.
        /// </summary>
        public IList<ObjectForAccessLevel> MercuryDoors_GetListForAccessLevel(int? OperatorID = null, int? AltTenantID = null)
        {
            IList<ObjectForAccessLevel> Result = null;
            IUltraDbCommand cmd = null;
            try { return this.ExecuteCode<IList<ObjectForAccessLevel>>(() =>
                {
                    cmd = cmd ??
                        //Sprocs/MercuryDoors_GetListForAccessLevel.sql
                        this.LoadStoredProc("MercuryDoors_GetListForAccessLevel")
                        .WithSqlParam("OperatorID", System.Data.DbType.Int32, OperatorID)
                        .WithSqlParam("AltTenantID", System.Data.DbType.Int32, AltTenantID);

                    // As in the door list, only the first result set is read, here into
                    // ObjectForAccessLevel rows.
                    cmd.ExecuteStoredProc((handler) =>
                        {
                            Result = handler.ReadToList<ObjectForAccessLevel>();
                        }, CommandBehavior.SingleResult);

                    //log
                    logger.LogDebug($"MercuryDoors_GetListForAccessLevel @OperatorID={OperatorID}, @AltTenant={AltTenantID}{System.Environment.NewLine}{Result?.ToJson()}");

                    // An empty list replaces a null Result, so an access-level screen receives
                    // zero rows instead of a null reference.
                    return Result ?? new List<ObjectForAccessLevel>();
            }); }
            catch (Exception ex) { throw this.ParseException(cmd, ex, logger); }
            finally { cmd?.Dispose(); }
        }

        /// <summary>
        /// Async counterpart of MercuryDoors_GetListForAccessLevel, with the same parameters plus a
        /// cancellation token.
        /// </summary>
        public async Task<IList<ObjectForAccessLevel>> MercuryDoors_GetListForAccessLevelAsync(int? OperatorID = null, int? AltTenantID = null, CancellationToken ct = default)
        {
            IList<ObjectForAccessLevel> Result = null;
            IUltraDbCommand cmd = null;
            try
            {
                return await this.ExecuteCodeAsync<IList<ObjectForAccessLevel>>(async () =>
                {
                    await Task.WhenAll();

                    cmd = cmd ??
                        //Sprocs/MercuryDoors_GetListForAccessLevel.sql
                        this.LoadStoredProc("MercuryDoors_GetListForAccessLevel")
                        .WithSqlParam("OperatorID", System.Data.DbType.Int32, OperatorID)
                        .WithSqlParam("AltTenantID", System.Data.DbType.Int32, AltTenantID);

                    // The token reaches the command execution, so a cancelled request ends the
                    // stored procedure call.
                    await cmd.ExecuteStoredProcAsync((handler) =>
                    {
                        Result = handler.ReadToList<ObjectForAccessLevel>();
                    }, CommandBehavior.SingleResult, ct);

                    logger.LogDebug($"MercuryDoors_GetListForAccessLevelAsync @OperatorID={OperatorID}, @AltTenant={AltTenantID}{System.Environment.NewLine}{Result?.ToJson()}");

                    // Returns an empty list in place of null, matching the synchronous version.
                    return Result ?? new List<ObjectForAccessLevel>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex) { throw this.ParseException(cmd, ex, logger); }
            finally { if (cmd != null) await cmd.DisposeAsync().ConfigureAwait(false); }
        }
        #endregion
    }
}
