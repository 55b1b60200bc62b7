/*
 * Adds stored-procedure calls to the partial context class for DCD sites and their time period
 * maps: a pre-delete check for a site, replacing one time period with another on a site, moving a
 * site to another tenant, and listing a site's time period map rows. Each call comes as a sync and
 * async pair built the same way. A delegate passed to ExecutionExceptionHelper builds the command
 * on first use, executes it and logs the outcome at debug level. Any exception is turned into the
 * one ParseException returns, and the command is disposed in finally whichever way the call ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Interfaces.MillenniumNet.MillenniumNetProperties;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.FullModels;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : ITenants, IAccessLevelObjects, IAccessLevels, IAccessLevelThreatLevels, IAcknowledgementTemplates, IAlarmAckMessages,
        IAlarmEventDefinitions, IAlarmSounds, IAssaAbloyAccessLevels, IAssaAbloyCardFormats, IAssaAbloyCardMap, IAssaAbloyControllerMap, IAssaAbloyControllers, IAssaAbloyDeviceMaps,
        IAssaAbloyDoors, IAssaAbloyMagCardFields, IAssaAbloyReaders, IAssaAbloySchedules, IAssaAbloyTimePeriod, IBioEntryReaders, IBioEntryReaderStatus, IBioEntryReaderTemplates, ICardAccessLevels,
        ICardFormats, ICardholderCustomFieldDatas, ICardholderCustomFields, ICardholderDropDownEntities, ICardholderFieldNames, ICardholderImages, ICardholders, ICardholderTemplates, ICardholderTenants, ICards, ICardEventExpirations, ICardsViewConfig, ICardsViewCustomFields, ICardsViewLogs, ICCTVCameras, ICCTVSettings, ICustomerOptions, IDCDAccessLevelsMaps, IDCDCardFormats, IDCDCardsOnControllers, IDCDDeviceMaps, IDCDDoorAlarms, IDCDDoorCardFormats, IDCDDoorEvents, IDCDDoorRelayActiveAlarms, IDCDDoors, IDCDElevatorAlarms, IDCDElevatorCarFloors, IDCDElevatorCars, IDCDElevatorEvents, IDCDElevators, IDCDFloors, IDCDHolidaysMap, IDCDRcdRelayDevices, IDCDRcdRelayEvents, IDCDRcdRelays, IDCDRcds, IDCDSiteEvents, IDCDSites, IDCDTimePeriodsMap, IDCDTimePeriodVacations, IDMPAreaReaders, IDMPAreas, IDMPDeviceMap, IDMPPanels, IDMPZones, IEventCategories, IEventTypes, IExTasks, IFavoriteDevices, IFloorMapItemImages, IFloorMapItems, IFloorMaps, IGroupObjects,
        IGroups, IHolidayInHolidayLists, IHolidays, IHotCommands, IImageVerificationDoors, IOperatorLevelRights, IObjects, IObjectStatuses, IOperatorCommandResult, IOperatorEventFilter,
        IOperatorEventFilterDetails, IOperatorImageVerificationSettings, IOperatorDeviceTokens, IOperatorLevels, IOperators, IOperatorTenants, IRebuldIndexes, IReports, IRMSCardholders, IRoutingTemplates, IRoutingTemplatesTargets, ISaltoAuditEvent,
        ISaltoCardMaps, ISaltoControllers, ISaltoDeviceMap, ISaltoDoors, ISaltoEncoders, ISaltoTimePeriods, IScheduleDevices, IScheduleParameters, ISchedules, ISchedulesGrouped, IThreatLevelAlarmCards,
        IThreatLevelCommands, IThreatLevels, ITimePeriodItemDays, ITimePeriodItemHolidays, ITimePeriodItems, ITimePeriods, ITimePeriodTenants, IVingCardControllers, IVingCardDeviceMaps, IVingCardDoors,
        IVingCardEncoders, IVingCardLastAlarmTime, IVingCardsMap, IFenrivexDoorsByCard, IUMC, IDashboard, IDashboardCards, IHotCommandGroups, IHotCommandGroupItems, IReportsScheduled, IAlarmEventDefinitionHotCommands, IDCDAccessLevelObjectsMap, IDCDCardAccessLevelsMap, IDCDCardDownloadDate, IDCDCardsRefreshTime, IDCDCardsMap, IVisitorsBlocked, IThreatLevelEventTriggers, IDCDSiteElevatorCardFormats, ICardholderParking, IParkingGates, IOperatorLevelReportAllowed, IAutoImportConfig, IAutoImportFieldsConfig, ICCTVFaceRecCardholders, ICCTVFaceRecCameras, ICardholderCars,
        IVisitorTenants, IEventColors, IEventColorsDetails, IIntercom2N, IMobileLockOneConfiguration, IMobileLockOneGateways, IMobileLockOneControllers, IMobileLockOneLocks, IMobileLockOneCardholders, IMobileLockOneCardMap, IMobileLockOneEKeyMap, IMobileLockOneTimePeriod, ITableauReport,
        IMercuryCardFormats, IMercuryCardsOnControllers, IMercuryControllers, IMercuryControllerTypes, IMercuryDeviceMap, IMercuryDoors, IMercuryElevatorFloors, IMercuryElevators, IMercuryFloor, IMercuryInputOutputLinks, IMercuryInputs, IMercuryOutputs, IMercuryReaderCardFormats, IMercuryReaders, IMercuryReaderTechnologies, IMercuryRegionReaders, IMercuryRegions, IMercurySetting, IActiveCards, IDahuaCamera, ILanlatoConfiguration, ILanlatoHubs, ILanlatoLocks, IDataChart
    {
        // Runs DCDSites_CheckDelete for the given site ID and collects column 0 of every row in
        // the first result set as a string, in reader order. A procedure that returns no rows
        // yields an empty list, never null. The direct cast requires each column 0 value to be a
        // non-null string.
        public IList<string> DCDSites_CheckDelete(int ID)
        {
            // Created before the delegate so the lambda can fill it through the closure and return
            // the same instance.
            IList<string> result = new List<string>();
            // Declared outside try so catch and finally can see it; it stays null if
            // LoadStoredProc or WithSqlParam throws before the assignment.
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
               {
                   // Builds the command only when none exists yet, so if ExecutionExceptionHelper
                   // runs the delegate more than once, the same command and parameters are reused
                   // instead of being built again.
                   if (command is null)
                   {
                       command = this.LoadStoredProc("DCDSites_CheckDelete").WithSqlParam("ID", DbType.Int32, ID);
                   }
                   // SingleResult tells the provider that only the first result set is wanted. The
                   // callback runs while the reader is open, so all rows must be consumed inside
                   // it.
                   command.ExecuteStoredProc((h) =>
                  {
                      while (h.Reader.Read())
                          result.Add((string)h.Reader[0]);
                  }, CommandBehavior.SingleResult);
                   // Written only after a successful read; the log line holds the ID and the JSON
                   // form of the returned names.
                   logger.LogDebug($"DCDSites_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                   return result;
               });
            }
            catch (Exception exception)
            {
                // ParseException receives the command, possibly null, plus the original exception,
                // and the exception it returns is what the caller sees instead of the original.
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                // Runs after both the return and the throw paths; the null-conditional covers the
                // case where the command was never built.
                command?.Dispose();
            }
        }
        // Async form of DCDSites_CheckDelete with the same result rules; ct reaches both the
        // helper and the procedure execution, so cancellation can stop either step.
        public async System.Threading.Tasks.Task<IList<string>> DCDSites_CheckDeleteAsync(int ID, CancellationToken ct = default)
        {
            IList<string> result = new List<string>();
            IUltraDbCommand command = null;
            try
            {
                // The awaited helper result is returned directly, so the list filled in the lambda
                // is what the caller gets.
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command is null)
                    {
                        command = this.LoadStoredProc("DCDSites_CheckDelete").WithSqlParam("ID", DbType.Int32, ID);
                    }
                    // The callback is declared async but reads rows with the synchronous Read
                    // loop, so rows are consumed exactly as in the sync form.
                    await command.ExecuteStoredProcAsync(async (h) =>
                    {
                        while (h.Reader.Read())
                            result.Add((string)h.Reader[0]);
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDSites_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                // Same exception mapping as the sync form; a cancellation surfacing from ct also
                // passes through ParseException.
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                // The explicit null check is needed because DisposeAsync is awaited and cannot use
                // the null-conditional form the sync path uses.
                if (command is not null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        // Calls DCDSites_ChangeTimePeriod with the site ID and the old and new time period IDs.
        // The row count from ExecuteNonQuery is discarded, so the caller cannot tell whether any
        // row matched OldTimePeriod; only an exception signals failure.
        public void DCDSites_ChangeTimePeriod(int ID, int OldTimePeriod, int NewTimePeriod)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
               {
                   if (command is null)
                   {
                       // Parameter names must match the procedure's parameters; all three are sent
                       // as Int32.
                       command = this.LoadStoredProc("DCDSites_ChangeTimePeriod").WithSqlParam("ID", DbType.Int32, ID).WithSqlParam("OldTimePeriod", DbType.Int32, OldTimePeriod).WithSqlParam("NewTimePeriod", DbType.Int32, NewTimePeriod);
                   }
                   command.ExecuteNonQuery();
                   // Logged only after the procedure completes, so a failed call leaves no debug
                   // entry from this line.
                   logger.LogDebug($"DCDSites_ChangeTimePeriod @ID={ID}, @OldTimePeriod={OldTimePeriod}, @NewTimePeriod={NewTimePeriod}");
               });
            }
            catch (Exception exception)
            {
                // The command may be null here if building it failed, and ParseException is given
                // it anyway.
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        // Async form of DCDSites_ChangeTimePeriod; ct is passed to the helper and to
        // ExecuteNonQueryAsync.
        public async System.Threading.Tasks.Task DCDSites_ChangeTimePeriodAsync(int ID, int OldTimePeriod, int NewTimePeriod, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
               {
                   if (command is null)
                   {
                       command = this.LoadStoredProc("DCDSites_ChangeTimePeriod").WithSqlParam("ID", DbType.Int32, ID).WithSqlParam("OldTimePeriod", DbType.Int32, OldTimePeriod).WithSqlParam("NewTimePeriod", DbType.Int32, NewTimePeriod);
                   }
                   // The affected-row count is discarded here as well.
                   await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                   logger.LogDebug($"DCDSites_ChangeTimePeriod @ID={ID}, @OldTimePeriod={OldTimePeriod}, @NewTimePeriod={NewTimePeriod}");
               }, ct).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                if (command is not null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        // Calls DCDSites_ChangeTenant to assign the site to TenantID. Nothing is returned and the
        // affected-row count is ignored, so a site ID that matches nothing completes silently
        // unless the procedure itself raises an error.
        public void DCDSites_ChangeTenant(int ID, int TenantID)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
               {
                   if (command is null)
                   {
                       // Builds the command with the site ID and target tenant ID, both as Int32.
                       command = this.LoadStoredProc("DCDSites_ChangeTenant").WithSqlParam("ID", DbType.Int32, ID).WithSqlParam("TenantID", DbType.Int32, TenantID);
                   }
                   command.ExecuteNonQuery();
                   // Logs both IDs once the change has executed without error.
                   logger.LogDebug($"DCDSites_ChangeTenant @ID={ID}, @TenantID={TenantID}");
               });
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        // Async form of DCDSites_ChangeTenant with the same parameters; ct reaches both the helper
        // and the execution.
        public async System.Threading.Tasks.Task DCDSites_ChangeTenantAsync(int ID, int TenantID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
               {
                   if (command is null)
                   {
                       command = this.LoadStoredProc("DCDSites_ChangeTenant").WithSqlParam("ID", DbType.Int32, ID).WithSqlParam("TenantID", DbType.Int32, TenantID);
                   }
                   await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                   logger.LogDebug($"DCDSites_ChangeTenant @ID={ID}, @TenantID={TenantID}");
               }, ct).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                // Exceptions, including cancellation, are rethrown as the exception ParseException
                // returns.
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                if (command is not null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        // Runs DCDTimePeriodsMap_GetList for SiteID and maps the first result set to
        // DCDTimePeriodsMap objects with ReadToList. The method never returns null: if result is
        // still null after execution, a new empty list is returned instead.
        public IList<DCDTimePeriodsMap> DCDTimePeriodsMap_GetList(int SiteID)
        {
            // Starts as null, unlike the CheckDelete methods; the callback replaces it wholesale
            // instead of adding to it.
            IList<DCDTimePeriodsMap> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
               {
                   if (command is null)
                   {
                       command = this.LoadStoredProc("DCDTimePeriodsMap_GetList").WithSqlParam("SiteID", DbType.Int32, SiteID);
                   }
                   command.ExecuteStoredProc((h) =>
                  {
                      // Assigning rather than appending means that if the delegate runs again,
                      // only the last read's rows are kept.
                      result = h.ReadToList<DCDTimePeriodsMap>();
                  }, CommandBehavior.SingleResult);
                   // The null-conditional is needed here because result can still be null at this
                   // point, before the fallback on the next line.
                   logger.LogDebug($"DCDTimePeriodsMap_GetList @SiteID={SiteID}{Environment.NewLine}{result?.ToJson()}");
                   // The fallback list is made only for the return value; the log line above shows
                   // the value before the fallback.
                   return result ?? new List<DCDTimePeriodsMap>();
               });
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        // Async form of DCDTimePeriodsMap_GetList with the same never-null result; ct is passed to
        // the helper and to ExecuteStoredProcAsync.
        public async System.Threading.Tasks.Task<IList<DCDTimePeriodsMap>> DCDTimePeriodsMap_GetListAsync(int SiteID, CancellationToken ct = default)
        {
            IList<DCDTimePeriodsMap> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command is null)
                    {
                        command = this.LoadStoredProc("DCDTimePeriodsMap_GetList").WithSqlParam("SiteID", DbType.Int32, SiteID);
                    }
                    await command.ExecuteStoredProcAsync(async (h) =>
                   {
                       // ReadToList is called synchronously inside the async callback, so mapping
                       // happens while the reader is still open.
                       result = h.ReadToList<DCDTimePeriodsMap>();
                   }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDTimePeriodsMap_GetList @SiteID={SiteID}{Environment.NewLine}{result?.ToJson()}");
                    // Same fallback as the sync form: a site with no map rows gives an empty list,
                    // not null.
                    return result ?? new List<DCDTimePeriodsMap>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                if (command is not null)
                {
                    // Disposal is awaited even after an exception, before the mapped exception
                    // reaches the caller.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
