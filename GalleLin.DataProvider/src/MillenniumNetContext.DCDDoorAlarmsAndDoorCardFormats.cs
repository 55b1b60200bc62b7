/*
 * Runs stored procedures and a table update for door alarms and door card formats on this context,
 * mostly as sync and async pairs that follow one pattern. Each call goes through
 * ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync, and the delegate builds its command
 * only if the captured local is still null, so a repeated run of the delegate reuses the first
 * command. The local is declared before the try so the catch can hand it to ParseException, whose
 * returned exception is thrown, and so the finally can dispose it. A debug log line is written
 * only after the database call returns.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Utilities;
using GalleLin.DataService.Extensions;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Data;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext: DbContext, IMillenniumNet
    {
        /// <summary>
        /// Reads the tenant for an alarm ID by running DCDDoorAlarms_GetTenant and taking the first
        /// column of the first row as the result.
        /// </summary>
        public int DCDDoorAlarms_GetTenant(int ID)
        {
            // Stays null if the failure happens before the delegate builds the command, so
            // ParseException can receive null here.
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(
                    this,
                    () =>
                    {
                        // Creates the command only on the first run of the delegate, binding ID as
                        // a 32-bit integer parameter.
                        if (command is null)
                            command = this.LoadStoredProc("DCDDoorAlarms_GetTenant").WithSqlParam("ID", DbType.Int32, ID);

                        // Unboxing to int needs the scalar to be a boxed Int32: a null scalar
                        // throws NullReferenceException, and DBNull or a value of another numeric
                        // type throws InvalidCastException.
                        var result = (int)command.ExecuteScalar();

                        logger.LogDebug($"DCDDoorAlarms_GetTenant @ID={ID} {result}");

                        return result;
                    });
            }
            catch (Exception e)
            {
                // Throws whatever ParseException builds from the command and the caught exception,
                // not the caught exception itself.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async form of DCDDoorAlarms_GetTenant, where ct goes both to the helper and to the
        /// scalar execution.
        /// </summary>
        public async Task<int> DCDDoorAlarms_GetTenantAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(
                    this,
                    async () =>
                    {
                        if (command is null)
                            command = this.LoadStoredProc("DCDDoorAlarms_GetTenant").WithSqlParam("ID", DbType.Int32, ID);

                        // ConfigureAwait(false) lets the continuation run without the caller's
                        // synchronization context, and this is applied to every await in the
                        // method.
                        var result = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);

                        logger.LogDebug($"DCDDoorAlarms_GetTenant @ID={ID} {result}");

                        return result;
                    },
                    ct)
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Needs the explicit null check because DisposeAsync has to be awaited, unlike the
                // null-conditional Dispose in the sync form.
                if (command is not null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Lists the emergency alarms of a door, with rows mapped to DCDDoorAlarm by ReadToList
        /// inside the reader callback.
        /// </summary>
        public IList<DCDDoorAlarm> DCDDoorAlarmsEmergency_GetList(int DoorID)
        {
            // Set through the closure by the callback, so it stays null if the callback never
            // runs.
            IList<DCDDoorAlarm> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(
                    this,
                    () =>
                    {
                        if (command is null)
                            command = this.LoadStoredProc("DCDDoorAlarmsEmergency_GetList")
                                .WithSqlParam("DoorID", DbType.Int32, DoorID);

                        // SingleResult means only the first result set of the procedure is read.
                        command.ExecuteStoredProc(
                            handler => result = handler.ReadToList<DCDDoorAlarm>(),
                            CommandBehavior.SingleResult);

                        // With a null result, ToJson is skipped and the line ends after the
                        // newline.
                        logger.LogDebug($"DCDDoorAlarmsEmergency_GetList @DoorID={DoorID}" + Environment.NewLine + result?.ToJson());

                        // Callers get an empty list instead of null when nothing was assigned.
                        return result ?? new List<DCDDoorAlarm>();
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
        /// Async form of the emergency list read, with ct passed to the helper and to the stored
        /// procedure execution.
        /// </summary>
        public async Task<IList<DCDDoorAlarm>> DCDDoorAlarmsEmergency_GetListAsync(int DoorID, CancellationToken ct = default)
        {
            IList<DCDDoorAlarm> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(
                    this,
                    async () =>
                    {
                        if (command is null)
                            command = this.LoadStoredProc("DCDDoorAlarmsEmergency_GetList")
                                .WithSqlParam("DoorID", DbType.Int32, DoorID);

                        await command.ExecuteStoredProcAsync(
                            handler => result = handler.ReadToList<DCDDoorAlarm>(),
                            CommandBehavior.SingleResult,
                            ct).ConfigureAwait(false);

                        logger.LogDebug($"DCDDoorAlarmsEmergency_GetList @DoorID={DoorID}" + Environment.NewLine + result?.ToJson());

                        return result ?? new List<DCDDoorAlarm>();
                    },
                    ct).ConfigureAwait(false);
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
        /// Writes only the IsActive column of the DCDDoorAlarm table for the row whose ID equals
        /// alarm.ID, using UpdateTable instead of a stored procedure, and it logs nothing.
        /// </summary>
        public void DCDDoorAlarmsEmergency_Update(DCDDoorAlarm alarm)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(
                    this,
                    () => this.UpdateTable(
                        DCDDoorAlarm.TableName,
                        new Whereable(nameof(DCDDoorAlarm.ID), "=", alarm.ID),
                        new Updatable(nameof(DCDDoorAlarm.IsActive), alarm.IsActive)));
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
        /// Async form of the IsActive update, where ct goes before the Updatable list because the
        /// updatable columns come last in the UpdateTableAsync arguments.
        /// </summary>
        public async Task DCDDoorAlarmsEmergency_UpdateAsync(DCDDoorAlarm alarm, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(
                    this,
                    () => this.UpdateTableAsync(
                        DCDDoorAlarm.TableName,
                        new Whereable(nameof(DCDDoorAlarm.ID), "=", alarm.ID),
                        ct,
                        new Updatable(nameof(DCDDoorAlarm.IsActive), alarm.IsActive)),
                    ct)
                    .ConfigureAwait(false);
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
        /// Inserts a door–card format link through DCDDoorCardFormats_Add, for example DoorID 5,
        /// CardFormatID 12 and RowNumber 2.
        /// </summary>
        public void DCDDoorCardFormats_Add(DCDDoorCardFormat cardFormat)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(
                    this,
                    () =>
                    {
                        // RowNumber is bound as DbType.Byte, so the database parameter is a single
                        // unsigned byte holding 0 to 255.
                        if (command is null)
                            command = this.LoadStoredProc("DCDDoorCardFormats_Add")
                                .WithSqlParam("DoorID", DbType.Int32, cardFormat.DoorID)
                                .WithSqlParam("CardFormatID", DbType.Int32, cardFormat.CardFormatID)
                                .WithSqlParam("RowNumber", DbType.Byte, cardFormat.RowNumber);

                        // The call returns no rows, and any affected-row count that comes back is
                        // ignored.
                        command.ExecuteNonQuery();

                        // Logs the whole card format as JSON instead of naming each parameter.
                        logger.LogDebug("DCDDoorCardFormats_Add " + cardFormat.ToJson());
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
        /// Async form of the add, with ct passed to the helper and to ExecuteNonQueryAsync.
        /// </summary>
        public async Task DCDDoorCardFormats_AddAsync(DCDDoorCardFormat cardFormat, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(
                    this,
                    async () =>
                    {
                        if (command is null)
                            command = this.LoadStoredProc("DCDDoorCardFormats_Add")
                                .WithSqlParam("DoorID", DbType.Int32, cardFormat.DoorID)
                                .WithSqlParam("CardFormatID", DbType.Int32, cardFormat.CardFormatID)
                                .WithSqlParam("RowNumber", DbType.Byte, cardFormat.RowNumber);

                        await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                        logger.LogDebug("DCDDoorCardFormats_Add " + cardFormat.ToJson());
                    },
                    ct)
                    .ConfigureAwait(false);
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
        /// Removes links through DCDDoorCardFormats_Delete, and this method has no async form in
        /// this file.
        /// </summary>
        public void DCDDoorCardFormats_Delete(DCDDoorCardFormat cardFormat)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(
                    this,
                    () =>
                    {
                        // A CardFormatID of zero or below is sent as null: 12 is bound as 12,
                        // while 0 or -3 becomes a null parameter.
                        if (command is null)
                            command = this.LoadStoredProc("DCDDoorCardFormats_Delete")
                                .WithSqlParam("DoorID", DbType.Int32, cardFormat.DoorID)
                                .WithSqlParam("CardFormatID", DbType.Int32, cardFormat.CardFormatID > 0 ? (object)cardFormat.CardFormatID : null);

                        command.ExecuteNonQuery();

                        // Logs the raw CardFormatID, so a value of 0 appears here even though null
                        // was sent.
                        logger.LogDebug($"DCDDoorCardFormats_Delete @CardFormatID={cardFormat.CardFormatID}, @DoorID={cardFormat.DoorID}");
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
    }
}
