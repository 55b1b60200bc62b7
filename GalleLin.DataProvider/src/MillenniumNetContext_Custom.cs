/*
 * Adds data-access methods to the MillenniumNetContext partial class for holiday-to-controller
 * mappings and relay-device links. Every method follows one pattern: build a stored-procedure
 * command with typed parameters inside a delegate passed to ExecutionExceptionHelper, run it, log
 * the call at debug level, and return. Exceptions are rethrown as whatever
 * ExecutionExceptionHelper.ParseException returns for the command, the exception and the logger.
 * The command is disposed in a finally block. Each synchronous method except the relay-device list
 * read has an async twin that takes a CancellationToken and disposes with DisposeAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Data;
using GalleLin.Common;
using GalleLin.Common.DCD;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        #region DCDHolidaysMap

        /// <summary>
        /// Reads the holiday mappings for one controller, sending ControllerID to the stored
        /// procedure as its SiteID parameter. It never returns null, because a missing result
        /// becomes an empty list.
        /// </summary>
        public IList<DCDHolidaysMap> DCDHolidaysMap_GetList(int ControllerID)
        {
            // Declared outside the delegate so the reader callback can assign it and the delegate
            // can return it.
            IList<DCDHolidaysMap> result = default;
            // Declared outside the try so the catch and finally blocks can see it. It stays null
            // if building the command throws.
            IUltraDbCommand command = default;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The ??= builds the command only on the first run of the delegate. If the
                    // helper runs the delegate again, the same command and parameters are reused
                    // rather than a second command being created.
                    command ??= this.LoadStoredProc("DCDHolidaysMap_GetList")
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID);

                    // The callback receives the reader and maps its rows to DCDHolidaysMap. If the
                    // callback is never invoked, result stays null.
                    command.ExecuteStoredProc(h => result = h.ReadToList<DCDHolidaysMap>());

                    // The null-conditional ToJson call lets logging proceed when no list was read.
                    logger.LogDebug($"DCDHolidaysMaps_GetList @SiteID={ControllerID}{Environment.NewLine}{result?.ToJson()}");

                    // Example: a site with no holidays gives either an empty list from the reader
                    // or null, and both reach the caller as an empty list.
                    return result ?? new List<DCDHolidaysMap>();
                });
            }
            catch (Exception e)
            {
                // command can still be null here if LoadStoredProc or a WithSqlParam call threw
                // before the assignment completed.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Runs after both success and failure. The null check covers a command that was
                // never built.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async form of DCDHolidaysMap_GetList with the same parameter binding and empty-list
        /// rule. ct is passed both to the helper and to the command execution.
        /// </summary>
        public async Task<IList<DCDHolidaysMap>> DCDHolidaysMap_GetListAsync(int ControllerID, CancellationToken ct = default)
        {
            IList<DCDHolidaysMap> result = default;
            IUltraDbCommand command = default;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDHolidaysMap_GetList")
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID);

                    await command.ExecuteStoredProcAsync(h => result = h.ReadToList<DCDHolidaysMap>(), ct);

                    logger.LogDebug($"DCDHolidaysMaps_GetList @SiteID={ControllerID}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<DCDHolidaysMap>();

                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // DisposeAsync is awaited inside finally, so the command is released before the
                // returned task completes, including when it faults or is cancelled.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Writes one holiday mapping through DCDHolidaysMap_Update. Nothing is returned, so a
        /// failure is seen by the caller only as the rethrown exception.
        /// </summary>
        public void DCDHolidaysMap_Update(int ControllerID, int HolidayID, int HardwareID, DateTime DateDownload, DateTime DateHoliday)
        {
            IUltraDbCommand command = default;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // These parameter names must match the ones the stored procedure declares.
                    // HardwareID is bound as DbType.Int16, while SiteID and HolidayID use Int32.
                    command ??= this.LoadStoredProc("DCDHolidaysMap_Update")
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID)
                        .WithSqlParam("HolidayID", DbType.Int32, HolidayID)
                        .WithSqlParam("HardwareID", DbType.Int16, HardwareID)
                        .WithSqlParam("DateDownload", DbType.DateTime, DateDownload)
                        .WithSqlParam("DateHoliday", DbType.DateTime, DateHoliday);

                    // The row count from ExecuteNonQuery is discarded, so an update that affects
                    // no rows looks the same to the caller as one that does.
                    command.ExecuteNonQuery();

                    logger.LogDebug($"DCDHolidaysMaps_GetList @SiteID={ControllerID}, @HolidayID={HolidayID}, @HardwareID={HardwareID}, @DateDownload={DateDownload}, @DateHoliday={DateHoliday}");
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
        /// Async twin of DCDHolidaysMap_Update with the same parameters. Both the helper and the
        /// execution receive ct.
        /// </summary>
        public async Task DCDHolidaysMap_UpdateAsync(int ControllerID, int HolidayID, int HardwareID, DateTime DateDownload, DateTime DateHoliday, CancellationToken ct = default)
        {
            IUltraDbCommand command = default;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDHolidaysMap_Update")
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID)
                        .WithSqlParam("HolidayID", DbType.Int32, HolidayID)
                        .WithSqlParam("HardwareID", DbType.Int16, HardwareID)
                        .WithSqlParam("DateDownload", DbType.DateTime, DateDownload)
                        .WithSqlParam("DateHoliday", DbType.DateTime, DateHoliday);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"DCDHolidaysMaps_GetList @SiteID={ControllerID}, @HolidayID={HolidayID}, @HardwareID={HardwareID}, @DateDownload={DateDownload}, @DateHoliday={DateHoliday}");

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

        #region DCDRcdRelayDevices
        /// <summary>
        /// Inserts one relay-device link built from the model's RcdRelayID, DeviceID and
        /// DeviceTypeID. relayDevice must not be null, because its properties are read while the
        /// command is built.
        /// </summary>
        public void DCDRcdRelayDevices_Add(DCDRcdRelayDevice relayDevice)
        {
            IUltraDbCommand command = default;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // DeviceTypeID is sent under the procedure's DCDRcdRelayDeviceTypeID name and
                    // bound as Int16.
                    command ??= this.LoadStoredProc("DCDRcdRelayDevice_Add")
                        .WithSqlParam("RcdRelayID", DbType.Int32, relayDevice.RcdRelayID)
                        .WithSqlParam("DeviceID", DbType.Int32, relayDevice.DeviceID)
                        .WithSqlParam("DCDRcdRelayDeviceTypeID", DbType.Int16, relayDevice.DeviceTypeID);

                    command.ExecuteNonQuery();

                    logger.LogDebug($"DCDRcdRelayDevice_Add @RcdRelayID={relayDevice.RcdRelayID} @DeviceID={relayDevice.DeviceID}, @DCDRcdRelayDeviceTypeID={relayDevice.DeviceTypeID}");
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
        /// Async twin of DCDRcdRelayDevices_Add, with the same parameter binding and disposal
        /// rules.
        /// </summary>
        public async Task DCDRcdRelayDevices_AddAsync(DCDRcdRelayDevice relayDevice, CancellationToken ct = default)
        {
            IUltraDbCommand command = default;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDRcdRelayDevice_Add")
                        .WithSqlParam("RcdRelayID", DbType.Int32, relayDevice.RcdRelayID)
                        .WithSqlParam("DeviceID", DbType.Int32, relayDevice.DeviceID)
                        .WithSqlParam("DCDRcdRelayDeviceTypeID", DbType.Int16, relayDevice.DeviceTypeID);

                    await command.ExecuteNonQueryAsync(ct);

                    logger.LogDebug($"DCDRcdRelayDevice_Add @RcdRelayID={relayDevice.RcdRelayID} @DeviceID={relayDevice.DeviceID}, @DCDRcdRelayDeviceTypeID={relayDevice.DeviceTypeID}");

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

        /// <summary>
        /// Removes relay-device links through DCDRcdRelayDevice_Delete. Each filter defaults to
        /// null and is passed as given, so callers can supply any combination. The stored procedure
        /// decides how null filters affect which rows are deleted.
        /// </summary>
        public void DCDRcdRelayDevices_Delete(int? RcdRelayID = default, int? DeviceID = default, RcdRelayDeviceType? DeviceTypeID = default)
        {
            IUltraDbCommand command = default;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The RcdRelayDeviceType enum value is bound as Int16, the same type the add
                    // method uses for the device type.
                    command ??= this.LoadStoredProc("DCDRcdRelayDevice_Delete")
                        .WithSqlParam("RcdRelayID", DbType.Int32, RcdRelayID)
                        .WithSqlParam("DeviceID", DbType.Int32, DeviceID)
                        .WithSqlParam("DCDRcdRelayDeviceTypeID", DbType.Int16, DeviceTypeID);

                    command.ExecuteNonQuery();

                    logger.LogDebug($"DCDRcdRelayDevice_Delete @RcdRelayID={RcdRelayID} @DeviceID={DeviceID}, @DCDRcdRelayDeviceTypeID={DeviceTypeID}");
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
        /// Async twin of DCDRcdRelayDevices_Delete. ct comes last, so the three optional filters
        /// keep their positions.
        /// </summary>
        public async Task DCDRcdRelayDevices_DeleteAsync(int? RcdRelayID = default, int? DeviceID = default, RcdRelayDeviceType? DeviceTypeID = default, CancellationToken ct = default)
        {
            IUltraDbCommand command = default;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDRcdRelayDevice_Delete")
                        .WithSqlParam("RcdRelayID", DbType.Int32, RcdRelayID)
                        .WithSqlParam("DeviceID", DbType.Int32, DeviceID)
                        .WithSqlParam("DCDRcdRelayDeviceTypeID", DbType.Int16, DeviceTypeID);

                    await command.ExecuteNonQueryAsync(ct);

                    logger.LogDebug($"DCDRcdRelayDevice_Delete @RcdRelayID={RcdRelayID} @DeviceID={DeviceID}, @DCDRcdRelayDeviceTypeID={DeviceTypeID}");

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

        /// <summary>
        /// Reads relay-device links, optionally filtered by RcdRelayID, which is passed as null
        /// when omitted. Like the holiday read, it returns an empty list rather than null. This
        /// read has no async form.
        /// </summary>
        public IList<DCDRcdRelayDevice> DCDRcdRelayDevices_GetList(int? RcdRelayID = default)
        {
            IList<DCDRcdRelayDevice> result = default;
            IUltraDbCommand command = default;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDRcdRelayDevices_GetList")
                        .WithSqlParam("RcdRelayID", DbType.Int32, RcdRelayID);

                    // The reader callback is the only place result is assigned. A procedure that
                    // yields no result set leaves result null.
                    command.ExecuteStoredProc(h => result = h.ReadToList<DCDRcdRelayDevice>());

                    logger.LogDebug($"DCDRcdRelayDevices_GetList @RcdRelayID={RcdRelayID}{Environment.NewLine}{result?.ToJson()}");

                    // The empty-list fallback means callers can iterate the result without a null
                    // check.
                    return result ?? new List<DCDRcdRelayDevice>();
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
        #endregion
    }
}
