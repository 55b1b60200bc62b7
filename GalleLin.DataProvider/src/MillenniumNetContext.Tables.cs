/*
 * Wraps the time-period stored procedures (listing, updating, name validation and a pre-delete
 * check) as methods on the context, most with a synchronous and an asynchronous form. Each method
 * builds an IUltraDbCommand from LoadStoredProc and WithSqlParam inside a delegate passed to
 * ExecuteCode or ExecuteCodeAsync, runs it, writes a debug log line with the parameters and
 * outcome, and returns the result. The command variable is declared outside the delegate so the
 * catch block can pass it to ExecutionExceptionHelper.ParseException, whose returned exception is
 * thrown, and the finally block can dispose it. Where a sync and async pair exists, both call the
 * same procedure with the same parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using static GalleLin.DataProvider.Extensions.EFExtensions;
using GalleLin.DataProvider.Models;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext 
    {
        #region TimePeriods


        #region GetList

        /// <summary>
        /// Get list of time periods based on params passed
        /// </summary>
        public IList<TimePeriod> TimePeriods_GetList(int? ID = null, int? OperatorID = null)
        {
            // Captured by the delegate; it stays null if the reader callback never runs, which the
            // null-coalescing return below turns into an empty list.
            IList<TimePeriod> result = null;
            // Declared outside the try so that the catch can report the failing command and the
            // finally can dispose it, even when the failure happens inside the delegate.
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    // If ExecuteCode runs the delegate more than once, the command built on the
                    // first run is reused rather than rebuilt with duplicate parameters.
                    if (command == null)
                    {
                        // Both filters are nullable and are passed as given, so with no arguments
                        // the procedure receives null for ID and OperatorID.
                        command = this
                            .LoadStoredProc("TimePeriods_GetList")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                            .WithSqlParam("OperatorID", System.Data.DbType.Int32, OperatorID);
                    }
                    // Execute the sproc
                    command.ExecuteStoredProc((handler) =>
                    {
                        // Only the first result set is read, because the command runs with
                        // CommandBehavior.SingleResult.
                        result = handler.ReadToList<TimePeriod>();
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug($"TimePeriods_GetList @ID={ID}, @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson());
                    // Callers never get null: with result still null they receive a new empty
                    // list.
                    return result ?? new List<TimePeriod>();
                });
            } catch (Exception ex) {
                // The value from ParseException is thrown in place of the original exception, and
                // the partly built or null command is passed along with it.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            } finally {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Same flow as TimePeriods_GetList. The token goes both to ExecuteCodeAsync and to the
        /// stored-procedure call, so a cancellation can arrive from either.
        /// </summary>
        public async Task<IList<TimePeriod>> TimePeriods_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default(CancellationToken))
        {
            IList<TimePeriod> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this
                            .LoadStoredProc("TimePeriods_GetList")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                            .WithSqlParam("OperatorID", System.Data.DbType.Int32, OperatorID);
                    }
                    // Execute the sproc
                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<TimePeriod>();
                    }, CommandBehavior.SingleResult, ct: ct)
                    .ConfigureAwait(false);

                    logger.LogDebug($"TimePeriods_GetList @ID={ID}, @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson());
                    return result ?? new List<TimePeriod>();
                }, ct).ConfigureAwait(false);
            } catch (Exception ex) {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            } finally {
                // The null check is needed because an exception raised before LoadStoredProc
                // returns leaves command unassigned.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion GetList

        #region Update
        /// <summary>
        /// Update a time period
        /// </summary>
        public void TimePeriods_Update(TimePeriod timePeriod)
        {
            // No result is returned; the procedure is run for its effect alone, and only the
            // logged JSON of the entity records what was sent.
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        // Name and Description are bound as strings of size 150, so longer values
                        // are limited by the provider's parameter handling rather than being
                        // checked here.
                        command = this
                            .LoadStoredProc("TimePeriods_Update")
                            .WithSqlParam("ID", System.Data.DbType.Int32, timePeriod.ID)
                            .WithSqlParam("Name", System.Data.DbType.String, timePeriod.Name, p => p.Size = 150)
                            .WithSqlParam("Description", System.Data.DbType.String, timePeriod.Description, p => p.Size = 150)
                            .WithSqlParam("IsEnabled", System.Data.DbType.Boolean, timePeriod.IsEnabled);
                    }
                    // ExecuteNonQuery's affected-row count is discarded, so an ID that matches no
                    // row is not reported as an error by this method.
                    command.ExecuteNonQuery();
                    logger.LogDebug("TimePeriods_Update " + timePeriod.ToJson());
                });
            } catch (Exception ex) {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            } finally {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Async twin of TimePeriods_Update, with the same parameter list and sizes; the token is
        /// passed to ExecuteCodeAsync and ExecuteNonQueryAsync.
        /// </summary>
        public async Task TimePeriods_UpdateAsync(TimePeriod timePeriod, CancellationToken ct = default(CancellationToken))
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this
                            .LoadStoredProc("TimePeriods_Update")
                            .WithSqlParam("ID", System.Data.DbType.Int32, timePeriod.ID)
                            .WithSqlParam("Name", System.Data.DbType.String, timePeriod.Name, p => p.Size = 150)
                            .WithSqlParam("Description", System.Data.DbType.String, timePeriod.Description, p => p.Size = 150)
                            .WithSqlParam("IsEnabled", System.Data.DbType.Boolean, timePeriod.IsEnabled);
                    }
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug("TimePeriods_Update " + timePeriod.ToJson());
                }, ct).ConfigureAwait(false);
            } catch (Exception ex) {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            } finally {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion Update
        #region ValidateName
        /// <summary>
        /// Check if the time period has a different id with the same name
        /// </summary>
        public bool TimePeriods_ValidateName(string Name, int? ID = null)
        {
            // ID is optional, so a name can be checked with no ID, for example before a time
            // period exists.
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this
                            .LoadStoredProc("TimePeriods_ValidateName")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                            .WithSqlParam("Name", System.Data.DbType.String, Name, p => p.Size = 150);
                    }
                    // The scalar maps to true only when it converts to exactly 1. For example a
                    // scalar of 1 gives true, while 0 or 2 give false, and a null scalar converts
                    // to 0 and so gives false.
                    Boolean result = 1 == System.Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"TimePeriods_ValidateName @Name={Name} @ID={ID} {result}");
                    return result;
                });
            } catch (Exception ex) {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            } finally {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Async form of TimePeriods_ValidateName with the same mapping of the scalar to a bool.
        /// </summary>
        public async Task<bool> TimePeriods_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default(CancellationToken))
        {
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this
                            .LoadStoredProc("TimePeriods_ValidateName")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                            .WithSqlParam("Name", System.Data.DbType.String, Name, p => p.Size = 150);
                    }
                    Boolean result = 1 == System.Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"TimePeriods_ValidateName @Name={Name} @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            } catch (Exception ex) {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            } finally {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion ValidateName
        #region CheckDelete
        /// <summary>
        /// Checks to see if time period can be deleted.
        /// If an item is returned, it cannot be deleted.
        /// </summary>
        public IList<string> TimePeriods_CheckDelete(int ID)
        {
            // Created before the delegate runs, so an empty list comes back when the procedure
            // returns no rows.
            IList<string> result = new List<string>();
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this
                            .LoadStoredProc("TimePeriods_CheckDelete")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID);
                    }
                    // Each row contributes one entry, so an empty list is the signal that the time
                    // period can be deleted.
                    command.ExecuteStoredProc((handler) =>
                    {
                        // Only the first column of each row is read, and it is cast directly to
                        // string, so that column must hold a string value.
                        while (handler.Reader.Read())
                            result.Add((string)handler.Reader[0]);
                    }, CommandBehavior.SingleResult);
                    // The debug line holds the ID and the JSON of the blocking names, which is an
                    // empty array when deletion is allowed.
                    logger.LogDebug($"TimePeriods_CheckDelete @ID={ID}" + Environment.NewLine + result?.ToJson());
                    return result;
                });
            } catch (Exception ex) {
                // As in the other methods, the command (null if building it failed) is handed to
                // ParseException so the thrown exception can carry its details.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            } finally {
                command?.Dispose();
            }
        }
        #endregion CheckDelete
        #endregion TimePeriods
    }
}
