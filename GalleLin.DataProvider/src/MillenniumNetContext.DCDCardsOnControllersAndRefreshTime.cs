/*
 * Wraps the stored procedures that set and update card state on controllers and read the card
 * refresh time, each as a sync and/or async method on the context. Every method follows one
 * pattern. It builds its command inside a delegate handed to ExecutionExceptionHelper. It turns
 * any exception into the one returned by ParseException, which receives the command. It disposes
 * the command in a finally block. Because the command is built with ??=, a second run of the
 * delegate by the helper reuses the command and parameters from the first run instead of
 * rebuilding them.
 */
using Microsoft.EntityFrameworkCore;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Models.MillenniumNet;
using DataChart = GalleLin.DataProvider.Interfaces.MillenniumNet.IDataChart;

using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Interfaces;
namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IDCDCardsOnControllers, IDCDCardsRefreshTime
    {
        /// <summary>
        /// Returns the affected-row count reported by ExecuteNonQueryAsync; the ObjectType enum is
        /// sent as its underlying int.
        /// </summary>
        public async Task<int> DCDCardsOnControllers_SetStateAsync(int ControllerID, int CardID, int ObjectID, ObjectType ObjectTypeID, int State, CancellationToken ct = default)
        {
            int result = 0;
            // Declared outside the delegate so the catch can hand it to ParseException and the
            // finally can dispose it; it stays null if the failure happens before LoadStoredProc
            // returns.
            IUltraDbCommand command = null;
            try
            {
                // The inner try converts the exception, while the outer finally awaits disposal
                // only after the helper call has completed or thrown.
                try
                {
                    return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                    {
                        // Parameters are bound by name, so the order of the WithSqlParam calls
                        // does not have to match the procedure's parameter order.
                        command ??= this.LoadStoredProc("DCDCardsOnControllers_SetState")
                            .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                            .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                            .WithSqlParam("ObjectTypeID", DbType.Int32, (int)ObjectTypeID)
                            .WithSqlParam("CardID", DbType.Int32, CardID)
                            .WithSqlParam("State", DbType.Int32, State);
                        var rows = await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                        result = rows;
                        // The trailing value in this debug line is the row count, written on its
                        // own line after the parameters.
                        logger.LogDebug($"DCDCardsOnControllers_SetState @ControllerID={ControllerID}, @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID}, @State={State},@CardID={CardID}{Environment.NewLine}{result}");
                        return result;
                    }, ct).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    // The exception returned by ParseException is the one thrown, not e itself.
                    throw ExecutionExceptionHelper.ParseException(command, e, logger);
                }
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Synchronous update by controller and mode; CardID is optional and is bound even when
        /// null.
        /// </summary>
        public void DCDCardsOnControllers_Update(int ControllerID, int Mode, int? CardID = null)
        {
            IList<DCDCardsOnController>? result = null;
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDCardsOnControllers_Update")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("Mode", DbType.Int32, Mode)
                        .WithSqlParam("CardID", DbType.Int32, CardID);
                    // Raises the timeout for this command only; the refresh-time reads keep the
                    // command's default.
                    command.CommandTimeout = 3600;
                    command.ExecuteNonQuery();
                    // result is never assigned in this method, so result?.ToJson() is null and the
                    // line ends with an empty string.
                    logger.LogDebug($"DCDCardsOnControllers_Update @ControllerID={ControllerID}, @Mode={Mode}, @CardID={CardID}{Environment.NewLine}{result?.ToJson()}");
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The null-conditional call covers a failure that happened before the command was
                // created.
                command?.Dispose();
            }
        }
        /// <summary>
        /// Async form of the update with the same parameters and timeout; it returns nothing and
        /// discards the row count.
        /// </summary>
        public async Task DCDCardsOnControllers_UpdateAsync(int ControllerID, int Mode, int? CardID = null, CancellationToken ct = default)
        {
            IList<DCDCardsOnController>? result = null;
            IUltraDbCommand command = null;
            try
            {
                try
                {
                    await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                    {
                        command ??= this.LoadStoredProc("DCDCardsOnControllers_Update")
                            .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                            .WithSqlParam("Mode", DbType.Int32, Mode)
                            .WithSqlParam("CardID", DbType.Int32, CardID);
                        command.CommandTimeout = 3600;
                        // ct is passed here and to the helper, so cancellation can stop the
                        // running command.
                        await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                        logger.LogDebug($"DCDCardsOnControllers_Update @ControllerID={ControllerID}, @Mode={Mode}, @CardID={CardID}{Environment.NewLine}{result?.ToJson()}");
                    }, ct).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    throw ExecutionExceptionHelper.ParseException(command, e, logger);
                }
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Never returns null: when the procedure yields no row, result is an empty list,
        /// FirstOrDefault gives null, and a new default DCDCardsRefreshTime is returned instead.
        /// </summary>
        public DCDCardsRefreshTime DCDCards_GetRefreshTime(DateTime dateNow, int? SiteID = null)
        {
            IList<DCDCardsRefreshTime>? result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDCards_GetRefreshTime")
                        .WithSqlParam("dateNow", DbType.DateTime, dateNow)
                        .WithSqlParam("SiteID", DbType.Int32, SiteID);
                    // SingleRow asks the reader for one row, and the handler fills result from
                    // that reader.
                    command.ExecuteStoredProc(handler => { result = handler.ReadToList<DCDCardsRefreshTime>(); }, CommandBehavior.SingleRow);
                    logger.LogDebug($"DCDCards_GetRefreshTime @dateNow={dateNow}, @SiteID={SiteID}{Environment.NewLine}{result}");
                    return result?.FirstOrDefault() ?? new DCDCardsRefreshTime();
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// The read inside this method is the synchronous ExecuteStoredProc call, so ct reaches
        /// only the helper and not the database read itself.
        /// </summary>
        public async Task<DCDCardsRefreshTime> DCDCards_GetRefreshTimeAsync(DateTime dateNow, int? SiteID = null, CancellationToken ct = default)
        {
            IList<DCDCardsRefreshTime>? result = null;
            IUltraDbCommand command = null;
            try
            {
                try
                {
                    return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                    {
                        command ??= this.LoadStoredProc("DCDCards_GetRefreshTime")
                            .WithSqlParam("dateNow", DbType.DateTime, dateNow)
                            .WithSqlParam("SiteID", DbType.Int32, SiteID);
                        command.ExecuteStoredProc(handler => { result = handler.ReadToList<DCDCardsRefreshTime>(); }, CommandBehavior.SingleRow);
                        logger.LogDebug($"DCDCards_GetRefreshTime @dateNow={dateNow}, @SiteID={SiteID}{Environment.NewLine}{result}");
                        // Same fallback as the sync version: with no row, a fresh
                        // DCDCardsRefreshTime is returned.
                        return result?.FirstOrDefault() ?? new DCDCardsRefreshTime();
                    }, ct).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    throw ExecutionExceptionHelper.ParseException(command, e, logger);
                }
            }
            finally
            {
                // Disposal is awaited after both success and failure; it is skipped only when the
                // command was never created.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
