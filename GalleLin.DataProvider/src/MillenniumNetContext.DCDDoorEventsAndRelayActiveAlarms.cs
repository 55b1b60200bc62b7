/*
 * Writes and reads door events, emergency door card formats and active door relay alarms through
 * named stored procedures on this database context. Every method follows one pattern: it builds a
 * command with LoadStoredProc and typed WithSqlParam values, runs it inside ExecuteCode or
 * ExecuteCodeAsync, and logs the call with its input serialized to JSON once execution returns.
 * Any exception that escapes is handed, together with the command, to
 * ExecutionExceptionHelper.ParseException, and the exception it returns is thrown in its place.
 * The command is disposed in a finally block, synchronously or through DisposeAsync. Each method
 * owns its own command, and no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Extensions;
using GalleLin.Common.Interfaces;
using System.Data;
using System.Data.Common;
using Microsoft.Extensions.Configuration;
using System.Collections;
using System.Threading;
using GalleLin.Common;
using System.Runtime.CompilerServices;
using FENRIVEX.APIMobile.TCPEmulator;
using Microsoft.EntityFrameworkCore.SqlServer.Internal;
using FENRIVEX.APIMobile.CustomArray;
using protocol.Arguments;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet, ICustomerDatabase, ICommonDb, IGetDbConnection, IDisposable, ITenants, IAccessLevelObjects, IAccessLevels, IAccessLevelThreatLevels,
        IAcknowledgementTemplates, IAlarmAckMessages, IAlarmEventDefinitions, IAlarmSounds, IAssaAbloyAccessLevels, IAssaAbloyCardFormats,
        IAssaAbloyCardMap, IAssaAbloyControllerMap, IAssaAbloyControllers, IAssaAbloyDeviceMaps, IAssaAbloyDoors, IAssaAbloyMagCardFields, IAssaAbloyReaders,
        IAssaAbloySchedules, IAssaAbloyTimePeriod, IBioEntryReaders, IBioEntryReaderStatus, IBioEntryReaderTemplates, ICardAccessLevels, ICardFormats,
        ICardholderCustomFieldDatas, ICardholderCustomFields, ICardholderDropDownEntities, ICardholderFieldNames, ICardholderImages, ICardholders, ICardholderTemplates,
        ICardholderTenants, ICards, ICardEventExpirations, ICardsViewConfig, ICardsViewCustomFields, ICardsViewLogs, ICCTVCameras, ICCTVSettings, ICustomerOptions,
        IDCDAccessLevelsMaps, IDCDCardFormats, IDCDCardsOnControllers, IDCDDeviceMaps, IDCDDoorAlarms, IDCDDoorCardFormats, IDCDDoorEvents, IDCDDoorRelayActiveAlarms,
        IDCDDoors, IDCDElevatorAlarms, IDCDElevatorCarFloors, IDCDElevatorCars, IDCDElevatorEvents, IDCDElevators, IDCDFloors, IDCDHolidaysMap, IDCDRcdRelayDevices,
        IDCDRcdRelayEvents, IDCDRcdRelays, IDCDRcds, IDCDSiteEvents, IDCDSites, IDCDTimePeriodsMap, IDCDTimePeriodVacations, IDMPAreaReaders, IDMPAreas, IDMPDeviceMap,
        IDMPPanels, IDMPZones, IEventCategories, IEventTypes, IExTasks, IFavoriteDevices, IFloorMapItemImages, IFloorMapItems, IFloorMaps, IGroupObjects, IGroups, IHolidayInHolidayLists,
        IHolidays, IHotCommands, IImageVerificationDoors, IOperatorLevelRights, IObjects, IObjectStatuses,
        IOperatorCommandResult, IOperatorEventFilter, IOperatorEventFilterDetails, IOperatorImageVerificationSettings, IOperatorDeviceTokens, IOperatorLevels, IOperators,
        IOperatorTenants, IRebuldIndexes, IReports, IRMSCardholders, IRoutingTemplates, IRoutingTemplatesTargets, ISaltoAuditEvent, ISaltoCardMaps, ISaltoControllers,
        ISaltoDeviceMap, ISaltoDoors, ISaltoEncoders, ISaltoTimePeriods, IScheduleDevices, IScheduleParameters, ISchedules, ISchedulesGrouped, IThreatLevelAlarmCards,
        IThreatLevelCommands, IThreatLevels, ITimePeriodItemDays, ITimePeriodItemHolidays, ITimePeriodItems, ITimePeriods, ITimePeriodTenants, IVingCardControllers,
        IVingCardDeviceMaps, IVingCardDoors, IVingCardEncoders, IVingCardLastAlarmTime, IVingCardsMap, IFenrivexDoorsByCard, IUMC, IDashboard, IDashboardCards,
        IHotCommandGroups, IHotCommandGroupItems, IReportsScheduled, IAlarmEventDefinitionHotCommands, IDCDAccessLevelObjectsMap, IDCDCardAccessLevelsMap,
        IDCDCardDownloadDate, IDCDCardsRefreshTime, IDCDCardsMap, IVisitorsBlocked, IThreatLevelEventTriggers, IDCDSiteElevatorCardFormats, ICardholderParking,
        IParkingGates, IOperatorLevelReportAllowed, IAutoImportConfig, IAutoImportFieldsConfig, ICCTVFaceRecCardholders, ICCTVFaceRecCameras, ICardholderCars, IVisitorTenants,
        IEventColors, IEventColorsDetails, IIntercom2N, IMobileLockOneConfiguration, IMobileLockOneGateways, IMobileLockOneControllers, IMobileLockOneLocks, IMobileLockOneCardholders,
        IMobileLockOneCardMap, IMobileLockOneEKeyMap, IMobileLockOneTimePeriod, ITableauReport, IMercuryCardFormats, IMercuryCardsOnControllers, IMercuryControllers,
        IMercuryControllerTypes, IMercuryDeviceMap, IMercuryDoors, IMercuryElevatorFloors, IMercuryElevators, IMercuryFloor, IMercuryInputOutputLinks, IMercuryInputs, IMercuryOutputs,
        IMercuryReaderCardFormats, IMercuryReaders, IMercuryReaderTechnologies, IMercuryRegionReaders, IMercuryRegions, IMercurySetting, IActiveCards, IDahuaCamera, ILanlatoConfiguration, ILanlatoHubs, ILanlatoLocks, IDataChart
    {
        // Inserts one emergency card-format row for a door through
        // DCDDoorCardFormatsEmergency_Add. DoorID, CardFormatID and RowNumber are read from
        // cardFormat inside the delegate, so a null cardFormat fails before command is assigned,
        // and the catch block then receives a null command.
        public async Task DCDDoorCardFormatsEmergency_AddAsync(DCDDoorCardFormat cardFormat, CancellationToken ct = default)
        {
            // Declared outside the try so that both the catch block, which passes it to
            // ParseException, and the finally block, which disposes it, can reach it; it stays
            // null if the failure happens before LoadStoredProc returns.
            IUltraDbCommand command = default;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    // If ExecuteCodeAsync runs the delegate more than once, the command built on
                    // the first pass is reused rather than rebuilt, so the one command seen by
                    // finally is the one that ran.
                    if (command == null)
                    {
                        // RowNumber is declared as DbType.Byte, an unsigned 8-bit type whose range
                        // is 0 to 255; for example, a RowNumber of 3 goes to the procedure as the
                        // byte 3.
                        command = this.LoadStoredProc("DCDDoorCardFormatsEmergency_Add")
                                .WithSqlParam("DoorID", DbType.Int32, cardFormat.DoorID)
                            .WithSqlParam("CardFormatID", DbType.Int32, cardFormat.CardFormatID)
                            .WithSqlParam("RowNumber", DbType.Byte, cardFormat.RowNumber)
                        ;
                    }
                    // Passing ct lets the provider abandon the running statement; the debug line
                    // below is written only after the statement completes without throwing.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug("DCDDoorCardFormatsEmergency_Add " + cardFormat.ToJson());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // ParseException returns an exception instead of throwing one, hence the throw in
                // front of it; whatever it returns is what the caller sees in place of ex.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // DisposeAsync is awaited only for a command that was actually created; if
                // LoadStoredProc never ran, there is nothing to release.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        // Synchronous insert of one door event through DCDDoorEvents_Add; all nine values map one
        // to one from doorEvent, with CreatedOn typed as DbType.DateTime and the rest as Int32.
        public void DCDDoorEvents_Add(DCDDoorEvent doorEvent)
        {
            IUltraDbCommand command = default;
            try
            {
                this.ExecuteCode(() =>
                {
                    // With no null guard here, the command is built anew each time ExecuteCode
                    // invokes this delegate, and command holds the latest one when catch or
                    // finally reads it.
                    command = this.LoadStoredProc("DCDDoorEvents_Add")
                            .WithSqlParam("DoorID", DbType.Int32, doorEvent.DoorID)
                            .WithSqlParam("EventID", DbType.Int32, doorEvent.EventID)
                            .WithSqlParam("CreatedOn", DbType.DateTime, doorEvent.CreatedOn)
                            .WithSqlParam("CardID", DbType.Int32, doorEvent.CardID)
                            .WithSqlParam("UserID", DbType.Int32, doorEvent.UserID)
                            .WithSqlParam("ReaderFormatID", DbType.Int32, doorEvent.ReaderFormatID)
                            .WithSqlParam("CardFormatID", DbType.Int32, doorEvent.CardFormatID)
                            .WithSqlParam("Param", DbType.Int32, doorEvent.Param)
                            .WithSqlParam("Param2", DbType.Int32, doorEvent.Param2)
                            ;
                    // ExecuteNonQuery blocks the calling thread until the procedure finishes;
                    // logging follows only on success.
                    command.ExecuteNonQuery();
                    logger.LogDebug("DCDDoorEvents_Add " + doorEvent.ToJson());
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The null-conditional dispose covers a failure that occurred before the command
                // was built.
                command?.Dispose();
            }
        }
        // Async counterpart of DCDDoorEvents_Add with the same parameter list; ct is offered both
        // to ExecuteCodeAsync and to the statement execution.
        public async Task DCDDoorEvents_AddAsync(DCDDoorEvent doorEvent, CancellationToken ct = default)
        {
            IUltraDbCommand command = default;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        // The parameter names and types match the synchronous version exactly, so
                        // both paths hand DCDDoorEvents_Add the same row shape.
                        command = this.LoadStoredProc("DCDDoorEvents_Add")
                            .WithSqlParam("DoorID", DbType.Int32, doorEvent.DoorID)
                            .WithSqlParam("EventID", DbType.Int32, doorEvent.EventID)
                            .WithSqlParam("CreatedOn", DbType.DateTime, doorEvent.CreatedOn)
                            .WithSqlParam("CardID", DbType.Int32, doorEvent.CardID)
                            .WithSqlParam("UserID", DbType.Int32, doorEvent.UserID)
                            .WithSqlParam("ReaderFormatID", DbType.Int32, doorEvent.ReaderFormatID)
                            .WithSqlParam("CardFormatID", DbType.Int32, doorEvent.CardFormatID)
                            .WithSqlParam("Param", DbType.Int32, doorEvent.Param)
                            .WithSqlParam("Param2", DbType.Int32, doorEvent.Param2)
                            ;
                    }
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug("DCDDoorEvents_Add " + doorEvent.ToJson());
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

        // Removes door events through DCDDoorEvents_Delete using only DoorID and CreatedOn;
        // EventID, CardID and the other fields of doorEvent are not sent, so the procedure sees
        // only the door and the time.
        public void DCDDoorEvents_Delete(DCDDoorEvent doorEvent)
        {
            IUltraDbCommand command = default;
            try
            {
                this.ExecuteCode(() =>
                {
                    // Because CreatedOn is the only time key, the doorEvent passed here must carry
                    // the same CreatedOn value that was used when the event was added; for
                    // example, an event added for door 12 at a given instant is addressed by door
                    // 12 and that same instant.
                    command = this.LoadStoredProc("DCDDoorEvents_Delete")
                            .WithSqlParam("DoorID", DbType.Int32, doorEvent.DoorID)
                            .WithSqlParam("CreatedOn", DbType.DateTime, doorEvent.CreatedOn)
                        ;
                    command.ExecuteNonQuery();
                    logger.LogDebug("DCDDoorEvents_Delete " + doorEvent.ToJson());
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
        // Async counterpart of DCDDoorEvents_Delete with the same two keys; the null guard keeps
        // one command across repeated runs of the delegate.
        public async Task DCDDoorEvents_DeleteAsync(DCDDoorEvent doorEvent, CancellationToken ct = default)
        {
            IUltraDbCommand command = default;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("DCDDoorEvents_Delete")
                                .WithSqlParam("DoorID", DbType.Int32, doorEvent.DoorID)
                                .WithSqlParam("CreatedOn", DbType.DateTime, doorEvent.CreatedOn)
                            ;
                    }
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug("DCDDoorEvents_Delete " + doorEvent.ToJson());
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

        // Reads door events through DCDDoorEvents_GetList. A null DoorID is sent as a null
        // parameter value, and how that filters is decided by the procedure. The method never
        // returns null: an unassigned result becomes an empty list.
        public IList<DCDDoorEvent> DCDDoorEvents_GetList(int? DoorID = null)
        {
            // Captured by the reader callback below; it stays null if the callback never assigns
            // it.
            IList<DCDDoorEvent> result = default;
            IUltraDbCommand command = default;
            try
            {
                // Uses the ExecuteCode overload that returns the delegate's value, so the list
                // built inside goes straight back to the caller while finally still disposes the
                // command.
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("DCDDoorEvents_GetList")
                                .WithSqlParam("DoorID", DbType.Int32, DoorID)
                            ;
                    }
                    // SingleResult tells the provider that only the first result set is expected;
                    // ReadToList maps the rows of that set to DCDDoorEvent objects and stores them
                    // in result.
                    command.ExecuteStoredProc(h => { result = h.ReadToList<DCDDoorEvent>(); }, System.Data.CommandBehavior.SingleResult);
                    // A null result interpolates as an empty string, so for DoorID 7 with no list,
                    // the log shows "DCDDoorEvents_GetList @DoorID=7" followed only by a newline;
                    // a null DoorID leaves the value after "=" empty as well.
                    logger.LogDebug($"DCDDoorEvents_GetList @DoorID={DoorID}{Environment.NewLine}{(result != null ? result.ToJson() : null)}");
                    // The fallback gives callers an empty list instead of null, so they can
                    // enumerate without a check.
                    return result ?? new List<DCDDoorEvent>();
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
        // Async counterpart of DCDDoorEvents_GetList, with the same null-to-empty rule for the
        // returned list.
        public async Task<IList<DCDDoorEvent>> DCDDoorEvents_GetListAsync(int? DoorID = null, CancellationToken ct = default)
        {
            IList<DCDDoorEvent> result = default;
            IUltraDbCommand command = default;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("DCDDoorEvents_GetList")
                                .WithSqlParam("DoorID", DbType.Int32, DoorID)
                            ;
                    }
                    // The read goes through the synchronous ExecuteStoredProc, so ct reaches
                    // ExecuteCodeAsync but is not passed to this call, and the thread is held
                    // while rows are read.
                    command.ExecuteStoredProc(h => { result = h.ReadToList<DCDDoorEvent>(); }, CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDDoorEvents_GetList @DoorID={DoorID}{Environment.NewLine}{(result != null ? result.ToJson() : null)}");
                    // Returning from the async lambda makes the awaited ExecuteCodeAsync yield
                    // this list, which the method then returns.
                    return result ?? new List<DCDDoorEvent>();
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

        // Records an active relay alarm for a door through DCDDoorRelayActiveAlarms_Add, sending
        // only DoorID and AlarmID from alarm.
        public void DCDDoorRelayActiveAlarms_Add(DCDDoorRelayActiveAlarm alarm)
        {
            IUltraDbCommand command = default;
            try
            {
                this.ExecuteCode(() =>
                {
                    // Here the synchronous path keeps the first command it built if the delegate
                    // runs again, which DCDDoorEvents_Add does not do.
                    if (command == null)
                    {
                        command = this.LoadStoredProc("DCDDoorRelayActiveAlarms_Add")
                                .WithSqlParam("DoorID", DbType.Int32, alarm.DoorID)
                                .WithSqlParam("AlarmID", DbType.Int32, alarm.AlarmID)
                            ;
                    }
                    command.ExecuteNonQuery();
                    logger.LogDebug("DCDDoorRelayActiveAlarms_Add " + alarm.ToJson());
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
        // Async counterpart of DCDDoorRelayActiveAlarms_Add; the same two values are sent, and ct
        // is passed to both the wrapper and the execution.
        public async Task DCDDoorRelayActiveAlarms_AddAsync(DCDDoorRelayActiveAlarm alarm, CancellationToken ct = default)
        {
            IUltraDbCommand command = default;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("DCDDoorRelayActiveAlarms_Add")
                                .WithSqlParam("DoorID", DbType.Int32, alarm.DoorID)
                                .WithSqlParam("AlarmID", DbType.Int32, alarm.AlarmID)
                            ;
                    }
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug("DCDDoorRelayActiveAlarms_Add " + alarm.ToJson());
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

        // Deletes an active relay alarm through DCDDoorRelayActiveAlarms_Delete, keyed by DoorID
        // and AlarmID; these are the same two values the add call sends, so the alarm object used
        // to add a row can be passed unchanged to remove it.
        public void DCDDoorRelayActiveAlarms_Delete(DCDDoorRelayActiveAlarm alarm)
        {
            IUltraDbCommand command = default;
            try
            {
                this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("DCDDoorRelayActiveAlarms_Delete")
                                .WithSqlParam("DoorID", DbType.Int32, alarm.DoorID)
                                .WithSqlParam("AlarmID", DbType.Int32, alarm.AlarmID)
                            ;
                    }
                    // The debug line below is written only when the delete statement returns
                    // without an exception.
                    command.ExecuteNonQuery();
                    logger.LogDebug("DCDDoorRelayActiveAlarms_Delete " + alarm.ToJson());
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposal runs whether the delete succeeded or ParseException's result was
                // thrown, and it is skipped when no command was built.
                command?.Dispose();
            }
        }
    }
}
