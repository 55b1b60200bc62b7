/*
 * Runs three report stored procedures, rpt_OperatorLevels, rpt_OperatorList and rpt_OutputConfig,
 * and maps each one's rows to a typed list, with a synchronous and an asynchronous method for
 * each. Every method follows the same path. It builds one command inside a lambda, passes that
 * lambda to ExecutionExceptionHelper, reads the rows through a callback, logs the call, and
 * returns a list that is empty rather than null. The command variable sits outside the lambda so
 * that the catch block can hand it to ParseException and the finally block can dispose it. The
 * methods share only this context and its logger.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using GalleLin.Common;
using GalleLin.Common.Extentions;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Util;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Interfaces.ServerCommon;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;
using GalleLin.DataProvider.Utils;
using GalleLin.FenrivexModel.Extention;
using OperatorLevel = GalleLin.DataProvider.Models.MillenniumNet.Reports.OperatorLevel;

namespace GalleLin.DataProvider
{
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
        ICardholders, ICardholderTemplates,
        ICardholderTenants, ICards, ICardEventExpirations,
        ICardsViewConfig, ICardsViewCustomFields, ICardsViewLogs, ICCTVCameras, ICCTVSettings,
        ICustomerOptions, IDCDAccessLevelsMaps, IDCDCardFormats, IDCDCardsOnControllers, IDCDDeviceMaps,
        IDCDDoorAlarms, IDCDDoorCardFormats, IDCDDoorEvents, IDCDDoorRelayActiveAlarms,
        IDCDDoors, IDCDElevatorAlarms, IDCDElevatorCarFloors,
        IDCDElevatorCars, IDCDElevatorEvents,
        IDCDElevators,
        IDCDFloors, IDCDHolidaysMap, IDCDRcdRelayDevices,
        IDCDRcdRelayEvents, IDCDRcdRelays, IDCDRcds,
        IDCDSiteEvents, IDCDSites,
        IDCDTimePeriodsMap, IDCDTimePeriodVacations, IDMPAreaReaders, IDMPAreas,
        IDMPDeviceMap, IDMPPanels, IDMPZones,
        IEventCategories, IEventTypes, IExTasks,
        IFavoriteDevices, IFloorMapItemImages, IFloorMapItems, IFloorMaps,
        IGroupObjects, IGroups, IHolidayInHolidayLists, IHolidays,
        IHotCommands, IImageVerificationDoors,
        IOperatorLevelRights, IObjects, IObjectStatuses, IOperatorCommandResult,
        IOperatorEventFilter, IOperatorEventFilterDetails, IOperatorImageVerificationSettings,
        IOperatorDeviceTokens, IOperatorLevels, IOperators, IOperatorTenants, IRebuldIndexes, IReports,
        IRMSCardholders,
        IRoutingTemplates, IRoutingTemplatesTargets,
        ISaltoAuditEvent, ISaltoCardMaps, ISaltoControllers,
        ISaltoDeviceMap, ISaltoDoors, ISaltoEncoders, ISaltoTimePeriods,
        IScheduleDevices, IScheduleParameters,
        ISchedules, ISchedulesGrouped,
        IThreatLevelAlarmCards, IThreatLevelCommands, IThreatLevels,
        ITimePeriodItemDays, ITimePeriodItemHolidays, ITimePeriodItems,
        ITimePeriods, ITimePeriodTenants,
        IVingCardControllers, IVingCardDeviceMaps, IVingCardDoors, IVingCardEncoders,
        IVingCardLastAlarmTime, IVingCardsMap,
        IFenrivexDoorsByCard, IUMC, IDashboard,
        IDashboardCards, IHotCommandGroups, IHotCommandGroupItems, IReportsScheduled,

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
        // Synchronous report call that passes the From and To strings and an optional operator id
        // to rpt_OperatorLevels. It returns the rows as OperatorLevel objects.
        public IList<OperatorLevel> rpt_OperatorLevels(string? From = null, string? To = null, int? OperatorID = null)
        {
            // Declared outside the lambda because the read callback assigns it, and the return
            // statement and the log line read it afterwards.
            IList<OperatorLevel>? result = null;
            // Declared outside the try block so that the catch and finally blocks can reach it. It
            // stays null if LoadStoredProc throws, so both of those blocks must allow for a null
            // command.
            IUltraDbCommand? command = null;
            try
            {
                // The helper receives this context along with the work to run, and its return
                // value becomes the method's result.
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Builds the command only once. If the helper calls the lambda a second time,
                    // the same command is reused, so the finally block still disposes the only one
                    // that was created. From and To are declared as ANSI strings of size 100, and
                    // OperatorID as a 32-bit integer.
                    if (command == null)
                        command = this.LoadStoredProc("rpt_OperatorLevels")
                            .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100 )
.WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100 )
.WithSqlParam("OperatorID", DbType.Int32, OperatorID)
;
                    // The callback stores the mapped rows in result. If the callback never assigns
                    // it, result stays null, and the return below turns that into an empty list.
                    command.ExecuteStoredProc((h) => result = h.ReadToList<OperatorLevel>(null));

                    // Logs at debug level the parameter values and the rows serialised as JSON.
                    // The null-conditional call leaves the JSON part empty when no rows were read.
                    logger.LogDebug($"rpt_OperatorLevels @From={From}, @To={To}, @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson());
                    // Callers get an empty list rather than null. For example, a call that matches
                    // nothing returns a list with a Count of 0.
                    return result ?? new List<OperatorLevel>();
                });
            }
            catch (Exception e)
            {
                // Rethrows whatever ParseException builds from the original exception. The command
                // goes with it, and it may still be null at this point.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Runs on success and on failure alike, so the command is released after each call
                // that managed to create one.
                command?.Dispose();
            }
        }

        // Asynchronous form of rpt_OperatorLevels with the same parameters and result. The
        // cancellation token is handed to the helper.
        public async Task<IList<OperatorLevel>> rpt_OperatorLevelsAsync(string? From = null, string? To = null, int? OperatorID = null, CancellationToken ct = default)
        {
            IList<OperatorLevel>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                // ConfigureAwait(false) here, and on the dispose below, means the rest of the
                // method does not need to resume on the caller's synchronisation context.
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("rpt_OperatorLevels")
                            .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100 )
.WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100 )
.WithSqlParam("OperatorID", DbType.Int32, OperatorID)
;
                    // The row callback is the same as in the synchronous form. Only the execution
                    // is awaited.
                    await command.ExecuteStoredProcAsync((h) => result = h.ReadToList<OperatorLevel>(null));

                    logger.LogDebug($"rpt_OperatorLevels @From={From}, @To={To}, @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson());
                    // The empty-list fallback matches the synchronous method, so both forms return
                    // the same shape for no rows.
                    return result ?? new List<OperatorLevel>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // An exception thrown in the awaited helper is caught here just as in the
                // synchronous form, because the await sits inside the try block.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Awaits DisposeAsync rather than calling Dispose, and skips it when the command
                // was never built.
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        // Runs rpt_OperatorList with the same three parameters and maps each row to OperatorList.
        // Only the procedure name and the row type differ from rpt_OperatorLevels.
        public IList<OperatorList> rpt_OperatorList(string? From = null, string? To = null, int? OperatorID = null)
        {
            IList<OperatorList>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The single build guard again keeps one command per call. The parameter names
                    // and sizes must match what the procedure declares.
                    if (command == null)
                        command = this.LoadStoredProc("rpt_OperatorList")
                            .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100 )
.WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100 )
.WithSqlParam("OperatorID", DbType.Int32, OperatorID)
;
                    // Rows are mapped to OperatorList inside the callback, and result stays null
                    // until the callback runs.
                    command.ExecuteStoredProc((h) => result = h.ReadToList<OperatorList>(null));

                    logger.LogDebug($"rpt_OperatorList @From={From}, @To={To}, @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson());
                    // Substitutes an empty OperatorList collection when nothing was read.
                    return result ?? new List<OperatorList>();
                });
            }
            catch (Exception e)
            {
                // The command given here may be null if building it failed before the assignment
                // completed.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        // Asynchronous rpt_OperatorList. The token goes to the helper, and disposal is awaited in
        // the finally block.
        public async Task<IList<OperatorList>> rpt_OperatorListAsync(string? From = null, string? To = null, int? OperatorID = null, CancellationToken ct = default)
        {
            IList<OperatorList>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("rpt_OperatorList")
                            .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100 )
.WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100 )
.WithSqlParam("OperatorID", DbType.Int32, OperatorID)
;
                    // The awaited execution fills result through the same callback as the
                    // synchronous form.
                    await command.ExecuteStoredProcAsync((h) => result = h.ReadToList<OperatorList>(null));

                    logger.LogDebug($"rpt_OperatorList @From={From}, @To={To}, @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson());
                    return result ?? new List<OperatorList>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Faults from the awaited helper are converted by ParseException, the same as in
                // the synchronous method.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        // Runs rpt_OutputConfig with the From, To and OperatorID arguments and maps each row to
        // OutputConfig.
        public IList<OutputConfig> rpt_OutputConfig(string? From = null, string? To = null, int? OperatorID = null)
        {
            IList<OutputConfig>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Builds the command once per call, with the same parameter layout as the two
                    // other procedures in this class.
                    if (command == null)
                        command = this.LoadStoredProc("rpt_OutputConfig")
                            .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100 )
.WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100 )
.WithSqlParam("OperatorID", DbType.Int32, OperatorID)
;
                    // Maps the result rows to OutputConfig and stores them in result through the
                    // callback.
                    command.ExecuteStoredProc((h) => result = h.ReadToList<OutputConfig>(null));

                    // The log line carries the procedure name and its parameters, so a debug trace
                    // shows which report was run with which values.
                    logger.LogDebug($"rpt_OutputConfig @From={From}, @To={To}, @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson());
                    // Returns an empty OutputConfig list when the procedure produced no mapped
                    // rows.
                    return result ?? new List<OutputConfig>();
                });
            }
            catch (Exception e)
            {
                // The exception raised here comes from ParseException and replaces the original at
                // the call site.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposes the command when it exists, whether or not an exception was thrown.
                command?.Dispose();
            }
        }

        // Asynchronous rpt_OutputConfig. Its parameters, mapping and empty-list fallback match the
        // synchronous version.
        public async Task<IList<OutputConfig>> rpt_OutputConfigAsync(string? From = null, string? To = null, int? OperatorID = null, CancellationToken ct = default)
        {
            IList<OutputConfig>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("rpt_OutputConfig")
                            .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100 )
.WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100 )
.WithSqlParam("OperatorID", DbType.Int32, OperatorID)
;
                    // Awaits execution and mapping of the OutputConfig rows.
                    await command.ExecuteStoredProcAsync((h) => result = h.ReadToList<OutputConfig>(null));

                    logger.LogDebug($"rpt_OutputConfig @From={From}, @To={To}, @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson());
                    return result ?? new List<OutputConfig>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Converts any failure, including one thrown while the command was being built,
                // through ParseException.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Releases the command asynchronously after the awaited work completes or fails.
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
