/*
 * Wraps stored procedures for a site's elevator card formats and a site's events as methods on the
 * partial Entity Framework context, with synchronous and asynchronous variants that send the same
 * procedure and parameters. Each method builds a command inside a delegate run by ExecuteCode or
 * ExecuteCodeAsync, executes it, and writes a debug log entry once the call has completed. The
 * command variable lives outside the delegate so the catch block can hand it to
 * ExecutionExceptionHelper.ParseException and the finally block can dispose it. Because of the ??=
 * assignment, if the delegate runs more than once, the command built first is reused instead of
 * being rebuilt.
 */
namespace GalleLin.DataProvider
{
    using Microsoft.EntityFrameworkCore;
    using System.Data.Common;
    using System;
    using System.Collections.Generic;
    using GalleLin.Common.Interfaces;
    using GalleLin.DataProvider.Extensions;
    using GalleLin.DataProvider.Interfaces;
    using GalleLin.DataProvider.Interfaces.MillenniumNet;
    using GalleLin.DataProvider.Models.MillenniumNet;
    using GalleLin.Common;
    using System.Threading.Tasks;
    using System.Linq.Expressions;
    using System.Data;
    using System.Threading;

    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        public async Task DCDSiteElevatorCardFormats_AddAsync(DCDSiteElevatorCardFormat cardFormat, CancellationToken ct = default)
        {
            // Starts as null and stays null if LoadStoredProc or a WithSqlParam call throws, which
            // is why the catch and finally blocks below both cope with a null command.
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    // RowNumber is sent as DbType.Byte while both IDs are sent as Int32.
                    command ??= this.LoadStoredProc("DCDSiteElevatorCardFormats_Add")
                        .WithSqlParam("SiteID", DbType.Int32, cardFormat.SiteID)
                        .WithSqlParam("CardFormatID", DbType.Int32, cardFormat.CardFormatID)
                        .WithSqlParam("RowNumber", DbType.Byte, cardFormat.RowNumber);

                    // The caller's token is passed to the execution as well as to
                    // ExecuteCodeAsync, so cancellation can stop the database call itself.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    // This is reached only after the procedure returns, so a failed insert
                    // produces no debug entry here; the whole model is serialised with ToJson.
                    this.logger.LogDebug("DCDSiteElevatorCardFormats_Add " + cardFormat.ToJson());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The exception returned by ParseException is thrown in place of ex, and the
                // helper receives the command, which may be null if the failure came before the
                // command was built.
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                if (command != null)
                {
                    // Runs after both success and failure, and disposes asynchronously to match
                    // the asynchronous execution.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        public void DCDSiteElevatorCardFormats_Delete(DCDSiteElevatorCardFormat cardFormat)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    // A CardFormatID that is not positive is sent as null rather than as a number;
                    // for example 0 or -3 sends null, while 7 sends 7. What the procedure does
                    // with null is decided in the database.
                    command ??= this.LoadStoredProc("DCDSiteElevatorCardFormats_Delete")
                        .WithSqlParam("SiteID", DbType.Int32, cardFormat.SiteID)
                        .WithSqlParam("CardFormatID", DbType.Int32, cardFormat.CardFormatID > 0 ? (object)cardFormat.CardFormatID : null);

                    command.ExecuteNonQuery();
                    // The log shows the model's raw CardFormatID, so it reads 0 even when null was
                    // actually sent.
                    this.logger.LogDebug($"DCDSiteElevatorCardFormats_Delete @CardFormatID={cardFormat.CardFormatID}, @SiteID={cardFormat.SiteID}");
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                // Null-conditional disposal covers a command that was never created.
                command?.Dispose();
            }
        }

