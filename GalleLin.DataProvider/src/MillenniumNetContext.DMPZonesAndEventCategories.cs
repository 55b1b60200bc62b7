/*
 * Runs the stored procedures for DMP zones and event categories, each in a blocking and an
 * awaitable form that call the same procedure with the same parameters. Every method declares its
 * command outside the delegate it passes to ExecuteCode or ExecuteCodeAsync. That lets the catch
 * block hand the command to ExecutionExceptionHelper.ParseException and the finally block dispose
 * it. Inside the delegate the command is built from LoadStoredProc and WithSqlParam calls,
 * executed, and its input or result logged at debug level as JSON. List reads return an empty list
 * instead of null.
 */
using GalleLin.ContractTracing.Models;
using GalleLin.OpsKin.Models;

namespace GalleLin.DataProvider
{
    using Common;
    using Common.Interfaces;
    using global::GalleLin.DataProvider.Models;
    using Interfaces;
    using Interfaces.MillenniumNet;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.Extensions.Configuration;
    using Npgsql;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Threading;
    using System.Threading.Tasks;
    using FENRIVEX.Mobile.BuildingEngress.Models;
    using FENRIVEX.Mobile.Models;
    using FENRIVEX.Net;
    using GalleLin.DataProvider.Extensions;
    using GalleLin.DataProvider.Models.MillenniumNet;
    using GalleLin.DataProvider.Models.MillenniumNet.Dashboard;
    using GalleLin.Licensing;
    using GalleLin.Licensing.ApiContract.MillenniumNet;

    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// Returns zones from the DMPZones_GetList procedure. Each filter is handed to WithSqlParam
        /// even when null, and the procedure decides how a null filter narrows the rows.
        /// </summary>
        public IList<DMPZone> DMPZones_GetList(int? ID = default, int? OperatorID = default, int? TenantID = default, int? DMPPanelID = default)
        {
            // Set by the reader callback below, because ExecuteStoredProc hands the reader to a
            // delegate rather than returning rows.
            IList<DMPZone> result = default;
            // Declared outside the try so catch and finally can reach it. It is still null if
            // LoadStoredProc throws, which is why the finally block uses ?. before Dispose.
            IUltraDbCommand command = default;
            try
            {
                return this.ExecuteCode(() =>
                {
                    // If ExecuteCode runs this delegate more than once, ??= reuses the command
                    // already built, so the parameters are attached only once.
                    command ??= this.LoadStoredProc($"{nameof(DMPZones_GetList)}")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("TenantID", DbType.Int32, TenantID)
                        .WithSqlParam("DMPPanelID", DbType.Int32, DMPPanelID);

                    // SingleResult asks the provider for just the first result set, and ReadToList
                    // maps its rows to DMPZone.
                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<DMPZone>();
                    }, CommandBehavior.SingleResult);

                    this.logger.LogDebug($"{nameof(DMPZones_GetList)} @ID={ID}, @OperatorID={OperatorID}, @TenantID={TenantID}, @DMPPanelID={DMPPanelID}{Environment.NewLine}{result?.ToJson()}");

                    // Falls back to an empty list when the callback left result null, so callers
                    // get a list even when nothing was read.
                    return result ?? new List<DMPZone>();
                });
            }
            catch (Exception ex)
            {
                // The caller receives whatever ParseException builds from the command and the
                // caught exception, not the raw exception.
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        public async Task<IList<DMPZone>> DMPZones_GetListAsync(int? ID = default, int? OperatorID = default, int? TenantID = default, int? DMPPanelID = default, CancellationToken ct = default)
        {
            IList<DMPZone> result = default;
            IUltraDbCommand command = default;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    // The procedure name comes from nameof the blocking method, so both forms call
                    // DMPZones_GetList rather than a name ending in Async.
                    command ??= this.LoadStoredProc($"{nameof(DMPZones_GetList)}")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("TenantID", DbType.Int32, TenantID)
                        .WithSqlParam("DMPPanelID", DbType.Int32, DMPPanelID);

                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<DMPZone>();
                    }, CommandBehavior.SingleResult).ConfigureAwait(false);

                    this.logger.LogDebug($"{nameof(DMPZones_GetList)} @ID={ID}, @OperatorID={OperatorID}, @TenantID={TenantID}, @DMPPanelID={DMPPanelID}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<DMPZone>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                // DisposeAsync is awaited inside finally, so the command is released before the
                // returned task completes, on success or failure.
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Writes the zone's fields through the DMPZones_Update procedure. zone must not be null,
        /// because its properties are read while the parameters are built, and a failure there also
        /// goes through ParseException.
        /// </summary>
        public void DMPZones_Update(DMPZone zone)
        {
            IUltraDbCommand command = default;
            try
            {
                this.ExecuteCode(() =>
                {
                    // Name is declared with size 150. DMPAreaID and Address are bound as
                    // DbType.Int16, so they reach the procedure as 16-bit values (-32768 to
                    // 32767), unlike the Int32 ID and DMPPanelID.
                    command ??= this.LoadStoredProc($"{nameof(DMPZones_Update)}")
                        .WithSqlParam("ID", DbType.Int32, zone.ID)
                        .WithSqlParam("Name", DbType.String, zone.Name, (p) => p.Size = 150)
                        .WithSqlParam("DMPPanelID", DbType.Int32, zone.DMPPanelID)
                        .WithSqlParam("DMPAreaID", DbType.Int16, zone.DMPAreaID)
                        .WithSqlParam("Address", DbType.Int16, zone.Address);

                    command.ExecuteNonQuery();

                    // Logging follows ExecuteNonQuery, so a zone is logged only when the update
                    // call did not throw.
                    this.logger.LogDebug($"{nameof(DMPZones_Update)} {zone.ToJson()}");
                }
                );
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

        public async Task DMPZones_UpdateAsync(DMPZone zone, CancellationToken ct = default)
        {
            IUltraDbCommand command = default;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc($"{nameof(DMPZones_Update)}")
                        .WithSqlParam("ID", DbType.Int32, zone.ID)
                        .WithSqlParam("Name", DbType.String, zone.Name, (p) => p.Size = 150)
                        .WithSqlParam("DMPPanelID", DbType.Int32, zone.DMPPanelID)
                        .WithSqlParam("DMPAreaID", DbType.Int16, zone.DMPAreaID)
                        .WithSqlParam("Address", DbType.Int16, zone.Address);

                    // The token goes both to ExecuteCodeAsync and to ExecuteNonQueryAsync, so
                    // cancellation can reach the wrapper as well as the running command.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    this.logger.LogDebug($"{nameof(DMPZones_Update)} {zone.ToJson()}");
                }, ct)
                .ConfigureAwait(false);

            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Inserts a category through EventCategories_Add with the ID supplied by the caller as an
        /// input parameter. Nothing is read back or returned.
        /// </summary>
        public void EventCategories_Add(EventCategory eventCategory)
        {
            IUltraDbCommand command = default;
            try
            {
                this.ExecuteCode(() =>
                {
                    // Plain assignment here, not ??=, builds a new command each time the delegate
                    // runs. ID and ObjectTypeID are cast to int so they bind as Int32, and Name is
                    // sized at 255.
                    command = this.LoadStoredProc($"{nameof(EventCategories_Add)}")
                     .WithSqlParam("Name", DbType.String, eventCategory.Name, (p) => p.Size = 255)
                     .WithSqlParam("ID", DbType.Int32, (int)eventCategory.ID)
                     .WithSqlParam("ObjectTypeID", DbType.Int32, (int)eventCategory.ObjectTypeID);

                    command.ExecuteNonQuery();

                    // Only the serialized category is logged, without the method-name prefix the
                    // other methods put before their JSON.
                    this.logger.LogDebug(eventCategory.ToJson());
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

        public async Task EventCategories_AddAsync(EventCategory eventCategory, CancellationToken ct = default)
        {
            IUltraDbCommand command = default;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    command = this.LoadStoredProc($"{nameof(EventCategories_Add)}")
                     .WithSqlParam("Name", DbType.String, eventCategory.Name, (p) => p.Size = 255)
                     .WithSqlParam("ID", DbType.Int32, (int)eventCategory.ID)
                     .WithSqlParam("ObjectTypeID", DbType.Int32, (int)eventCategory.ObjectTypeID);

                    // Cancellation through ct is honoured both by the wrapper and by the command
                    // itself.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    this.logger.LogDebug(eventCategory.ToJson());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Takes no filters, so it returns every row the EventCategories_GetList procedure yields
        /// in its first result set.
        /// </summary>
        public IList<EventCategory> EventCategories_GetList()
        {
            IList<EventCategory> result = default;
            IUltraDbCommand command = default;
            try
            {
                return this.ExecuteCode(() =>
                {
                    // No parameters are attached, so the command is only the stored procedure
                    // call.
                    command ??= this.LoadStoredProc($"{nameof(EventCategories_GetList)}");

                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<EventCategory>();
                    }, CommandBehavior.SingleResult);

                    this.logger.LogDebug($"{nameof(EventCategories_GetList)}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<EventCategory>();
                });
            }
            catch (Exception ex)
            {
                // command may still be null here if LoadStoredProc failed, and it is passed to
                // ParseException as is.
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        public async Task<IList<EventCategory>> EventCategories_GetListAsync(CancellationToken ct = default)
        {
            IList<EventCategory> result = default;
            IUltraDbCommand command = default;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    // As in the blocking form, ??= keeps one command if the wrapper runs the
                    // delegate again.
                    command ??= this.LoadStoredProc($"{nameof(EventCategories_GetList)}");

                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<EventCategory>();
                    }, CommandBehavior.SingleResult).ConfigureAwait(false);

                    this.logger.LogDebug($"{nameof(EventCategories_GetList)}{Environment.NewLine}{result?.ToJson()}");

                    // An unset result becomes an empty list, matching the blocking form.
                    return result ?? new List<EventCategory>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                // Awaited disposal runs whether the read succeeded, failed or was cancelled.
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
