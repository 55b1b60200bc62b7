/*
 * Wraps three stored procedures on the context: a cardholder objects report, a list of scheduled
 * reports and a delete of scheduled reports, each with a blocking and an async form. Every method
 * follows the same path. It loads a command with LoadStoredProc, attaches parameters with
 * WithSqlParam, and runs the work as a delegate inside ExecutionExceptionHelper.ExecuteCode or
 * ExecuteCodeAsync. Rows are read into a list through the handler's ReadToList, or the delete runs
 * as a non-query. Any exception goes with the command to ParseException and the returned exception
 * is thrown, and the command is disposed in finally.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Npgsql;
using System.Data;
using System.Runtime.CompilerServices;
using GalleLin.Common;
using GalleLin.Common.Extensions;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Security;
using FENRIVEX.APIMobile.Models;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        #region rpt_ObjectsByCardholder

        /// <summary>
        /// Stored procedure call if you have the Entity Framework model available.
        /// </summary>
        /// <param name="cardholderID">Nullable parameter</param>
        /// <returns>Enumerated list of the rows returned otherwise an empty list.</returns>
        /// <exception cref="UltraDataException">Encapsulation of any exception parsed</exception>
        public IList<Models.MillenniumNet.Reports.ObjectByCardholder> rpt_ObjectsByCardholder(
            int? cardholderID)
        {
            // Declared outside the delegate so the reader callback can assign it; it stays null if
            // the callback never runs or assigns nothing.
            IList<Models.MillenniumNet.Reports.ObjectByCardholder> result = null;

            // Declared before the try so catch and finally can reach it; it is still null if
            // LoadStoredProc fails, in which case ParseException gets null and nothing is
            // disposed.
            IUltraDbCommand command = null;

            try
            {
                // The helper receives this context and the delegate, and this method returns
                // whatever the delegate returns.
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Loads a command only when none is held yet, so a second run of the delegate
                    // reuses the command already referenced instead of replacing it with one the
                    // finally block would then dispose in its place.
                    command ??= this.LoadStoredProc("rpt_ObjectsByCardholder");

                    // When cardholderID is null no CardholderID parameter is attached at all,
                    // unlike ReportScheduled_GetList, which attaches every parameter whatever its
                    // value.
                    if (cardholderID.HasValue)
                    {
                        _ = command.WithSqlParam("CardholderID", DbType.Int32, cardholderID.Value);
                    }

                    // SingleResult tells the provider only the first result set is expected; the
                    // callback gets a handler over that reader and maps its rows.
                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<Models.MillenniumNet.Reports.ObjectByCardholder>();
                    }, CommandBehavior.SingleResult);

                    // Logged only after the procedure ran without throwing; a null cardholderID
                    // interpolates as empty text, e.g. "@cardholderID=".
                    logger.LogDebug($"rpt_ObjectsByCardholder @cardholderID={cardholderID}");
                    // A null result becomes a new empty list, so callers never receive null from
                    // this method.
                    return result ?? new List<Models.MillenniumNet.Reports.ObjectByCardholder>();
                });
            }
            catch (Exception e)
            {
                // ParseException builds the exception that is thrown, with the command passed for
                // context; the original exception is not rethrown as is.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Runs after the return value has been produced or the parsed exception thrown, so
                // the command is released on both paths.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Stored procedure call if you have the Entity Framework model available.
        /// </summary>
        /// <returns>Enumerated list of the rows returned otherwise an empty list.</returns>
        /// <exception cref="UltraDataException">Encapsulation of any exception parsed</exception>
        public async Task<IList<Models.MillenniumNet.Reports.ObjectByCardholder>> rpt_ObjectsByCardholderAsync(
            int? cardholderID,
            CancellationToken ct = default)
        {
            IList<Models.MillenniumNet.Reports.ObjectByCardholder> result = null;

            IUltraDbCommand command = null;

            try
            {
                // The same token goes to the helper and to the procedure execution, so
                // cancellation can stop either stage.
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("rpt_ObjectsByCardholder");

                    if (cardholderID.HasValue)
                    {
                        _ = command.WithSqlParam("CardholderID", DbType.Int32, cardholderID.Value);
                    }

                    // The callback itself is synchronous; only the execution of the command is
                    // awaited.
                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<Models.MillenniumNet.Reports.ObjectByCardholder>();
                    }, CommandBehavior.SingleResult, ct);

                    logger.LogDebug($"rpt_ObjectsByCardholder @cardholderID={cardholderID}");
                    // As in the blocking form, a null result becomes an empty list.
                    return result ?? new List<Models.MillenniumNet.Reports.ObjectByCardholder>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Awaiting DisposeAsync inside finally releases the command asynchronously after
                // both success and failure; it is skipped when loading never produced a command.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        #endregion

        #region ReportScheduled_GetList

        /// <summary>
        /// Returns null for a DBNull value and otherwise unboxes to DateTime; a non-null value that
        /// is not a boxed DateTime throws InvalidCastException on the cast.
        /// </summary>
        private DateTime? _DateTimeOrNull(object dateTime) =>
            Convert.IsDBNull(dateTime) ? null : (DateTime?)dateTime!;

        /// <summary>
        /// Stored procedure call if you have the Entity Framework model available.
        /// </summary>
        /// <param name="ID">Nullable parameter</param>
        /// <param name="From">Nullable parameter</param>
        /// <param name="To">Nullable parameter</param>
        /// <param name="ReportID">Nullable parameter</param>
        /// <param name="OperatorID">Nullable parameter</param>
        /// <param name="ScheduledTaskID">Nullable parameter</param>
        /// <returns>Enumerated list of the rows returned otherwise an empty list.</returns>
        /// <exception cref="UltraDataException">Encapsulation of any exception parsed</exception>
        public IList<ReportScheduled> ReportScheduled_GetList(
            int? ID = null,
            DateTime? From = null,
            DateTime? To = null,
            int? ReportID = null,
            int? OperatorID = null,
            int? ScheduledTaskID = null)
        {
            // Captured by the reader callback below; null until ReadToList assigns it.
            IList<ReportScheduled> result = null;

            IUltraDbCommand command = null;

            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // All six parameters are always attached, with null values passed to
                    // WithSqlParam as given, so the procedure always receives the full parameter
                    // list; From and To are sent as DbType.DateTime.
                    command ??= this.LoadStoredProc("ReportScheduled_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("From", DbType.DateTime, From)
                        .WithSqlParam("To", DbType.DateTime, To)
                        .WithSqlParam("ReportID", DbType.Int32, ReportID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("ScheduledTaskID", DbType.Int32, ScheduledTaskID);

                    // Only the first result set is read, and its rows are mapped to
                    // ReportScheduled.
                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<ReportScheduled>();
                    }, CommandBehavior.SingleResult);

                    // The log line includes the rows serialized with ToJson; when result is null
                    // the conditional access yields null and the text after the line break is
                    // empty.
                    logger.LogDebug($"ReportScheduled_GetList @ID={ID}, @From={From}, @To={To}, @ReportID={ReportID}, @OperatorID={OperatorID}, @ScheduledTaskID={ScheduledTaskID}{Environment.NewLine}{result?.ToJson()}");
                    // Null becomes an empty list so callers can enumerate the return value without
                    // a check.
                    return result ?? new List<ReportScheduled>();
                });
            }
            catch (Exception e)
            {
                // The command may be partly built or null here, depending on where the failure
                // happened.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Stored procedure call if you have the Entity Framework model available.
        /// </summary>
        /// <param name="ID">Nullable parameter</param>
        /// <param name="From">Nullable parameter</param>
        /// <param name="To">Nullable parameter</param>
        /// <param name="ReportID">Nullable parameter</param>
        /// <param name="OperatorID">Nullable parameter</param>
        /// <param name="ScheduledTaskID">Nullable parameter</param>
        /// <returns>Enumerated list of the rows returned otherwise an empty list.</returns>
        /// <exception cref="UltraDataException">Encapsulation of any exception parsed</exception>
        public async Task<IList<ReportScheduled>> ReportScheduled_GetListAsync(
            int? ID = null,
            DateTime? From = null,
            DateTime? To = null,
            int? ReportID = null,
            int? OperatorID = null,
            int? ScheduledTaskID = null,
            CancellationToken ct = default)
        {
            // Same role as in the blocking form: set by the callback and checked for null before
            // returning.
            IList<ReportScheduled> result = null;

            IUltraDbCommand command = null;

            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Builds the same six-parameter command as the blocking form, so both forms
                    // send identical calls to the procedure.
                    command ??= this.LoadStoredProc("ReportScheduled_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("From", DbType.DateTime, From)
                        .WithSqlParam("To", DbType.DateTime, To)
                        .WithSqlParam("ReportID", DbType.Int32, ReportID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("ScheduledTaskID", DbType.Int32, ScheduledTaskID);

                    // ct is passed to the execution so a cancelled token can abandon the query
                    // before rows are read.
                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<ReportScheduled>();
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                    logger.LogDebug($"ReportScheduled_GetList @ID={ID}, @From={From}, @To={To}, @ReportID={ReportID}, @OperatorID={OperatorID}, @ScheduledTaskID={ScheduledTaskID}{Environment.NewLine}{result?.ToJson()}");
                    // An unassigned result again becomes an empty list.
                    return result ?? new List<ReportScheduled>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        #endregion

        #region ReportScheduled_Delete

        /// <summary>
        /// Stored procedure call if you have the Entity Framework model available.
        /// </summary>
        /// <param name="ID">Nullable parameter</param>
        /// <param name="To">Nullable parameter</param>
        /// <exception cref="UltraDataException">Encapsulation of any exception parsed</exception>
        public void ReportScheduled_Delete(
            int? ID = null,
            DateTime? To = null)
        {
            // Stays null if LoadStoredProc or WithSqlParam throws, which the catch and finally
            // both allow for.
            IUltraDbCommand command = null;

            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Both ID and To are attached whether or not they hold values, and their null
                    // handling is left to WithSqlParam.
                    command ??= this.LoadStoredProc("ReportScheduled_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("To", DbType.DateTime, To);

                    // The affected-row count is discarded, so the caller cannot tell whether any
                    // row matched.
                    _ = command.ExecuteNonQuery();
                    // Logged only after the non-query completes without an exception.
                    logger.LogDebug($"ReportScheduled_Delete @ID={ID}, @To={To}");
                });
            }
            catch (Exception e)
            {
                // Failures surface only as the exception ParseException returns; nothing is
                // returned on success either.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Stored procedure call if you have the Entity Framework model available.
        /// </summary>
        /// <param name="ID">Nullable parameter</param>
        /// <param name="To">Nullable parameter</param>
        /// <exception cref="UltraDataException">Encapsulation of any exception parsed</exception>
        public async Task ReportScheduled_DeleteAsync(
            int? ID = null,
            DateTime? To = null,
            CancellationToken ct = default)
        {
            // The delegate returns no value, so the helper's task is awaited only for completion
            // and exceptions.
            IUltraDbCommand command = null;

            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("ReportScheduled_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("To", DbType.DateTime, To);

                    // The affected-row count is awaited with the caller's token and then
                    // discarded.
                    _ = await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"ReportScheduled_Delete @ID={ID}, @To={To}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // An exception thrown after cancellation also passes through ParseException like
                // any other failure.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null)
                {
                    // Released asynchronously whichever way the try block exited.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        #endregion
    }
}
