/*
 * Wraps four stored procedures behind synchronous and asynchronous methods: two read lists of
 * access-level object mappings for a site or access-level mappings for a controller, and two run
 * update procedures for those mappings. Each method builds its command inside a delegate handed to
 * ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync, together with this context, and logs
 * the call at debug level. If anything throws, ExecutionExceptionHelper.ParseException gets the
 * command, the exception and the logger, and the exception it returns is thrown. A finally block
 * disposes the command whether or not the call succeeded. The read methods return an empty list in
 * place of a null result.
 */
using GalleLin.DataProvider.Interfaces;
using System;
using System.Data.Common;
using GalleLin.Common.Interfaces;
using Microsoft.EntityFrameworkCore;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using System.Data;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using EF = GalleLin.DataProvider.Extensions.EFExtensions;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
            : DbContext, IMillenniumNet, ICustomerDatabase, ICommonDb, IGetDbConnection, IDisposable,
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
    // Reads the access-level object mappings for one site through the
    // DCDAccessLevelObjectsMap_GetList procedure, with SiteID passed as an Int32 parameter.
    public IList<DCDAccessLevelObjectsMap> DCDAccessLevelObjectsMap_GetList(int SiteID)
    {
        // Declared outside the delegate so the reader callback can assign it and the delegate can
        // return it.
        IList<DCDAccessLevelObjectsMap> result = default;
        // Held outside the try block so the catch can pass it to ParseException and the finally
        // can dispose it; it stays null if the failure comes before the command is built.
        IUltraDbCommand cmd = default;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The ??= builds the command only the first time the delegate runs, so if the
                // helper invokes the delegate again the same command and parameter are reused
                // instead of a second command being created.
                cmd ??= "DCDAccessLevelObjectsMap_GetList".LoadStoredProc(this)
                      .WithSqlParam("SiteID", DbType.Int32, SiteID);
                // SingleResult tells the provider only one result set is expected; the callback
                // maps the rows to DCDAccessLevelObjectsMap items and stores the list in result.
                cmd.ExecuteStoredProc(h => result = h.ReadToList<DCDAccessLevelObjectsMap>(), CommandBehavior.SingleResult);
                // ToJson is called through ?. so a null result logs nothing after the line break
                // instead of throwing.
                logger.LogDebug($"DCDAccessLevelObjectsMap_GetList @SiteID={SiteID}{Environment.NewLine}{result?.ToJson()}");

                // Callers never receive null: a null result becomes a new empty list.
                return result ?? new List<DCDAccessLevelObjectsMap>();
            });
        }
        catch (Exception e)
        {
            // ParseException builds the exception that is thrown; the command is passed so its
            // details can be included, and it may be null.
            throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
        }
        finally
        {
            // Runs after ExecuteCode has returned, by which time the rows are already in the
            // returned list, so disposing the command does not affect the caller's data.
            cmd?.Dispose();
        }
    }

    // Asynchronous form of the site read; the cancellation token goes to ExecuteCodeAsync, and the
    // same procedure name, parameter and empty-list fallback are used.
    public async Task<IList<DCDAccessLevelObjectsMap>> DCDAccessLevelObjectsMap_GetListAsync(int SiteID, CancellationToken ct = default)
    {
        IList<DCDAccessLevelObjectsMap> result = default;
        IUltraDbCommand cmd = default;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                cmd ??= "DCDAccessLevelObjectsMap_GetList".LoadStoredProc(this)
                      .WithSqlParam("SiteID", DbType.Int32, SiteID);
                // ConfigureAwait(false) avoids resuming on the caller's synchronization context,
                // here and on every other await in this class.
                await cmd.ExecuteStoredProcAsync(h => result = h.ReadToList<DCDAccessLevelObjectsMap>(), CommandBehavior.SingleResult).ConfigureAwait(false);
                logger.LogDebug($"DCDAccessLevelObjectsMap_GetList @SiteID={SiteID}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<DCDAccessLevelObjectsMap>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
        }
        finally
        {
            // Awaits DisposeAsync so the command is released asynchronously; the null check covers
            // a failure before the command was built.
            if (cmd != null) await cmd.DisposeAsync().ConfigureAwait(false);
        }
    }

    // Runs DCDAccessLevelObjectsMap_Update with an optional access level; a call with no argument
    // hands null to WithSqlParam as the AccessLevelID value.
    public void DCDAccessLevelObjectsMap_Update(int? AccessLevelID = null)
    {
        IUltraDbCommand cmd = default;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The parameter is declared as Int32 even though the C# value is a nullable int.
                cmd ??= "DCDAccessLevelObjectsMap_Update".LoadStoredProc(this)
                      .WithSqlParam("AccessLevelID", DbType.Int32, AccessLevelID);
                // No rows are read, and the returned count of affected rows is discarded.
                cmd.ExecuteNonQuery();
                logger.LogDebug($"DCDAccessLevelObjectsMap_Update @SiteID={AccessLevelID}");
            });
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
        }
        finally
        {
            cmd?.Dispose();
        }
    }

    // Asynchronous form of the mapping update; the token is passed both to ExecuteCodeAsync and to
    // ExecuteNonQueryAsync, so cancellation can reach the running command.
    public async Task DCDAccessLevelObjectsMap_UpdateAsync(int? AccessLevelID = null, CancellationToken ct = default)
    {
        IUltraDbCommand cmd = default;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                cmd ??= "DCDAccessLevelObjectsMap_Update".LoadStoredProc(this)
                      .WithSqlParam("AccessLevelID", DbType.Int32, AccessLevelID);
                // Awaited inside the delegate so that a failure surfaces through ExecuteCodeAsync
                // and then the catch below.
                await cmd.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"DCDAccessLevelObjectsMap_Update @SiteID={AccessLevelID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
        }
        finally
        {
            // Disposal happens only after the awaited helper has finished, so the command is never
            // released while the update is still running.
            if (cmd != null) await cmd.DisposeAsync().ConfigureAwait(false);
        }
    }


  // Reads the access-level mappings for one controller through DCDAccessLevelsMap_GetList, with
  // ControllerID passed as an Int32 parameter; it follows the same pattern as the site read above.
  public IList<DCDAccessLevelsMap> DCDAccessLevelsMap_GetList(int ControllerID)
    {
        IList<DCDAccessLevelsMap> result = default;
        IUltraDbCommand cmd = default;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                cmd ??= "DCDAccessLevelsMap_GetList".LoadStoredProc(this)
                      .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                // Rows are mapped to DCDAccessLevelsMap items and stored in result by the
                // callback; only the first result set is read.
                cmd.ExecuteStoredProc(h => result = h.ReadToList<DCDAccessLevelsMap>(), CommandBehavior.SingleResult);
                logger.LogDebug($"DCDAccessLevelsMap_GetList @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");

                // An empty list stands in for a null result, so a controller with no mappings
                // gives a list with a count of zero.
                return result ?? new List<DCDAccessLevelsMap>();
            });
        }
        catch (Exception e)
        {
            // Both reading and building errors end here, with the command passed to ParseException
            // if it was already built.
            throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
        }
        finally
        {
            cmd?.Dispose();
        }
    }

    // Asynchronous form of the controller read; the token goes to ExecuteCodeAsync.
    public async Task<IList<DCDAccessLevelsMap>> DCDAccessLevelsMap_GetListAsync(int ControllerID, CancellationToken ct = default)
    {
        IList<DCDAccessLevelsMap> result = default;
        IUltraDbCommand cmd = default;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                cmd ??= "DCDAccessLevelsMap_GetList".LoadStoredProc(this)
                      .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                // The callback assigns result before the awaited call completes, so the log line
                // and the return below see the filled list.
                await cmd.ExecuteStoredProcAsync(h => result = h.ReadToList<DCDAccessLevelsMap>(), CommandBehavior.SingleResult).ConfigureAwait(false);
                logger.LogDebug($"DCDAccessLevelsMap_GetList @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<DCDAccessLevelsMap>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
        }
        finally
        {
            // The disposal is awaited in the finally block, after the list has been returned from
            // the helper.
            if (cmd != null) await cmd.DisposeAsync().ConfigureAwait(false);
        }
    }

    // Runs DCDAccessLevelsMap_Update for one controller; unlike the access-level update, the
    // ControllerID argument is required.
    public void DCDAccessLevelsMap_Update(int ControllerID)
    {
        IList<DCDAccessLevelsMap> result = default;
        IUltraDbCommand cmd = default;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                cmd ??= "DCDAccessLevelsMap_Update".LoadStoredProc(this)
                      .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                // Executed as a non-query, so any rows the procedure might return are not read.
                cmd.ExecuteNonQuery();

                logger.LogDebug($"DCDAccessLevelsMap_Update @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
            });
        }
        catch (Exception e)
        {
            // The exception from ParseException is thrown to the caller, just as in the other
            // methods.
            throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
        }
        finally
        {
            // Disposes the command whether or not the update succeeded; nothing happens if it was
            // never built.
            cmd?.Dispose();
        }
    }
}
}
