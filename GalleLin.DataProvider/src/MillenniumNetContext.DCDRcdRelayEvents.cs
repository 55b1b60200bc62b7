/*
 * Reads and writes DCD RCD relay data through stored procedures: it lists relay devices and relay
 * events, adds and deletes relay events, and adds relays. Every method follows one shape: a
 * command is built lazily inside a delegate handed to ExecuteCode or ExecuteCodeAsync, then
 * executed, and any rows or scalar it returns are read back. Any exception is passed, with the
 * command (which may still be null), to ExecutionExceptionHelper.ParseException, and whatever that
 * returns is thrown. The command is disposed in finally however the call ends. The synchronous and
 * asynchronous variants of each operation send identical parameters to the same procedure.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;
using Npgsql;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.DataExtensions;
using GalleLin.DataProvider.CustomerDatabase.Tables;
using GalleLin.DataProvider.Diagnostics;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;
using GalleLin.Common.DCD;
using GalleLin.Common.Interfaces;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        #region DCDRelays

        #region DCDRcdRelayDevices

        /// <summary>
        /// Returns the relay devices from DCDRcdRelayDevices_GetList and passes RcdRelayID,
        /// possibly null, to WithSqlParam as the filter; the procedure decides how a null filter is
        /// treated.
        /// </summary>
        public async Task<IList<DCDRcdRelayDevice>> DCDRcdRelayDevices_GetListAsync(int? RcdRelayID = null, CancellationToken ct = default)
        {
            // Assigned only from the reader callback, so it stays null if the callback never runs;
            // the return below turns that case into an empty list.
            IList<DCDRcdRelayDevice> result = null;
            // Declared outside the try so both the catch handler and the finally block can reach
            // the command that the delegate built.
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(
                    async () =>
                    {
                        // If the delegate is invoked more than once, this null check makes the
                        // command and its parameters get built on the first call and reused
                        // afterwards instead of being rebuilt.
                        if (command == null)
                        {
                            command = this.LoadStoredProc("DCDRcdRelayDevices_GetList")
                                .WithSqlParam("RcdRelayID", DbType.Int32, RcdRelayID);
                        }

                        // CommandBehavior.SingleResult reads only the first result set, and
                        // ReadToList maps each of its rows to a DCDRcdRelayDevice.
                        await command.ExecuteStoredProcAsync(
                            h => { result = h.ReadToList<DCDRcdRelayDevice>(); },
                            CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);

                        // Callers never receive null; a missing result becomes an empty list.
                        return result ?? new List<DCDRcdRelayDevice>();
                    }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // ParseException receives the command, which is null if the failure happened
                // before the procedure was loaded; the exception it returns is what the caller
                // sees instead of the original.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposal is awaited here rather than inside the delegate, so the command is
                // released once after ExecuteCodeAsync finishes, whether it succeeded, failed or
                // was cancelled.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        #endregion DCDRcdRelayDevices

        #region DCDRcdRelayEvents

        /// <summary>
        /// Inserts one relay event via DCDRcdRelayEvents_Add; nothing is read back, and the event
        /// object is not modified.
        /// </summary>
        public void DCDRcdRelayEvents_Add(DCDRcdRelayEvent relayEvent)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        // RcdRelayEventTypeID is an enum and is sent as its underlying int value,
                        // because the parameter is declared DbType.Int32.
                        command = this.LoadStoredProc("DCDRcdRelayEvents_Add")
                            .WithSqlParam("RcdRelayID", DbType.Int32, relayEvent.RcdRelayID)
                            .WithSqlParam("RcdRelayEventTypeID", DbType.Int32, (int)relayEvent.RcdRelayEventTypeID);
                    }

                    command.ExecuteNonQuery();
                    // The whole event is serialized to JSON for the debug log only after the
                    // insert has returned; a failing insert skips this line.
                    logger.LogDebug("DCDRcdRelayEvents_Add " + relayEvent.ToJson());
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Dispose is skipped when LoadStoredProc never ran or threw before the command was
                // assigned.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous counterpart of DCDRcdRelayEvents_Add with the same parameters; ct is passed
        /// both to ExecuteCodeAsync and to the query itself.
        /// </summary>
        public async Task DCDRcdRelayEvents_AddAsync(DCDRcdRelayEvent relayEvent, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(
                    async () =>
                    {
                        if (command == null)
                        {
                            command = this.LoadStoredProc("DCDRcdRelayEvents_Add")
                                .WithSqlParam("RcdRelayID", DbType.Int32, relayEvent.RcdRelayID)
                                .WithSqlParam("RcdRelayEventTypeID", DbType.Int32, (int)relayEvent.RcdRelayEventTypeID);
                        }

                        await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                        logger.LogDebug("DCDRcdRelayEvents_Add " + relayEvent.ToJson());
                    }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Deletes relay events through DCDRcdRelayEvents_Delete; either argument may be null, and
        /// the procedure decides which rows each combination removes.
        /// </summary>
        public void DCDRcdRelayEvents_Delete(int? RcdRelayID = null, RcdEventType? RcdRelayEventTypeID = null)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        // The enum is converted to int only when it has a value, so a null event
                        // type stays a null parameter; a set value such as an RcdEventType member
                        // goes out as its numeric enum value.
                        command = this.LoadStoredProc("DCDRcdRelayEvents_Delete")
                            .WithSqlParam("RcdRelayID", DbType.Int32, RcdRelayID)
                            .WithSqlParam("RcdRelayEventTypeID", DbType.Int32, RcdRelayEventTypeID is not null ? (int)RcdRelayEventTypeID : null);
                    }

                    command.ExecuteNonQuery();
                    // Logged only after the delete call returns without throwing.
                    logger.LogDebug($"DCDRcdRelayEvents_Delete RcdRelayID=@{RcdRelayID}, @RcdRelayEventTypeID={RcdRelayEventTypeID}");
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous counterpart of DCDRcdRelayEvents_Delete, sending the same two nullable
        /// parameters.
        /// </summary>
        public async Task DCDRcdRelayEvents_DeleteAsync(int? RcdRelayID = null, RcdEventType? RcdRelayEventTypeID = null, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(
                    async () =>
                    {
                        if (command == null)
                        {
                            command = this.LoadStoredProc("DCDRcdRelayEvents_Delete")
                                .WithSqlParam("RcdRelayID", DbType.Int32, RcdRelayID)
                                .WithSqlParam("RcdRelayEventTypeID", DbType.Int32, RcdRelayEventTypeID is not null ? (int)RcdRelayEventTypeID : null);
                        }

                        await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                        logger.LogDebug($"DCDRcdRelayEvents_Delete RcdRelayID=@{RcdRelayID}, @RcdRelayEventTypeID={RcdRelayEventTypeID}");
                    }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Synchronous list of relay events for an optional relay; unlike the async version, it
        /// also writes the full result to the debug log.
        /// </summary>
        public IList<DCDRcdRelayEvent> DCDRcdRelayEvents_GetList(int? RcdRelayID = null)
        {
            IList<DCDRcdRelayEvent> result = null;
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("DCDRcdRelayEvents_GetList")
                            .WithSqlParam("RcdRelayID", DbType.Int32, RcdRelayID);
                    }

                    // The callback assigns result; if it never runs, result stays null.
                    command.ExecuteStoredProc(
                        h => { result = h.ReadToList<DCDRcdRelayEvent>(); },
                        CommandBehavior.SingleResult);
                    // result?.ToJson() keeps logging from throwing when no list was read; in that
                    // case the log entry ends after the newline.
                    logger.LogDebug($"DCDRcdRelayEvents_GetList @RcdRelayID={RcdRelayID}" + Environment.NewLine +
                                    result?.ToJson());
                    return result ?? new List<DCDRcdRelayEvent>();
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous relay-event list that calls the same procedure with the same parameter as
        /// the synchronous version, but does not log the rows.
        /// </summary>
        public async Task<IList<DCDRcdRelayEvent>> DCDRcdRelayEvents_GetListAsync(int? RcdRelayID = null, CancellationToken ct = default)
        {
            IList<DCDRcdRelayEvent> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(
                    async () =>
                    {
                        if (command == null)
                        {
                            command = this.LoadStoredProc("DCDRcdRelayEvents_GetList")
                                .WithSqlParam("RcdRelayID", DbType.Int32, RcdRelayID);
                        }

                        await command.ExecuteStoredProcAsync(
                            h => { result = h.ReadToList<DCDRcdRelayEvent>(); },
                            CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);

                        return result ?? new List<DCDRcdRelayEvent>();
                    }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        #endregion DCDRcdRelayEvents

        #region DCDRcdRelays

        /// <summary>
        /// Inserts a relay, writes the new key returned by the procedure into relay.RcdRelayID, and
        /// returns the same object the caller passed in, so the caller's instance is changed too.
        /// </summary>
        public DCDRcdRelay DCDRcdRelays_Add(DCDRcdRelay relay)
        {
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        // The string parameters carry explicit sizes: 255 for RelayName,
                        // Description and TrackingGroupName, and 16 for StatusValue.
                        command = this.LoadStoredProc("DCDRcdRelays_Add")
                            .WithSqlParam("RelayName", DbType.String, 255, relay.RelayName)
                            .WithSqlParam("ControllerID", DbType.Int32, relay.ControllerID)
                            .WithSqlParam("SiteID", DbType.Int32, relay.SiteID)
                            .WithSqlParam("DoorID", DbType.Int32, relay.DoorID)
                            .WithSqlParam("Description", DbType.String, 255, relay.Description)
                            .WithSqlParam("StatusValue", DbType.String, 16, relay.StatusValue)
                            .WithSqlParam("IsConnected", DbType.Boolean, relay.IsConnected)
                            .WithSqlParam("IsEnabled", DbType.Boolean, relay.IsEnabled)
                            .WithSqlParam("TrackingGroupName", DbType.String, 255, relay.TrackingGroupName)
                            .WithSqlParam("RelayNumber", DbType.Int32, relay.RelayNumber);
                    }

                    // The first column of the first row that the procedure returns is taken as the
                    // new relay's ID.
                    var id = command.ExecuteScalar();
                    // ToInt turns the untyped scalar into the int key stored on the relay.
                    relay.RcdRelayID = id.ToInt();
                    logger.LogDebug("DCDRcdRelays_Add " + relay.ToJson());
                    // Runs only after the insert has returned its ID; if any earlier step throws,
                    // SetHandleDatabaseRelays is not called.
                    SetHandleDatabaseRelays();
                    return relay;
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous counterpart of DCDRcdRelays_Add, with the same parameters, the same ID
        /// write-back and the same SetHandleDatabaseRelays call.
        /// </summary>
        public async Task<DCDRcdRelay> DCDRcdRelays_AddAsync(DCDRcdRelay relay, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(
                    async () =>
                    {
                        if (command == null)
                        {
                            command = this.LoadStoredProc("DCDRcdRelays_Add")
                                .WithSqlParam("RelayName", DbType.String, 255, relay.RelayName)
                                .WithSqlParam("ControllerID", DbType.Int32, relay.ControllerID)
                                .WithSqlParam("SiteID", DbType.Int32, relay.SiteID)
                                .WithSqlParam("DoorID", DbType.Int32, relay.DoorID)
                                .WithSqlParam("Description", DbType.String, 255, relay.Description)
                                .WithSqlParam("StatusValue", DbType.String, 16, relay.StatusValue)
                                .WithSqlParam("IsConnected", DbType.Boolean, relay.IsConnected)
                                .WithSqlParam("IsEnabled", DbType.Boolean, relay.IsEnabled)
                                .WithSqlParam("TrackingGroupName", DbType.String, 255, relay.TrackingGroupName)
                                .WithSqlParam("RelayNumber", DbType.Int32, relay.RelayNumber);
                        }

                        // Awaited with ct; if cancellation makes this throw, relay.RcdRelayID is
                        // left unchanged and SetHandleDatabaseRelays is not called.
                        var id = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                        relay.RcdRelayID = id.ToInt();
                        logger.LogDebug("DCDRcdRelays_Add " + relay.ToJson());
                        SetHandleDatabaseRelays();
                        return relay;
                    }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion DCDRcdRelays
        #endregion DCDRelays
    }
}
