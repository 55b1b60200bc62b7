/*
 * Reads and resets per-controller Mercury device map rows through stored procedures on the shared
 * context. Each method builds a command with LoadStoredProc and WithSqlParam, runs it inside
 * ExecutionExceptionHelper's ExecuteCode or ExecuteCodeAsync wrapper, writes a debug log entry,
 * and disposes the command in a finally block. Any exception is rethrown as the exception that
 * ParseException returns for that command. The query methods map rows to MercuryDeviceMap lists
 * and hand back an empty list instead of null.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using System;
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumNet;
using MercuryDeviceType = GalleLin.Common.Mercury.MercuryDeviceType;


namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
    #region Methods

    /// <summary>
    /// DeviceType is cast to its int value and sent as the ObjectType parameter. The token flows to
    /// the connection open, the reader and the row mapping.
    /// </summary>
    public async Task<IList<MercuryDeviceMap>> MercuryDeviceMap_GetToDeleteAsync(int ControllerID, MercuryDeviceType DeviceType, CancellationToken ct = default)
    {
        // Declared outside the try so that catch and finally can reach it. It stays null if the
        // failure happens before LoadStoredProc returns, and ParseException then receives null.
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                var result = (IList<MercuryDeviceMap>)null;
                command = this
                    .LoadStoredProc("MercuryDeviceMap_GetToDelete")
                    .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID)
                    .WithSqlParam("ObjectType", System.Data.DbType.Int32, (int)DeviceType);
                // The connection is opened only when it is in the Closed state; a null Connection
                // makes the comparison false, so no open is attempted.
                if (command.Connection?.State == System.Data.ConnectionState.Closed)
                    await command.Connection.OpenAsync(ct).ConfigureAwait(false);
                // The using block disposes the reader before logging, so the reader is not held
                // open while the result is serialised.
                using (var reader = await command.ExecuteReaderAsync(ct).ConfigureAwait(false))
                {
                    result = await reader.ReadToListAsync<MercuryDeviceMap>(null, int.MaxValue, ct).ConfigureAwait(false);
                }

                // The whole result list is serialised into the debug entry; when result is null,
                // the null-conditional call leaves that part of the message empty.
                logger.LogDebug($@"MercuryDeviceMap_GetToDelete @ControllerID={ControllerID}, @DeviceType={DeviceType}{Environment.NewLine}{result?.ToJson()}");
                // A null result from the reader becomes a new empty list, so callers never have to
                // check for null.
                return result ?? new List<MercuryDeviceMap>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // ParseException builds the exception that is thrown here from the command and the
            // original error.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // Finally runs after the catch, so ParseException can still read the command before it
            // is disposed.
            if (command is not null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// FullDownload defaults to false and is sent as a Boolean parameter alongside the controller
    /// and the object type.
    /// </summary>
    public IList<MercuryDeviceMap> MercuryDeviceMap_GetToDownload(int ControllerID, MercuryDeviceType DeviceType, bool FullDownload = false)
    {
        // Declared outside the lambda because the ExecuteStoredProc callback assigns it.
        var result = (IList<MercuryDeviceMap>)null;
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // Because of ??=, a command built by an earlier run of this delegate is reused
                // instead of being rebuilt.
                command ??= this
                    .LoadStoredProc("MercuryDeviceMap_GetToDownload")
                    .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID)
                    .WithSqlParam("ObjectType", System.Data.DbType.Int32, (int)DeviceType)
                    .WithSqlParam("FullDownload", System.Data.DbType.Boolean, FullDownload);
                // If the callback never assigns result, it stays null and the empty list below is
                // returned.
                command.ExecuteStoredProc(handler =>
                {
                    result = handler.ReadToList<MercuryDeviceMap>(null, int.MaxValue);
                });

                logger.LogDebug($@"MercuryDeviceMap_GetToDownload @ControllerID={ControllerID}, @DeviceType={DeviceType}, @FullDownload={FullDownload}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<MercuryDeviceMap>();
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
    /// Async form of the download query; it opens the connection itself when it is closed, then
    /// reads through ExecuteReaderAsync.
    /// </summary>
    public async Task<IList<MercuryDeviceMap>> MercuryDeviceMap_GetToDownloadAsync(int ControllerID, MercuryDeviceType DeviceType, bool FullDownload = false, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                var result = (IList<MercuryDeviceMap>)null;
                command = this
                    .LoadStoredProc("MercuryDeviceMap_GetToDownload")
                    .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID)
                    .WithSqlParam("ObjectType", System.Data.DbType.Int32, (int)DeviceType)
                    .WithSqlParam("FullDownload", System.Data.DbType.Boolean, FullDownload);
                if (command.Connection?.State == System.Data.ConnectionState.Closed)
                    await command.Connection.OpenAsync(ct).ConfigureAwait(false);
                using (var reader = await command.ExecuteReaderAsync(ct).ConfigureAwait(false))
                {
                    result = await reader.ReadToListAsync<MercuryDeviceMap>(null, int.MaxValue, ct).ConfigureAwait(false);
                }

                logger.LogDebug($@"MercuryDeviceMap_GetToDownload @ControllerID={ControllerID}, @DeviceType={DeviceType}, @FullDownload={FullDownload}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<MercuryDeviceMap>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            if (command is not null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Runs the reset procedure for one controller and returns nothing; the log line is written
    /// only after ExecuteNonQuery returns without throwing.
    /// </summary>
    public void MercuryDeviceMap_Reset(int ControllerID)
    {
        IUltraDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this
                    .LoadStoredProc("MercuryDeviceMap_Reset")
                    .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID);
                command.ExecuteNonQuery();
                logger.LogDebug($"MercuryDeviceMap_Reset {ControllerID}");
            });
            return;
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
    /// Unlike the async queries, this method does not open a closed connection before executing the
    /// command.
    /// </summary>
    public async Task MercuryDeviceMap_ResetAsync(int ControllerID, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this
                    .LoadStoredProc("MercuryDeviceMap_Reset")
                    .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID);
                // The affected-row count returned by ExecuteNonQueryAsync is discarded.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"MercuryDeviceMap_Reset {ControllerID}");
            }, ct).ConfigureAwait(false);
            return;
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            if (command is not null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }
    #endregion
}
