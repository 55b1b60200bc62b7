/*
 * Wraps stored procedures on the context: it checks a relay address, reads a site's device events
 * and alarms in synchronous and asynchronous forms, and adds a record. Each method declares its
 * command outside the delegate it hands to ExecutionExceptionHelper.ExecuteCode or
 * ExecuteCodeAsync, together with this context. That captured variable lets the catch block pass
 * the command to ParseException and lets the finally block dispose it. Because the command is
 * built only while it is still null, a second call of the delegate reuses the first command with
 * its parameters instead of building another.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Models.Configuration;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// Returns true only when the procedure's scalar result converts to 1. Any other number
        /// gives false, and so does a null scalar, because Convert.ToInt32 turns null into 0.
        /// </summary>
        public async Task<bool> DCDRcdRelays_ValidateAddressAsync(byte Address, int RcdID, int? ID = null, CancellationToken ct = default)
        {
            // Declared outside the try so that both the catch and the finally blocks can reach it;
            // it stays null if the failure happens before LoadStoredProc returns.
            IUltraDbCommand command = null;
            try
            {
                var result = await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("DCDRcdRelays_ValidateAddress")
                          .WithSqlParam(@"ID", ID)
                          .WithSqlParam(@"Address", Address)
                          .WithSqlParam(@"RcdID", RcdID);
                    // The token goes to ExecuteScalarAsync here as well as to the helper, so
                    // cancelling can stop the query itself.
                    var val = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    var cond = val == 1;
                    logger.LogDebug($"DCDRcdRelays_ValidateName @Address={Address}, @RcdID={RcdID} @ID={ID} {cond}");
                    return cond;
                }, ct).ConfigureAwait(false);
                return result;
            }
            catch (Exception ex)
            {
                // ParseException builds the exception that is thrown from the command and the
                // original error, and it also gets the logger.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The async methods release the command with DisposeAsync, while the synchronous
                // ones call Dispose.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Synchronous form of DCDRcdRelay_GetDeviceEventsAsync; both run the same procedure and
        /// derive EventID the same way.
        /// </summary>
        public IList<DeviceEvent> DCDRcdRelay_GetDeviceEvents(int SiteID, int? OperatorID = null)
        {
            // Set inside the reader callback and read afterwards, so it stays null if the callback
            // never runs.
            IList<DeviceEvent> result = null;

            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("DCDRcdRelay_GetDeviceEvents")
                            .WithSqlParam(@"SiteID", SiteID)
                            .WithSqlParam(@"OperatorID", OperatorID);

                    // SingleResult tells the reader to expect one result set, which is all that is
                    // read here.
                    command.ExecuteStoredProc((h) =>
                    {
                        result = h.ReadToList<DeviceEvent>(((d, r) =>
                        {
                            // ReadToList calls this for each row to set EventID. A predefined row
                            // uses EventType alone, so EventType 3 gives 3. Other rows combine it
                            // with the alarm, so AlarmID 7 and EventType 3 give 7 * 100 + 3 = 703.
                            d.EventID = r.GetBoolean("IsPredefined") ? r.GetByte("EventType") : r.GetInt32("AlarmID") * 100 + r.GetByte("EventType");
                        }));
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDRcdRelay_GetDeviceEvents @ID={SiteID}, @OperatorID={OperatorID}, @SiteID={SiteID}{Environment.NewLine}{result?.ToJson()}");

                    // Callers get an empty list rather than null when no rows were read.
                    return result ?? new List<DeviceEvent>();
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
        /// The token is passed to the helper but not to ExecuteStoredProcAsync, so whether a
        /// running query stops on cancel depends on the helper.
        /// </summary>
        public async Task<IList<DeviceEvent>> DCDRcdRelay_GetDeviceEventsAsync(int SiteID, int? OperatorID = null, CancellationToken ct = default)
        {
            IList<DeviceEvent> result = null;

            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("DCDRcdRelay_GetDeviceEvents")
                            .WithSqlParam(@"SiteID", SiteID)
                            .WithSqlParam(@"OperatorID", OperatorID);

                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<DeviceEvent>(((d, r) =>
                        {
                            // Same encoding as the synchronous version: predefined rows keep
                            // EventType, and the others get AlarmID * 100 + EventType.
                            d.EventID = r.GetBoolean("IsPredefined") ? r.GetByte("EventType") : r.GetInt32("AlarmID") * 100 + r.GetByte("EventType");
                        }));
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDRcdRelay_GetDeviceEvents @ID={SiteID}, @OperatorID={OperatorID}, @SiteID={SiteID}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<DeviceEvent>();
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
        /// Synchronous form of DCDRcdRelay_GetDeviceAlarmsAsync; both read one result set of alarms
        /// for the site and the optional operator.
        /// </summary>
        public IList<DeviceAlarm> DCDRcdRelay_GetDeviceAlarms(int SiteID, int? OperatorID = null)
        {
            IList<DeviceAlarm> result = null;

            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("DCDRcdRelay_GetDeviceAlarms")
                            .WithSqlParam(@"SiteID", SiteID)
                            .WithSqlParam(@"OperatorID", OperatorID);

                    command.ExecuteStoredProc((h) =>
                    {
                        result = h.ReadToList<DeviceAlarm>(((d, r) =>
                        {
                            // ID is taken from the AlarmID column on each row.
                            d.ID = r.GetInt32("AlarmID");
                        }));
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDRcdRelay_GetDeviceAlarms @ID={SiteID}, @OperatorID={OperatorID}, @SiteID={SiteID}{Environment.NewLine}{result?.ToJson()}");

                    // Returns an empty list instead of null when the callback produced no list.
                    return result ?? new List<DeviceAlarm>();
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
        /// Async version; it follows the same lazy command build, SingleResult read and empty-list
        /// fallback as the synchronous one.
        /// </summary>
        public async Task<IList<DeviceAlarm>> DCDRcdRelay_GetDeviceAlarmsAsync(int SiteID, int? OperatorID = null, CancellationToken ct = default)
        {
            IList<DeviceAlarm> result = null;

            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("DCDRcdRelay_GetDeviceAlarms")
                            .WithSqlParam(@"SiteID", SiteID)
                            .WithSqlParam(@"OperatorID", OperatorID);

                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<DeviceAlarm>(((d, r) =>
                        {
                            d.ID = r.GetInt32("AlarmID");
                        }));
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDRcdRelay_GetDeviceAlarms @ID={SiteID}, @OperatorID={OperatorID}, @SiteID={SiteID}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<DeviceAlarm>();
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
        /// Sends Name, Description, ControllerID (as SiteID) and Address to the procedure and
        /// writes the returned key into the same instance it then returns, so the caller's object
        /// is changed in place.
        /// </summary>
        public DCDRcd DCDRcds_Add(DCDRcd rcd)
        {
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("DCDRcds_Add")
                          .WithSqlParam(@"Name", rcd.Name, (p => p.Size = 150))
                          .WithSqlParam(@"Description", rcd.Description, (p => p.Size = 150))
                          .WithSqlParam(@"SiteID", rcd.ControllerID)
                          .WithSqlParam(@"Address", rcd.Address);

                    // The scalar is unboxed directly, so it must come back as a boxed int: a null
                    // result throws NullReferenceException and any other type throws
                    // InvalidCastException. Either error goes through ParseException.
                    rcd.ID = (int)command.ExecuteScalar();
                    logger.LogDebug($"DCDRcds_Add {rcd.ToJson()}");
                    return rcd;
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposal runs whether the insert succeeded or threw.
                command?.Dispose();
            }
        }
    }
}
