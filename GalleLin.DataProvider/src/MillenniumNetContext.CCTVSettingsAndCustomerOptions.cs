/*
 * Reads and updates CCTV settings and customer options by calling stored procedures on this
 * context. Each method builds its command inside a delegate that it hands to ExecuteCode or
 * ExecuteCodeAsync. The command is built with LoadStoredProc and WithSqlParam, then run, and the
 * parameters and any result are logged at debug level. Any exception is turned into the one that
 * is thrown by ExecutionExceptionHelper.ParseException, which receives the command. The command is
 * disposed in finally whether the call succeeded or not. The ??= assignment means that if the
 * executor runs the delegate more than once, the command built on the first run is reused.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using System.Data.Common;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using CustomerOption = GalleLin.DataProvider.Models.MillenniumNet.CustomerOption;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext,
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
    // Sends the enum member name of option as the Name parameter, so a null option sends a null
    // Name. The method returns what the procedure yields, or an empty list if the reader produced
    // nothing.
    public IList<CCTVSetting> CCTVSettings_GetList(CCTVOption? option = null)
    {
        // Declared outside the delegate so the reader callback can assign it and the delegate can
        // return it afterwards.
        IList<CCTVSetting> result = null;

        // Declared before try so that catch and finally can both reach it. It stays null if
        // LoadStoredProc or WithSqlParam throws, which is why finally uses a null-conditional
        // Dispose.
        IUltraDbCommand command = null;
        try
        {
            return this.ExecuteCode(
                () =>
                {
                    // The Name parameter is declared as a string of size 50, and every method here
                    // uses the same size.
                    command ??= this
                        .LoadStoredProc("CCTVSettings_GetList")
                        .WithSqlParam("Name", DbType.String, option?.ToString(),
                            p => { p.Size = 50; });

                    // SingleResult tells the provider that only one result set is expected, and
                    // the callback maps its rows into CCTVSetting objects.
                    command.ExecuteStoredProc(
                        h => { result = h.ReadToList<CCTVSetting>(); },
                        CommandBehavior.SingleResult);

                    // Logged after the read so that the JSON of the rows appears under the Name
                    // value, and a null result logs an empty line.
                    logger.LogDebug(
                        $"CCTVSettings_GetList " +
                        $"@Name={option}" +
                        Environment.NewLine +
                        $"{result?.ToJson()}");
                    // Callers get an empty list instead of null when the reader assigned nothing.
                    return result ?? new List<CCTVSetting>();
                });
        }
        catch (Exception e)
        {
            // ParseException returns the exception to throw, so the original error is not rethrown
            // directly. It receives the command, which may still be null.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // Runs after ExecuteCode returns or throws, so the command is released on both paths.
            command?.Dispose();
        }
    }

    // Async form of CCTVSettings_GetList. It passes ct both to the executor and to the reader, so
    // cancellation can stop either the execution wrapper or the row read.
    public async Task<IList<CCTVSetting>> CCTVSettings_GetListAsync(CCTVOption? option = null,
        CancellationToken ct = default)
    {
        IList<CCTVSetting> result = null;

        IUltraDbCommand command = null;
        try
        {
            return await this.ExecuteCodeAsync(async () =>
            {
                command ??= this
                    .LoadStoredProc("CCTVSettings_GetList")
                    .WithSqlParam("Name", DbType.String, option?.ToString(),
                        p => { p.Size = 50; });

                // ToListAsync takes the place of the ExecuteStoredProc callback used in the
                // synchronous version. ConfigureAwait(false) lets the method continue off the
                // caller's synchronization context.
                result = await command
                    .ToListAsync<CCTVSetting>(ct)
                    .ConfigureAwait(false);

                logger.LogDebug(
                    $"CCTVSettings_GetList " +
                    $"@Name={option}" +
                    Environment.NewLine +
                    $"{result?.ToJson()}");
                return result ?? new List<CCTVSetting>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // The await is placed in finally so that the async dispose completes before the
            // method's task finishes, on success or on failure.
            if (command != null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    // Writes one setting, using the enum name of setting.Name as the key and setting.Value as a
    // string. No row is read back. A null setting fails inside the delegate, so that error still
    // goes through ParseException, with a null command.
    public void CCTVSettings_Update(CCTVSetting setting)
    {
        IUltraDbCommand command = null;
        try
        {
            this.ExecuteCode(() =>
            {
                command ??= this
                    .LoadStoredProc("CCTVSettings_Update")
                    .WithSqlParam("Name", DbType.String, setting.Name.ToString(),
                        p => { p.Size = 50; })
                    .WithSqlParam("Value", DbType.String, setting.Value);

                // Nothing is read or returned. The procedure's effect is the whole result.
                command.ExecuteNonQuery();
                logger.LogDebug($"CCTVSettings_GetList {setting.ToJson()}");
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
    
    // Async form of CCTVSettings_Update, with the same parameters and error handling. Cancellation
    // goes through ct to both the executor and ExecuteNonQueryAsync.
    public async Task CCTVSettings_UpdateAsync(CCTVSetting setting, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            await this.ExecuteCodeAsync(async () =>
            {
                command ??= this
                    .LoadStoredProc("CCTVSettings_Update")
                    .WithSqlParam("Name", DbType.String, setting.Name.ToString(),
                        p => { p.Size = 50; })
                    .WithSqlParam("Value", DbType.String, setting.Value);

                // ConfigureAwait(false) avoids returning to the caller's context before the debug
                // log line.
                await command
                    .ExecuteNonQueryAsync(ct)
                    .ConfigureAwait(false);
                logger.LogDebug($"CCTVSettings_GetList {setting.ToJson()}");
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

    // Reads site-wide customer options. The parameter is the GalleLin.Common enum, while the
    // returned items are the model type brought in by the CustomerOption alias.
    public IList<CustomerOption> CustomerOptions_GetList(GalleLin.Common.CustomerOption? option = null)
    {
        // Assigned by the reader callback inside the delegate, and read again when the delegate
        // returns.
        IList<CustomerOption> result = null;

        // Kept outside try so the catch and finally blocks can see whatever command was built
        // before a failure.
        IUltraDbCommand command = null;
        try
        {
            return this.ExecuteCode(
                () =>
                {
                    // A null option becomes a null Name parameter, the same as in the CCTV list
                    // read.
                    command ??= this
                        .LoadStoredProc("CustomerOptions_GetList")
                        .WithSqlParam("Name", DbType.String, option?.ToString(),
                            p => { p.Size = 50; });

                    // Only the first result set is read, and its rows are mapped to the
                    // CustomerOption model.
                    command.ExecuteStoredProc(
                        h => { result = h.ReadToList<CustomerOption>(); },
                        CommandBehavior.SingleResult);

                    logger.LogDebug(
                        $"CustomerOptions_GetList " +
                        $"@Name={option}" +
                        Environment.NewLine +
                        $"{result?.ToJson()}");
                    // An empty list is returned when the reader assigned nothing, so callers never
                    // receive null from this method.
                    return result ?? new List<CustomerOption>();
                });
        }
        catch (Exception e)
        {
            // The command passed here is null if the failure happened while the procedure was
            // being loaded or its parameters were being bound.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // Disposes the command whether ExecuteCode succeeded or threw.
            command?.Dispose();
        }
    }
    
    // Async form of CustomerOptions_GetList. It reads with ToListAsync and passes ct through to
    // both the executor and the read.
    public async Task<IList<CustomerOption>> CustomerOptions_GetListAsync(
        GalleLin.Common.CustomerOption? option = null, CancellationToken ct = default)
    {
        IList<CustomerOption> result = null;

        IUltraDbCommand command = null;
        try
        {
            return await this.ExecuteCodeAsync(async () =>
            {
                command ??= this
                    .LoadStoredProc("CustomerOptions_GetList")
                    .WithSqlParam("Name", DbType.String, option?.ToString(),
                        p => { p.Size = 50; });

                // ConfigureAwait(false) keeps the continuation off the caller's context while the
                // rows are collected.
                result = await command
                    .ToListAsync<CustomerOption>(ct)
                    .ConfigureAwait(false);

                logger.LogDebug(
                    $"CustomerOptions_GetList " +
                    $"@Name={option}" +
                    Environment.NewLine +
                    $"{result?.ToJson()}");
                return result ?? new List<CustomerOption>();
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
                // Awaited inside finally so the command is released before the returned task
                // completes.
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
    
    // Writes one customer option, with its enum name as Name and its Value as a string.
    public void CustomerOptions_Update(CustomerOption setting)
    {
        // A null Value ends the call early: no procedure runs, nothing is logged and no error is
        // raised. For example, an option with Name set and Value null leaves the stored option
        // unchanged.
        if (setting.Value == null)
        {
            return;
        }

        IUltraDbCommand command = null;
        try
        {
            this.ExecuteCode(() =>
            {
                // Unlike the CCTV update, this passes two extra arguments, null and true, to
                // WithSqlParam for the Value parameter.
                command ??= this
                    .LoadStoredProc("CustomerOptions_Update")
                    .WithSqlParam("Name", DbType.String, setting.Name.ToString(),
                        p => { p.Size = 50; })
                    .WithSqlParam("Value", DbType.String, setting.Value, null, true);

                // Only the side effect matters here, so no rows are read back.
                command.ExecuteNonQuery();
                logger.LogDebug($"CustomerOptions_Update {setting.ToJson()}");
            });
        }
        catch (Exception e)
        {
            // An exception thrown inside the delegate reaches this catch, and ParseException
            // decides what is thrown.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // Releases the command after a success or a failure. It is skipped if the command was
            // never built.
            command?.Dispose();
        }
    }
}