        public async Task DCDSiteElevatorCardFormats_DeleteAsync(DCDSiteElevatorCardFormat cardFormat, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    // Uses the same rule as the synchronous delete: a CardFormatID of 0 or less
                    // goes out as null.
                    command ??= this.LoadStoredProc("DCDSiteElevatorCardFormats_Delete")
                        .WithSqlParam("SiteID", DbType.Int32, cardFormat.SiteID)
                        .WithSqlParam("CardFormatID", DbType.Int32, cardFormat.CardFormatID > 0 ? (object)cardFormat.CardFormatID : null);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    this.logger.LogDebug($"DCDSiteElevatorCardFormats_Delete @CardFormatID={cardFormat.CardFormatID}, @SiteID={cardFormat.SiteID}");

                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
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
        /// Get SP in .Net EF (models) way
        /// </summary>
        public IList<DCDSiteElevatorCardFormat> DCDSiteElevatorCardFormats_GetList(int? SiteID = null)
        {
            // Declared outside the delegates because the reader callback assigns it and the outer
            // delegate reads it afterwards.
            IList<DCDSiteElevatorCardFormat> result = null;
            IUltraDbCommand command = null;
            try
            {
                // Whatever the delegate returns is passed back through ExecuteCode to the caller.
                return this.ExecuteCode(() =>
                {
                    // A null SiteID is passed to the procedure as null; the procedure decides how
                    // to treat it.
                    command ??= this.LoadStoredProc("DCDSiteElevatorCardFormats_GetList")
                        .WithSqlParam("SiteID", DbType.Int32, SiteID);

                    // ExecuteStoredProc hands the reader helper to the callback, and
                    // CommandBehavior.SingleResult requests just the first result set.
                    command.ExecuteStoredProc(h =>
                    {
                        result = h.ReadToList<DCDSiteElevatorCardFormat>(null, int.MaxValue);
                    }, System.Data.CommandBehavior.SingleResult);
                    this.logger.LogDebug($"DCDSiteElevatorCardFormats_GetList @SiteID={SiteID}{Environment.NewLine}{result?.ToJson()}");
                    // The caller never receives null: if result was not assigned, an empty list is
                    // returned.
                    return result ?? new List<DCDSiteElevatorCardFormat>();
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        public async Task<IList<DCDSiteElevatorCardFormat>> DCDSiteElevatorCardFormats_GetListAsync(int? SiteID = null, CancellationToken ct = default)
        {
            IList<DCDSiteElevatorCardFormat> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("DCDSiteElevatorCardFormats_GetList")
                        .WithSqlParam("SiteID", DbType.Int32, SiteID);

                    // Unlike the synchronous version, the list comes back directly from
                    // ExecuteStoredProcAsync instead of being assigned inside a callback.
                    result = await command.ExecuteStoredProcAsync<DCDSiteElevatorCardFormat>(null, System.Data.CommandBehavior.SingleResult, ct: ct);
                    this.logger.LogDebug($"DCDSiteElevatorCardFormats_GetList @SiteID={SiteID}{Environment.NewLine}{result?.ToJson()}");
                    // As in the synchronous version, a null result becomes an empty list.
                    return result ?? new List<DCDSiteElevatorCardFormat>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        public void DCDSiteEvents_Add(DCDSiteEvent siteEvent)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    // The procedure's SiteID parameter is filled from the model's ControllerID,
                    // and EventTypeID is cast to int before being sent as Int32.
                    command ??= this.LoadStoredProc("DCDSiteEvents_Add")
                        .WithSqlParam("SiteID", DbType.Int32, siteEvent.ControllerID)
                        .WithSqlParam("EventTypeID", DbType.Int32, (int)siteEvent.EventTypeID);

                    command.ExecuteNonQuery();
                    this.logger.LogDebug("DCDSiteEvents_Add " + siteEvent.ToJson());
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        public async Task DCDSiteEvents_AddAsync(DCDSiteEvent siteEvent, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    // Uses the same mapping as the synchronous add: ControllerID goes into SiteID.
                    command ??= this.LoadStoredProc("DCDSiteEvents_Add")
                        .WithSqlParam("SiteID", DbType.Int32, siteEvent.ControllerID)
                        .WithSqlParam("EventTypeID", DbType.Int32, (int)siteEvent.EventTypeID);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    this.logger.LogDebug("DCDSiteEvents_Add " + siteEvent.ToJson());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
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
        /// Sends the same two values as DCDSiteEvents_Add, ControllerID as SiteID and the integer
        /// EventTypeID, to the delete procedure.
        /// </summary>
        public void DCDSiteEvents_Delete(DCDSiteEvent siteEvent)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    command ??= this.LoadStoredProc("DCDSiteEvents_Delete")
                        .WithSqlParam("SiteID", DbType.Int32, siteEvent.ControllerID)
                        .WithSqlParam("EventTypeID", DbType.Int32, (int)siteEvent.EventTypeID);

                    command.ExecuteNonQuery();
                    // Logged only after the delete has executed without throwing.
                    this.logger.LogDebug("DCDSiteEvents_Delete @" + siteEvent.ToJson());

                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
    }
}
