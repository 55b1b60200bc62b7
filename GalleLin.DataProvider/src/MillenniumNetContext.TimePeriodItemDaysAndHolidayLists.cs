/*
 * Reads and adds the day entries and holiday-list links of a time period item through stored
 * procedures, with a synchronous and an asynchronous form of each call. Every method builds its
 * own command with LoadStoredProc and typed Int32 parameters, runs it inside
 * ExecutionExceptionHelper's wrapper, logs the call at debug level and disposes the command in a
 * finally block. Any exception is passed to ParseException together with the command, which is
 * still null if building it failed, and the returned exception is thrown. The list readers return
 * an empty list rather than null when no rows were mapped. The add methods return nothing.
 */
using Microsoft.EntityFrameworkCore;
using System.Data;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using static GalleLin.DataProvider.Extensions.EFExtensions;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext :
    DbContext,
    IMillenniumNet,
    ICustomerDatabase,
    ICommonDb,
    IGetDbConnection,
    IDisposable,
    ITenants,
    IAccessLevelObjects,
    IAccessLevels,
    IAccessLevelThreatLevels,
    IAcknowledgementTemplates,
    IAlarmAckMessages,
    IAlarmEventDefinitions,
    IAlarmSounds,
    IAssaAbloyAccessLevels,
    IAssaAbloyCardFormats,
    IAssaAbloyCardMap,
    IAssaAbloyControllerMap,
    IAssaAbloyControllers,
    IAssaAbloyDeviceMaps,
    IAssaAbloyDoors,
    IAssaAbloyMagCardFields,
    IAssaAbloyReaders,
    IAssaAbloySchedules,
    IAssaAbloyTimePeriod,
    IBioEntryReaders,
    IBioEntryReaderStatus,
    IBioEntryReaderTemplates,
    ICardAccessLevels,
    ICardFormats,
    ICardholderCustomFieldDatas,
    ICardholderCustomFields,
    ICardholderDropDownEntities,
    ICardholderFieldNames,
    ICardholderImages,
    ICardholders,
    ICardholderTemplates,
    ICardholderTenants,
    ICards,
    ICardEventExpirations,
    ICardsViewConfig,
    ICardsViewCustomFields,
    ICardsViewLogs,
    ICCTVCameras,
    ICCTVSettings,
    ICustomerOptions,
    IDCDAccessLevelsMaps,
    IDCDCardFormats,
    IDCDCardsOnControllers,
    IDCDDeviceMaps,
    IDCDDoorAlarms,
    IDCDDoorCardFormats,
    IDCDDoorEvents,
    IDCDDoorRelayActiveAlarms,
    IDCDDoors,
    IDCDElevatorAlarms,
    IDCDElevatorCarFloors,
    IDCDElevatorCars,
    IDCDElevatorEvents,
    IDCDElevators,
    IDCDFloors,
    IDCDHolidaysMap,
    IDCDRcdRelayDevices,
    IDCDRcdRelayEvents,
    IDCDRcdRelays,
    IDCDRcds,
    IDCDSiteEvents,
    IDCDSites,
    IDCDTimePeriodsMap,
    IDCDTimePeriodVacations,
    IDMPAreaReaders,
    IDMPAreas,
    IDMPDeviceMap,
    IDMPPanels,
    IDMPZones,
    IEventCategories,
    IEventTypes,
    IExTasks,
    IFavoriteDevices,
    IFloorMapItemImages,
    IFloorMapItems,
    IFloorMaps,
    IGroupObjects,
    IGroups,
    IHolidayInHolidayLists,
    IHolidays,
    IHotCommands,
    IImageVerificationDoors,
    IOperatorLevelRights,
    IObjects,
    IObjectStatuses,
    IOperatorCommandResult,
    IOperatorEventFilter,
    IOperatorEventFilterDetails,
    IOperatorImageVerificationSettings,
    IOperatorDeviceTokens,
    IOperatorLevels,
    IOperators,
    IOperatorTenants,
    IRebuldIndexes,
    IReports,
    IRMSCardholders,
    IRoutingTemplates,
    IRoutingTemplatesTargets,
    ISaltoAuditEvent,
    ISaltoCardMaps,
    ISaltoControllers,
    ISaltoDeviceMap,
    ISaltoDoors,
    ISaltoEncoders,
    ISaltoTimePeriods,
    IScheduleDevices,
    IScheduleParameters,
    ISchedules,
    ISchedulesGrouped,
    IThreatLevelAlarmCards,
    IThreatLevelCommands,
    IThreatLevels,
    ITimePeriodItemDays,
    ITimePeriodItemHolidays,
    ITimePeriodItems,
    ITimePeriods,
    ITimePeriodTenants,
    IVingCardControllers,
    IVingCardDeviceMaps,
    IVingCardDoors,
    IVingCardEncoders,
    IVingCardLastAlarmTime,
    IVingCardsMap,
    IFenrivexDoorsByCard,
    IUMC,
    IDashboard,
    IDashboardCards,
    IHotCommandGroups,
    IHotCommandGroupItems,
    IReportsScheduled,
    IAlarmEventDefinitionHotCommands,
    IDCDAccessLevelObjectsMap,
    IDCDCardAccessLevelsMap,
    IDCDCardDownloadDate,
    IDCDCardsRefreshTime,
    IDCDCardsMap,
    IVisitorsBlocked,
    IThreatLevelEventTriggers,
    IDCDSiteElevatorCardFormats,
    ICardholderParking,
    IParkingGates,
    IOperatorLevelReportAllowed,
    IAutoImportConfig,
    IAutoImportFieldsConfig,
    ICCTVFaceRecCardholders,
    ICCTVFaceRecCameras,
    ICardholderCars,
    IVisitorTenants,
    IEventColors,
    IEventColorsDetails,
    IIntercom2N,
    IMobileLockOneConfiguration,
    IMobileLockOneGateways,
    IMobileLockOneControllers,
    IMobileLockOneLocks,
    IMobileLockOneCardholders,
    IMobileLockOneCardMap,
    IMobileLockOneEKeyMap,
    IMobileLockOneTimePeriod,
    ITableauReport,
    IMercuryCardFormats,
    IMercuryCardsOnControllers,
    IMercuryControllers,
    IMercuryControllerTypes,
    IMercuryDeviceMap,
    IMercuryDoors,
    IMercuryElevatorFloors,
    IMercuryElevators,
    IMercuryFloor,
    IMercuryInputOutputLinks,
    IMercuryInputs,
    IMercuryOutputs,
    IMercuryReaderCardFormats,
    IMercuryReaders,
    IMercuryReaderTechnologies,
    IMercuryRegionReaders,
    IMercuryRegions,
    IMercurySetting,
    IActiveCards,
    IDahuaCamera,
    ILanlatoConfiguration,
    ILanlatoHubs,
    ILanlatoLocks,
    IDataChart
{
    // Runs TimePeriodItemDays_GetList with one optional ID and maps the single result set to
    // TimePeriodItemDay objects; when the caller omits the argument, a null ID is sent as the
    // parameter value.
    public IList<TimePeriodItemDay> TimePeriodItemDays_GetList(int? TimePeriodItemID = null)
    {
        // Assigned only inside the reader callback, so it stays null if the callback never runs;
        // the fallback on the return line covers that case.
        IList<TimePeriodItemDay>? result = null;
        // Declared outside the try so catch and finally can reach it; if LoadStoredProc or
        // WithSqlParam throws, it stays null, ParseException receives null and the finally block
        // has nothing to dispose.
        IUltraDbCommand? command = null;

        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The ??= keeps the command built on the first run if the helper invokes this
                // delegate more than once, so a second command is not created while the first is
                // still undisposed.
                command ??= LoadStoredProc(this, "TimePeriodItemDays_GetList")
                       .WithSqlParam("TimePeriodItemID", DbType.Int32, TimePeriodItemID);

                // SingleResult tells the reader that only the first result set is expected; the
                // callback gets a handler that turns each row into a TimePeriodItemDay.
                command.ExecuteStoredProc((handler) =>
                {
                    result = handler.ReadToList<TimePeriodItemDay>();
                }, CommandBehavior.SingleResult);

                // The interpolated text, including the JSON of every returned row, is built before
                // LogDebug is called; a null result adds nothing after the line break.
                logger.LogDebug(@$"TimePeriodItemDays_GetList @TimePeriodItemID={TimePeriodItemID}{Environment.NewLine}{result?.ToJson()}");

                // If the callback never assigned a list, a new empty list is returned, so callers
                // never receive null from this method.
                return result ?? [];
            });
        }
        catch (Exception exc)
        {
            // ParseException receives the original exception, the possibly null command and the
            // logger, and its returned exception replaces the original one at this throw.
            throw ExecutionExceptionHelper.ParseException(command, exc, logger);
        }
        finally
        {
            // Runs on success and on failure alike, so the command is released even when
            // ParseException's exception propagates.
            command?.Dispose();
        }
    }

    // Asynchronous form of the list read: the same token goes to the helper and to the stored
    // procedure execution, and the wrapper's await does not resume on the captured context.
    public async Task<IList<TimePeriodItemDay>> TimePeriodItemDays_GetListAsync(int? TimePeriodItemID = null, CancellationToken ct = default)
    {
        IList<TimePeriodItemDay>? result = null;
        IUltraDbCommand? command = null;

        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= LoadStoredProc(this, "TimePeriodItemDays_GetList")
                       .WithSqlParam("TimePeriodItemID", DbType.Int32, TimePeriodItemID);

                // The mapping callback itself is synchronous; only the execution of the procedure
                // is awaited.
                await command.ExecuteStoredProcAsync((handler) =>
                {
                    result = handler.ReadToList<TimePeriodItemDay>();
                }, CommandBehavior.SingleResult, ct);

                logger.LogDebug(@$"TimePeriodItemDays_GetList @TimePeriodItemID={TimePeriodItemID}{Environment.NewLine}{result?.ToJson()}");

                // Same empty-list fallback as the synchronous form, so an awaited result is never
                // null.
                return result ?? [];
            }, ct).ConfigureAwait(false);
        }
        catch (Exception exc)
        {
            throw ExecutionExceptionHelper.ParseException(command, exc, logger);
        }
        finally
        {
            // The command is null when building it failed, so disposal is skipped; otherwise
            // DisposeAsync is awaited before the method finishes.
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    // Adds one day entry by sending DayNumber and TimePeriodItemID to TimePeriodItemDays_Add;
    // nothing is read back and the caller gets no identifier or row count.
    public void TimePeriodItemDays_Add(TimePeriodItemDay itemDay)
    {
        IUltraDbCommand? command = null;

        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= LoadStoredProc(this, "TimePeriodItemDays_Add")
                       .WithSqlParam("DayNumber", DbType.Int32, itemDay.DayNumber)
                       .WithSqlParam("TimePeriodItemID", DbType.Int32, itemDay.TimePeriodItemID);

                // Any value returned by ExecuteNonQuery is not used here.
                command.ExecuteNonQuery();

                // Logged only after the execution returned without throwing, so a failed add
                // leaves no debug entry from this line.
                logger.LogDebug($"TimePeriodItemDays_Add @DayNumber = {itemDay.DayNumber}, @TimePeriodItemID = {itemDay.TimePeriodItemID}");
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

    // Asynchronous form of the day add; the token is passed both to the helper and to
    // ExecuteNonQueryAsync.
    public async Task TimePeriodItemDays_AddAsync(TimePeriodItemDay itemDay, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;

        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= LoadStoredProc(this, "TimePeriodItemDays_Add")
                       .WithSqlParam("DayNumber", DbType.Int32, itemDay.DayNumber)
                       .WithSqlParam("TimePeriodItemID", DbType.Int32, itemDay.TimePeriodItemID);

                // Awaited with ConfigureAwait(false), so the log line after it may run on a
                // thread-pool thread.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                logger.LogDebug($"TimePeriodItemDays_Add @DayNumber = {itemDay.DayNumber}, @TimePeriodItemID = {itemDay.TimePeriodItemID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception exc)
        {
            throw ExecutionExceptionHelper.ParseException(command, exc, logger);
        }
        finally
        {
            // Same null guard as the other asynchronous methods before awaiting DisposeAsync.
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    // Runs TimePeriodItemHolidayLists_GetList with the optional TimePeriodItemID and maps its
    // single result set to TimePeriodItemHoliday objects, following the same command, logging and
    // disposal steps as the day list read.
    public IList<TimePeriodItemHoliday> TimePeriodItemHolidayLists_GetList(int? TimePeriodItemID = null)
    {
        IList<TimePeriodItemHoliday>? result = null;
        IUltraDbCommand? command = null;

        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= LoadStoredProc(this, "TimePeriodItemHolidayLists_GetList")
                       .WithSqlParam("TimePeriodItemID", DbType.Int32, TimePeriodItemID);

                command.ExecuteStoredProc((handler) =>
                {
                    result = handler.ReadToList<TimePeriodItemHoliday>();
                }, CommandBehavior.SingleResult);

                // The procedure name in the message matches the one executed, so debug entries for
                // the two list reads can be told apart.
                logger.LogDebug(@$"TimePeriodItemHolidayLists_GetList @TimePeriodItemID={TimePeriodItemID}{Environment.NewLine}{result?.ToJson()}");

                // An unassigned result again becomes an empty list instead of null.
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

    // Asynchronous form of the holiday-list read, with cancellation forwarded to the helper and to
    // the execution.
    public async Task<IList<TimePeriodItemHoliday>> TimePeriodItemHolidayLists_GetListAsync(int? TimePeriodItemID = null, CancellationToken ct = default)
    {
        IList<TimePeriodItemHoliday>? result = null;
        IUltraDbCommand? command = null;

        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= LoadStoredProc(this, "TimePeriodItemHolidayLists_GetList")
                       .WithSqlParam("TimePeriodItemID", DbType.Int32, TimePeriodItemID);

                await command.ExecuteStoredProcAsync((handler) =>
                {
                    result = handler.ReadToList<TimePeriodItemHoliday>();
                }, CommandBehavior.SingleResult, ct);

                logger.LogDebug(@$"TimePeriodItemHolidayLists_GetList @TimePeriodItemID={TimePeriodItemID}{Environment.NewLine}{result?.ToJson()}");

                // Same null-to-empty fallback as the synchronous form.
                return result ?? [];
            }, ct).ConfigureAwait(false);
        }
        catch (Exception exc)
        {
            throw ExecutionExceptionHelper.ParseException(command, exc, logger);
        }
        finally
        {
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    // Links a holiday list to a time period item by sending HolidayListID and TimePeriodItemID to
    // TimePeriodItemHolidayLists_Add; the parameter is named itemDay but holds a
    // TimePeriodItemHoliday.
    public void TimePeriodItemHolidayLists_Add(TimePeriodItemHoliday itemDay)
    {
        IUltraDbCommand? command = null;

        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // Only HolidayListID and TimePeriodItemID are sent; no other member of the object
                // reaches the procedure.
                command ??= LoadStoredProc(this, "TimePeriodItemHolidayLists_Add")
                       .WithSqlParam("HolidayListID", DbType.Int32, itemDay.HolidayListID)
                       .WithSqlParam("TimePeriodItemID", DbType.Int32, itemDay.TimePeriodItemID);

                // As with the day add, any value returned by ExecuteNonQuery is not used.
                command.ExecuteNonQuery();

                // Written only once the non-query has returned without throwing.
                logger.LogDebug($"TimePeriodItemHolidayLists_Add @HolidayListID = {itemDay.HolidayListID}, @TimePeriodItemID = {itemDay.TimePeriodItemID}");
            });
        }
        catch (Exception exc)
        {
            // The command passed here is null when parameter building failed, otherwise it is the
            // command that was executed.
            throw ExecutionExceptionHelper.ParseException(command, exc, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    // Asynchronous form of the holiday-list add; the same two parameters are sent and the token
    // reaches both the helper and ExecuteNonQueryAsync.
    public async Task TimePeriodItemHolidayLists_AddAsync(TimePeriodItemHoliday itemHoliday, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;

        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= LoadStoredProc(this, "TimePeriodItemHolidayLists_Add")
                       .WithSqlParam("HolidayListID", DbType.Int32, itemHoliday.HolidayListID)
                       .WithSqlParam("TimePeriodItemID", DbType.Int32, itemHoliday.TimePeriodItemID);

                // Awaited without returning to the captured context, as in the other asynchronous
                // methods.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                logger.LogDebug($"TimePeriodItemHolidayLists_Add @HolidayListID = {itemHoliday.HolidayListID}, @TimePeriodItemID = {itemHoliday.TimePeriodItemID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception exc)
        {
            // The exception returned by ParseException is what the awaiting caller sees.
            throw ExecutionExceptionHelper.ParseException(command, exc, logger);
        }
        finally
        {
            if (command is not null)
            {
                // Awaited inside finally, so the returned task completes only after the command
                // has been released.
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
