/*
 * Exposes holiday stored procedures as methods on the MillenniumNetContext partial class. There
 * are sync and async pairs for listing holiday-list entries and for adding and deleting holidays,
 * plus an async-only removal of list entries by holiday. Every method has one shape: a delegate
 * passed to ExecutionExceptionHelper builds a stored-procedure command with typed parameters,
 * executes it, logs the call at debug level and returns. Any exception is handed, with the
 * command, to ExecutionExceptionHelper.ParseException, and the exception it returns is thrown in
 * its place. The command is disposed in finally whether the call succeeded or failed.
 */
using Microsoft.EntityFrameworkCore;
using System.Data;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        /// <summary>
        /// Removes all the holidays from the HolidayList
        /// </summary>
        /// <param name="HolidayID">Selects the HolidayListContains records by holiday identifier</param>
        public async Task HolidayListContains_DeleteAsync(int HolidayID, CancellationToken ct = default)
        {
            // Declared outside the try so that catch (for ParseException) and finally (for
            // disposal) can both reach it; it stays null if the failure happens before the command
            // is built.
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // The ??= means that if the helper invokes this delegate more than once, the
                    // command built on the first run is reused. Building a new one would leave the
                    // earlier command undisposed, since finally disposes only the last reference.
                    command ??= this.LoadStoredProc("HolidayListContains_Delete")
                        .WithSqlParam("HolidayID", DbType.Int32, HolidayID);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    // Logged only after the procedure returns without throwing, so a failed call
                    // writes no debug line here.
                    logger.LogDebug($"HolidayListContains_Delete @HolidayID={HolidayID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                // ParseException receives the command, which may still be null, along with the
                // original exception; the caller sees whatever it returns, not exc itself.
                throw ExecutionExceptionHelper.ParseException(command, exc, logger);
            }
            finally
            {
                // The async methods use DisposeAsync so that disposal does not block the calling
                // thread.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Fetches HolidayListContains and records associated with it
        /// </summary>
        /// <param name="ID">optional - Optionally, limits the query to only that ID</param>
        public IList<HolidayInHolidayList> HolidayListContains_GetList(int? ID = null)
        {
            // Assigned inside the reader callback below, because ExecuteStoredProc takes an action
            // and hands back no value of its own.
            IList<HolidayInHolidayList> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // A null ID is passed on as the parameter value as it stands; per the summary,
                    // it means the list is not limited to one ID.
                    command ??= this.LoadStoredProc("HolidayListContains_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID);

                    // SingleResult tells the provider that only one result set is expected; the
                    // async variant below does not pass this flag.
                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<HolidayInHolidayList>();
                    }, CommandBehavior.SingleResult);

                    // ToJson puts the whole list into the debug message, so large lists produce
                    // large log entries; ?. skips serialization when nothing was read.
                    logger.LogDebug($"HolidayListContains_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    // Falls back to an empty list when the callback never assigned result or the
                    // reader returned null, so callers never receive null.
                    return result ?? [];
                });
            }
            catch (Exception exc)
            {
                throw ExecutionExceptionHelper.ParseException(command, exc, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Fetches HolidayListContains and records associated with it
        /// </summary>
        /// <param name="ID">optional - Optionally, limits the query to only that ID</param>
        public async Task<IList<HolidayInHolidayList>> HolidayListContains_GetListAsync(int? ID = null, CancellationToken ct = default)
        {
            IList<HolidayInHolidayList> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("HolidayListContains_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID);

                    await command.ExecuteStoredProcAsync(async (handler) =>
                    {
                        // The same token reaches both the row reading here and the command
                        // execution.
                        result = await handler.ReadToListAsync<HolidayInHolidayList>(ct: ct);
                    }, ct: ct).ConfigureAwait(false);

                    logger.LogDebug($"HolidayListContains_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? [];
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                throw ExecutionExceptionHelper.ParseException(command, exc, logger);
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
        /// Adds a new holiday
        /// </summary>
        /// <returns>Returns the same object with an updated ID property</returns>
        public Holiday Holidays_Add(Holiday holiday)
        {
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Both input strings are sized to 80. The ID and LastModWhen output parameters
                    // are declared without values so the procedure can fill them.
                    command ??= this.LoadStoredProc("Holidays_Add")
                        .WithSqlParam("HolidayName", DbType.String, holiday.HolidayName, p => p.Size = 80)
                        .WithSqlParam("LastModBy", DbType.String, holiday.LastModBy, p => p.Size = 80)
                        .WithOutputSqlParam("ID", DbType.Int32)
                        .WithOutputSqlParam("LastModWhen", DbType.DateTime);

                    command.ExecuteNonQuery();

                    // Outputs can be read only after ExecuteNonQuery has returned, and the lookups
                    // use the "@"-prefixed names. The passed-in holiday is changed in place, so
                    // the caller's object and the return value are the same instance.
                    holiday.ID = command.Parameters.Get<int>("@ID");
                    holiday.LastModWhen = command.Parameters.Get<DateTime>("@LastModWhen");

                    logger.LogDebug($"Holidays_Add @HolidayName={holiday.HolidayName}, @LastModBy={holiday.LastModBy}, @ID={holiday.ID}, @LastModWhen={holiday.LastModWhen}");
                    return holiday;
                });
            }
            catch (Exception exc)
            {
                throw ExecutionExceptionHelper.ParseException(command, exc, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Adds a new holiday
        /// </summary>
        /// <returns>Returns the same object with an updated ID property</returns>
        public async Task<Holiday> Holidays_AddAsync(Holiday holiday, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Same parameters and sizes as Holidays_Add, with execution cancellable
                    // through ct.
                    command ??= this.LoadStoredProc("Holidays_Add")
                        .WithSqlParam("HolidayName", DbType.String, holiday.HolidayName, p => p.Size = 80)
                        .WithSqlParam("LastModBy", DbType.String, holiday.LastModBy, p => p.Size = 80)
                        .WithOutputSqlParam("ID", DbType.Int32)
                        .WithOutputSqlParam("LastModWhen", DbType.DateTime);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    // Read after the awaited execution completes, for the same reason as in the
                    // sync version.
                    holiday.ID = command.Parameters.Get<int>("@ID");
                    holiday.LastModWhen = command.Parameters.Get<DateTime>("@LastModWhen");

                    logger.LogDebug($"Holidays_Add @HolidayName={holiday.HolidayName}, @LastModBy={holiday.LastModBy}, @ID={holiday.ID}, @LastModWhen={holiday.LastModWhen}");
                    return holiday;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                throw ExecutionExceptionHelper.ParseException(command, exc, logger);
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
        /// Deletes a holiday
        /// </summary>
        public void Holidays_Delete(int ID)
        {
            IUltraDbCommand command = null;
            try
            {
                // This delegate returns nothing, so the helper is used only for its exception
                // handling around the call.
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("Holidays_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);

                    // No row count or output is read back, so the method cannot tell the caller
                    // whether a holiday with this ID existed.
                    command.ExecuteNonQuery();

                    logger.LogDebug($"Holidays_Delete @ID={ID}");
                });
            }
            catch (Exception exc)
            {
                throw ExecutionExceptionHelper.ParseException(command, exc, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Deletes a holiday
        /// </summary>
        public async Task Holidays_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Same single-parameter command as Holidays_Delete.
                    command ??= this.LoadStoredProc("Holidays_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);

                    // Cancelling ct stops the execution, and the resulting exception goes through
                    // ParseException like any other failure.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Holidays_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                throw ExecutionExceptionHelper.ParseException(command, exc, logger);
            }
            finally
            {
                if (command != null)
                {
                    // Runs even after cancellation or failure, as long as the command was built.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
