/*
 * Wraps four stored procedures as pairs of synchronous and asynchronous methods on the database
 * context: two on holiday tenants and two on hot command group items. Every method takes the same
 * path. It builds a stored procedure command with Int32 parameters and runs it inside a delegate
 * given to ExecutionExceptionHelper. After the procedure returns it writes a debug line, and any
 * exception is turned into the one ParseException returns. The command variable lives outside the
 * delegate so the catch and finally blocks can reach it, and finally disposes it whether the call
 * succeeded or threw. Only the list methods read rows back; the others discard the procedure's
 * output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet, ICustomerDatabase, ICommonDb, IGetDbConnection, IDisposable,
    ITenants, IAccessLevelObjects, IAccessLevels, IAccessLevelThreatLevels, IAcknowledgementTemplates, IAlarmAckMessages,
    IAlarmEventDefinitions, IAlarmSounds, IAssaAbloyAccessLevels, IAssaAbloyCardFormats, IAssaAbloyCardMap, IAssaAbloyControllerMap,
    IAssaAbloyControllers, IAssaAbloyDeviceMaps, IAssaAbloyDoors, IAssaAbloyMagCardFields, IAssaAbloyReaders, IAssaAbloySchedules,
    IAssaAbloyTimePeriod, IBioEntryReaders, IBioEntryReaderStatus, IBioEntryReaderTemplates, ICardAccessLevels, ICardFormats,
    ICardholderCustomFieldDatas, ICardholderCustomFields, ICardholderDropDownEntities, ICardholderFieldNames, ICardholderImages,
    ICardholders, ICardholderTemplates, ICardholderTenants, ICards, ICardEventExpirations, ICardsViewConfig, ICardsViewCustomFields,
    ICardsViewLogs, ICCTVCameras, ICCTVSettings, ICustomerOptions, IDCDAccessLevelsMaps, IDCDCardFormats, IDCDCardsOnControllers,
    IDCDDeviceMaps, IDCDDoorAlarms, IDCDDoorCardFormats, IDCDDoorEvents, IDCDDoorRelayActiveAlarms, IDCDDoors, IDCDElevatorAlarms,
    IDCDElevatorCarFloors, IDCDElevatorCars, IDCDElevatorEvents, IDCDElevators, IDCDFloors, IDCDHolidaysMap, IDCDRcdRelayDevices,
    IDCDRcdRelayEvents, IDCDRcdRelays, IDCDRcds, IDCDSiteEvents, IDCDSites, IDCDTimePeriodsMap, IDCDTimePeriodVacations,
    IDMPAreaReaders, IDMPAreas, IDMPDeviceMap, IDMPPanels, IDMPZones, IEventCategories, IEventTypes, IExTasks, IFavoriteDevices,
    IFloorMapItemImages, IFloorMapItems, IFloorMaps, IGroupObjects, IGroups, IHolidayInHolidayLists, IHolidays, IHotCommands,
    IImageVerificationDoors, IOperatorLevelRights, IObjects, IObjectStatuses, IOperatorCommandResult, IOperatorEventFilter,
    IOperatorEventFilterDetails, IOperatorImageVerificationSettings, IOperatorDeviceTokens, IOperatorLevels, IOperators,
    IOperatorTenants, IRebuldIndexes, IReports, IRMSCardholders, IRoutingTemplates, IRoutingTemplatesTargets, ISaltoAuditEvent,
    ISaltoCardMaps, ISaltoControllers, ISaltoDeviceMap, ISaltoDoors, ISaltoEncoders, ISaltoTimePeriods, IScheduleDevices,
    IScheduleParameters, ISchedules, ISchedulesGrouped, IThreatLevelAlarmCards, IThreatLevelCommands, IThreatLevels,
    ITimePeriodItemDays, ITimePeriodItemHolidays, ITimePeriodItems, ITimePeriods, ITimePeriodTenants, IVingCardControllers,
    IVingCardDeviceMaps, IVingCardDoors, IVingCardEncoders, IVingCardLastAlarmTime, IVingCardsMap, IFenrivexDoorsByCard, IUMC,
    IDashboard, IDashboardCards, IHotCommandGroups, IHotCommandGroupItems, IReportsScheduled, IAlarmEventDefinitionHotCommands,
    IDCDAccessLevelObjectsMap, IDCDCardAccessLevelsMap, IDCDCardDownloadDate, IDCDCardsRefreshTime, IDCDCardsMap, IVisitorsBlocked,
    IThreatLevelEventTriggers, IDCDSiteElevatorCardFormats, ICardholderParking, IParkingGates, IOperatorLevelReportAllowed,
    IAutoImportConfig, IAutoImportFieldsConfig, ICCTVFaceRecCardholders, ICCTVFaceRecCameras, ICardholderCars, IVisitorTenants,
    IEventColors, IEventColorsDetails, IIntercom2N, IMobileLockOneConfiguration, IMobileLockOneGateways, IMobileLockOneControllers,
    IMobileLockOneLocks, IMobileLockOneCardholders, IMobileLockOneCardMap, IMobileLockOneEKeyMap, IMobileLockOneTimePeriod,
    ITableauReport, IMercuryCardFormats, IMercuryCardsOnControllers, IMercuryControllers, IMercuryControllerTypes, IMercuryDeviceMap,
    IMercuryDoors, IMercuryElevatorFloors, IMercuryElevators, IMercuryFloor, IMercuryInputOutputLinks, IMercuryInputs,
    IMercuryOutputs, IMercuryReaderCardFormats, IMercuryReaders, IMercuryReaderTechnologies, IMercuryRegionReaders, IMercuryRegions,
    IMercurySetting, IActiveCards, IDahuaCamera, ILanlatoConfiguration, ILanlatoHubs, ILanlatoLocks, IDataChart
{
    #region dbo.HolidayTenants

    /// <summary>check DCD - vacation</summary>
    /// <remarks>
    /// <code>
    /// CREATE PROCEDURE dbo.HolidayTenants_CheckDCDVacation
    ///     @HolidayID     int     =1
    /// AS
    /// &nbsp;
    /// SET NOCOUNT ON
    /// </code>
    /// </remarks>
    public void HolidayTenants_CheckDCDVacation(int HolidayID)
    {
        // Stays null until the delegate builds it, so ParseException can receive a null command
        // when loading the procedure itself fails.
        IUltraDbCommand? command = default;
        try
        {
            // Building, executing and logging all happen inside this delegate, so an exception
            // from any of them reaches the catch block below.
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The null-coalescing assignment builds the command only while it is still null.
                // If the helper invokes the delegate more than once, the first command is reused.
                // Otherwise each run would make a new command, and finally would dispose only the
                // last one.
                command ??= this.LoadStoredProc("HolidayTenants_CheckDCDVacation")
                    .WithSqlParam("HolidayID", DbType.Int32, HolidayID);
                // The affected-row count from ExecuteNonQuery is not used.
                command.ExecuteNonQuery();

                // Written only after execution returns, so a failed call leaves no debug line
                // here; the failure path logs through ParseException instead.
                logger.LogDebug($"HolidayTenants_CheckDCDVacation @HolidayID={HolidayID}");
            });
        }
        catch (Exception ex)
        {
            // Callers get the exception returned by ParseException, not the raw one. The original
            // exception, the command (possibly null) and the logger are all handed over so the
            // result can describe the failed call.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // Runs on both success and failure; the null-conditional call covers a failure that
            // happened before the command existed.
            command?.Dispose();
        }
    }

    /// <summary>check DCD - vacation</summary>
    /// <remarks>
    /// <code>
    /// CREATE PROCEDURE dbo.HolidayTenants_CheckDCDVacation
    ///     @HolidayID     int     =1
    /// AS
    /// &nbsp;
    /// SET NOCOUNT ON
    /// </code>
    /// </remarks>
    public async Task HolidayTenants_CheckDCDVacationAsync(int HolidayID, CancellationToken ct = default)
    {
        // Same pattern as the synchronous method, with the command captured by the async delegate
        // so finally can dispose it.
        IUltraDbCommand? command = default;
        try
        {
            // The same cancellation token goes to the helper and, below, to the query itself.
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("HolidayTenants_CheckDCDVacation")
                    .WithSqlParam("HolidayID", DbType.Int32, HolidayID);
                // ConfigureAwait(false) lets the rest of the delegate resume without the captured
                // synchronization context, so the logging after it must not depend on that
                // context.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                logger.LogDebug($"HolidayTenants_CheckDCDVacation @HolidayID={HolidayID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Cancellation through ct raises an exception like any other, so it also passes
            // through ParseException before reaching the caller.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // The command is released with the asynchronous dispose path, awaited so the method
            // does not complete before disposal finishes.
            if (command is not null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    #endregion

    #region dbo.HolidayTenants

    /// <summary>Deletes HolidayTenants</summary>
    /// <remarks>
    /// <code>
    /// CREATE PROCEDURE [dbo].[HolidayTenants_Delete]
    ///     @HolidayID     INT
    /// ,   @OperatorID    INT
    /// AS
    /// &nbsp;
    /// SET NOCOUNT ON
    /// </code>
    /// </remarks>
    public void HolidayTenants_Delete(int HolidayID, int OperatorID)
    {
        // Null until the delegate loads the procedure; both catch and finally depend on it.
        IUltraDbCommand? command = default;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // Two Int32 parameters are added; their names mirror the procedure definition
                // shown in the remarks.
                command ??= this.LoadStoredProc("HolidayTenants_Delete")
                    .WithSqlParam("HolidayID", DbType.Int32, HolidayID)
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                // Nothing is read back, so the caller cannot tell from this method whether any
                // rows were removed.
                command.ExecuteNonQuery();

                // Both identifiers are logged together. For example, HolidayID 3 and OperatorID 7
                // produce "@HolidayID=3, @OperatorID=7".
                logger.LogDebug($"HolidayTenants_Delete @HolidayID={HolidayID}, @OperatorID={OperatorID}");
            });
        }
        catch (Exception ex)
        {
            // Rethrows the helper-built exception, keeping the command for context.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>Deletes HolidayTenants</summary>
    /// <remarks>
    /// <code>
    /// CREATE PROCEDURE [dbo].[HolidayTenants_Delete]
    ///     @HolidayID     INT
    /// ,   @OperatorID    INT
    /// AS
    /// &nbsp;
    /// SET NOCOUNT ON
    /// </code>
    /// </remarks>
    public async Task HolidayTenants_DeleteAsync(int HolidayID, int OperatorID, CancellationToken ct = default)
    {
        // Asynchronous twin of the delete method; the token is passed both to the helper and to
        // the query.
        IUltraDbCommand? command = default;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("HolidayTenants_Delete")
                    .WithSqlParam("HolidayID", DbType.Int32, HolidayID)
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                // Awaited with ConfigureAwait(false), like the other async methods in this class.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                logger.LogDebug($"HolidayTenants_Delete @HolidayID={HolidayID}, @OperatorID={OperatorID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // Awaited asynchronous disposal, reached on success, failure and cancellation.
            if (command is not null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    #endregion
    #region dbo.HotCommandGroupItems

    /// <summary>Gets a list of HotCommandGroupId items</summary>
    /// <remarks>
    /// <code>
    /// CREATE PROCEDURE dbo.HotCommandGroupItems_GetList
    ///     @OperatorID     int
    ///     ,@GroupID       int =NULL
    /// AS
    /// </code>
    /// </remarks>
    public IList<HotCommandGroupItem> HotCommandGroupItems_GetList(int OperatorID, int? GroupID = null)
    {
        // Stays null if the reader callback never assigns it; the return below turns that into an
        // empty list.
        IList<HotCommandGroupItem>? result = default;
        IUltraDbCommand? command = default;
        try
        {
            // The delegate's return value becomes the method's result, so the list comes back
            // through the helper.
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // GroupID is nullable and is passed with DbType.Int32 even when null; the
                // procedure declares NULL as that parameter's default.
                command ??= this.LoadStoredProc("HotCommandGroupItems_GetList")
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                    .WithSqlParam("GroupID", DbType.Int32, GroupID);
                // SingleResult tells the ADO.NET provider that only the first result set is
                // expected, which is the only set the callback reads.
                command.ExecuteStoredProc(h =>
                {
                    // Each row is mapped to a HotCommandGroupItem. The callback then sets one
                    // property whose source column name differs from the property name.
                    result = h.ReadToList<HotCommandGroupItem>((c, r) =>
                    {
                        // The raw HotCommandObjectType value is turned into an ObjectType by
                        // Converter; behaviour on an unexpected or null value is left to
                        // Converter.
                        c.ObjectTypeID = Converter.ToEnum<ObjectType>(r["HotCommandObjectType"]);
                    });
                }, CommandBehavior.SingleResult);

                // The whole list is serialized to JSON on every call, so the cost grows with the
                // row count. A null GroupID interpolates as empty text: OperatorID 5 with no group
                // gives "@OperatorID=5, @GroupID=".
                logger.LogDebug($"HotCommandGroupItems_GetList @OperatorID={OperatorID}, @GroupID={GroupID}{Environment.NewLine}{result?.ToJson()}");
                // The empty collection expression guarantees callers a non-null list even when no
                // rows were mapped.
                return result ?? [];
            });
        }
        catch (Exception ex)
        {
            // Any mapping or conversion error from the row callback also ends up here.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>Gets a list of HotCommandGroupId items</summary>
    /// <remarks>
    /// <code>
    /// CREATE PROCEDURE dbo.HotCommandGroupItems_GetList
    ///     @OperatorID     int
    ///     ,@GroupID       int =NULL
    /// AS
    /// </code>
    /// </remarks>
    public async Task<IList<HotCommandGroupItem>> HotCommandGroupItems_GetListAsync(int OperatorID, int? GroupID = null, CancellationToken ct = default)
    {
        // Assigned inside the nested reader callback, then read after ExecuteStoredProcAsync
        // completes.
        IList<HotCommandGroupItem>? result = default;
        IUltraDbCommand? command = default;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("HotCommandGroupItems_GetList")
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                    .WithSqlParam("GroupID", DbType.Int32, GroupID);
                // The reader callback itself is synchronous; only the execution is awaited, with
                // the token passed through.
                await command.ExecuteStoredProcAsync(h =>
                {
                    result = h.ReadToList<HotCommandGroupItem>((c, r) =>
                    {
                        c.ObjectTypeID = Converter.ToEnum<ObjectType>(r["HotCommandObjectType"]);
                    });
                }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                logger.LogDebug($"HotCommandGroupItems_GetList @OperatorID={OperatorID}, @GroupID={GroupID}{Environment.NewLine}{result?.ToJson()}");
                // Same non-null guarantee as the synchronous version.
                return result ?? [];
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Errors and cancellation are both rewrapped, with the command possibly still null.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command is not null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>Adds a HotCommand to a group</summary>
    /// <remarks>
    /// <code>
    /// CREATE PROCEDURE [dbo].[HotCommandGroupItems_Add]
    ///     @OperatorID     int
    ///     ,@GroupID       int
    ///     ,@HotCommandID  int
    /// AS
    /// </code>
    /// </remarks>
    public void HotCommandGroupItems_Add(int OperatorID, int GroupID, int HotCommandID)
    {
        // Null until the procedure is loaded; it is captured so cleanup can see it.
        IUltraDbCommand? command = default;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // Three Int32 parameters link HotCommandID to GroupID, with OperatorID passed
                // along as the procedure requires.
                command ??= this.LoadStoredProc("HotCommandGroupItems_Add")
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                    .WithSqlParam("GroupID", DbType.Int32, GroupID)
                    .WithSqlParam("HotCommandID", DbType.Int32, HotCommandID);
                // No result is read, so the caller learns of success only by the absence of an
                // exception.
                command.ExecuteNonQuery();

                logger.LogDebug($"HotCommandGroupItems_Add @OperatorID={OperatorID}, @GroupID={GroupID}, @HotCommandID={HotCommandID}");
            });
        }
        catch (Exception ex)
        {
            // Failures inside the procedure surface here as the exception ParseException builds.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>Adds a HotCommand to a group</summary>
    /// <remarks>
    /// <code>
    /// CREATE PROCEDURE [dbo].[HotCommandGroupItems_Add]
    ///     @OperatorID     int
    ///     ,@GroupID       int
    ///     ,@HotCommandID  int
    /// AS
    /// </code>
    /// </remarks>
    public async Task HotCommandGroupItems_AddAsync(int OperatorID, int GroupID, int HotCommandID, CancellationToken ct = default)
    {
        // Async twin of the add method; the command is shared between the delegate and finally.
        IUltraDbCommand? command = default;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("HotCommandGroupItems_Add")
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                    .WithSqlParam("GroupID", DbType.Int32, GroupID)
                    .WithSqlParam("HotCommandID", DbType.Int32, HotCommandID);
                // The token passed here lets the pending execution be cancelled.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                logger.LogDebug($"HotCommandGroupItems_Add @OperatorID={OperatorID}, @GroupID={GroupID}, @HotCommandID={HotCommandID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // Awaited disposal covers success, failure and cancellation alike.
            if (command is not null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    #endregion
}
