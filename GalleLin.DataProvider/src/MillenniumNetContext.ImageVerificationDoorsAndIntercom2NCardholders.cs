/*
 * Calls database stored procedures through the context's command helpers. One reads the image
 * verification doors for an operator. Three others add, clear and list 2N intercom cardholder
 * rows. Each is offered as a blocking method and an awaitable one. Every method takes the same
 * path: it passes a delegate to ExecuteCode or ExecuteCodeAsync, builds the command lazily inside
 * that delegate, executes it, writes a debug log entry, and disposes the command in a finally
 * block. Failures go to ParseException with the command, which may still be null, and whatever it
 * returns is thrown. The second declaration gives the same partial class its DbContext base and
 * the data interfaces it exposes.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Npgsql.EntityFrameworkCore.PostgreSQL;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Constants;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using APIMobileCardEventHandler = GalleLin.DataProvider.Models.MillenniumNet.APIMobileCardEventHandler;
using APIMobileImageVerificationResult = GalleLin.DataProvider.Models.MillenniumNet.APIMobileImageVerificationResult;
using Cardholder = GalleLin.DataProvider.Models.MillenniumNet.Cardholder;
using CardsViewLog = GalleLin.DataProvider.Models.MillenniumNet.CardsViewLog;
using DCDCardAccessLevelsMap = GalleLin.DataProvider.Models.MillenniumNet.DCDCardAccessLevelsMap;
using DCDCardDownloadDate = GalleLin.DataProvider.Models.MillenniumNet.DCDCardDownloadDate;
using DCDDeviceMap = GalleLin.DataProvider.Models.MillenniumNet.DCDDeviceMap;
using DCDElevatorEvent = GalleLin.DataProvider.Models.MillenniumNet.DCDElevatorEvent;
using LinkLogicDCDcard = GalleLin.DataProvider.Models.MillenniumNet.LinkLogicDCDcard;
using LinkLogicDCDcards = GalleLin.DataProvider.Models.MillenniumNet.LinkLogicDCDcards;
using LinkLogicDCDgroup = GalleLin.DataProvider.Models.MillenniumNet.LinkLogicDCDgroup;
using LinkLogicDCDgroups = GalleLin.DataProvider.Models.MillenniumNet.LinkLogicDCDgroups;

namespace GalleLin.DataProvider
{
    #region Model

    public partial class MillenniumNetContext
    {
        /// <summary>
        /// Returns the doors for one operator, with OperatorID copied from the argument onto each
        /// object read. It never returns null: when nothing is read, callers get an empty list.
        /// </summary>
        public IList<ImageVerificationDoor> ImageVerificationDoors_GetList(int OperatorID)
        {
            // Declared outside the delegate so the read callback can assign it and the delegate
            // can return it once the procedure has run.
            IList<ImageVerificationDoor> result = null;
            // Declared before the try so that both the catch and the finally can reach the command
            // built inside the delegate. It stays null if building the command throws.
            IUltraDbCommand command = null;

            try
            {
                // The delegate's return value is passed back through ExecuteCode and becomes this
                // method's result.
                return this.ExecuteCode(() =>
                {
                    // The command is built only on the first run of the delegate. If the delegate
                    // is invoked again, the existing command and its parameter are reused.
                    // Rebuilding it would overwrite the reference, and the finally would then
                    // dispose only the last command.
                    if (command == null)
                        command = this.LoadStoredProc("ImageVerificationDoors_GetList")
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    // The handler h is given to the callback while the procedure executes. If the
                    // callback never runs, result stays null and the fallback below applies.
                    command.ExecuteStoredProc((h) =>
                    {
                        // The callback receives each read object o and sets OperatorID from the
                        // argument, because that value is not part of the rows returned.
                        result = h.ReadToList<ImageVerificationDoor>((o, r) =>
                        {
                            // set non-database state properties here
                            o.OperatorID = OperatorID;
                        });
                    });

                    // Logs the parameter and the whole list serialized to JSON. A null result
                    // leaves the JSON part empty, and a long list makes this entry equally long.
                    logger.LogDebug($"ImageVerificationDoors_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                    // The null-coalescing fallback gives callers a list in every successful case,
                    // so they never need a null check.
                    return result ?? new List<ImageVerificationDoor>();

                });
            }
            catch (Exception e)
            {
                #region logging

                // ParseException receives the command (null if building it failed), the original
                // exception and the logger. The exception it returns is what leaves this method.
                throw this.ParseException(command, e, logger);

                #endregion logging
            }
            finally
            {
                // Runs after both success and failure. The null check covers a failure that
                // happened before the command existed.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Awaitable form of the method above: same procedure, same OperatorID stamping and same
        /// empty-list fallback. ct is passed both to ExecuteCodeAsync and to the procedure call.
        /// </summary>
        public async Task<IList<ImageVerificationDoor>> ImageVerificationDoors_GetListAsync(int OperatorID, CancellationToken ct = default)
        {
            IList<ImageVerificationDoor> result = null;
            // Equivalent to null. The finally block checks it before disposing.
            var command = default(IUltraDbCommand);

            try
            {
                // The awaited value of the async delegate, as returned through ExecuteCodeAsync,
                // becomes the method's result.
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("ImageVerificationDoors_GetList")
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    // The read callback itself stays synchronous; only the execution is awaited.
                    // ConfigureAwait(false) keeps the continuation off any captured
                    // synchronization context.
                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<ImageVerificationDoor>((o, r) =>
                        {
                            // set non-database state properties here
                            o.OperatorID = OperatorID;
                        });
                    }, ct: ct).ConfigureAwait(false);

                    // Identical to the synchronous log entry, so the two forms cannot be told
                    // apart in the log.
                    logger.LogDebug($"ImageVerificationDoors_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<ImageVerificationDoor>();

                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                #region logging

                // Any exception from the awaited calls arrives here, including an
                // OperationCanceledException raised through ct. It is mapped the same way as in
                // the synchronous version.
                throw this.ParseException(command, e, logger);

                #endregion logging
            }
            finally
            {
                // Awaits DisposeAsync rather than calling Dispose, so the finally does not block.
                // Disposal is skipped when the command was never created.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs Intercom2NCardholders_Add with a cardholder and a group. Nothing is returned, and
        /// the debug entry is written only after ExecuteNonQuery completes without throwing.
        /// </summary>
        public void Intercom2NCardholders_Add(int CardholderID, int GroupID)
        {
            IUltraDbCommand command = null;

            try
            {
                // The delegate returns nothing, so this call returns nothing either. The outcome
                // is either normal completion or an exception.
                this.ExecuteCode(() =>
                {
                    // Same lazy build as in the read methods: if the delegate runs again, it
                    // reuses the command with both parameters already attached.
                    if (command == null)
                        command = this.LoadStoredProc("Intercom2NCardholders_Add")
                            .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                            .WithSqlParam("GroupID", DbType.Int32, GroupID);

                    // Whatever this call returns is not used.
                    command.ExecuteNonQuery();

                    // Logged only on success, so a missing entry together with an exception means
                    // the procedure did not complete.
                    logger.LogDebug($"Intercom2NCardholders_Add @CardholderID={CardholderID}, @GroupID={GroupID}");
                });
            }
            catch (Exception e)
            {
                #region logging

                // A failed add is reported through ParseException, with the command carrying both
                // the CardholderID and GroupID parameters when it was built.
                throw this.ParseException(command, e, logger);

                #endregion logging
            }
            finally
            {
                // Disposes the command whether the add succeeded or failed. The null check covers
                // a failure before the command was built.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Awaitable counterpart of Intercom2NCardholders_Add. ct is given to both ExecuteCodeAsync
        /// and ExecuteNonQueryAsync.
        /// </summary>
        public async Task Intercom2NCardholders_AddAsync(int CardholderID, int GroupID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;

            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("Intercom2NCardholders_Add")
                            .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                            .WithSqlParam("GroupID", DbType.Int32, GroupID);

                    // ConfigureAwait(false) means the following log call may run on a different
                    // thread than the caller.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"Intercom2NCardholders_Add @CardholderID={CardholderID}, @GroupID={GroupID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                #region logging

                // Same exception mapping as the synchronous add. A cancellation through ct is also
                // passed to ParseException here.
                throw this.ParseException(command, e, logger);

                #endregion logging
            }
            finally
            {
                // Awaited asynchronous disposal, skipped when the command was never built.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs Intercom2NCardholders_Clear for one operator. What gets removed is decided by the
        /// procedure; this method only supplies OperatorID and logs it after success.
        /// </summary>
        public void Intercom2NCardholders_Clear(int OperatorID)
        {
            IUltraDbCommand command = null;

            try
            {
                this.ExecuteCode(() =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("Intercom2NCardholders_Clear")
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    // Any value the call returns is not used.
                    command.ExecuteNonQuery();

                    logger.LogDebug($"Intercom2NCardholders_Clear @OperatorID={OperatorID}");
                });
            }
            catch (Exception e)
            {
                #region logging

                // A failed clear is mapped the same way as in every other method: the command
                // (possibly null) goes to ParseException, and its result is thrown.
                throw this.ParseException(command, e, logger);

                #endregion logging
            }
            finally
            {
                // Disposes the command on both paths, guarded against a command that was never
                // built.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Awaitable form of the clear. ct is offered to both the wrapper and the command
        /// execution.
        /// </summary>
        public async Task Intercom2NCardholders_ClearAsync(int OperatorID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;

            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("Intercom2NCardholders_Clear")
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    // Only the execution is awaited. The log line below runs after it completes.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"Intercom2NCardholders_Clear @OperatorID={OperatorID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                #region logging

                // Catches every exception type, cancellation included, and passes it to
                // ParseException.
                throw this.ParseException(command, e, logger);

                #endregion logging
            }
            finally
            {
                // Awaited disposal, skipped when building the command failed.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Lists intercom cardholder rows. Both filters default to null. A single positional
        /// argument fills OperatorID, not ID: GetList(5) sends OperatorID=5 and ID=null.
        /// </summary>
        public IList<Intercom2NCardholder> Intercom2NCardholders_GetList(int? OperatorID = default, int? ID = default)
        {
            IList<Intercom2NCardholder> result = null;
            IUltraDbCommand command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    // Both parameters are attached even when their value is null, so how a missing
                    // filter is treated is left to the procedure. They are added as ID first, then
                    // OperatorID, which is the reverse of the argument order.
                    if (command == null)
                        command = this.LoadStoredProc("Intercom2NCardholders_GetList")
                            .WithSqlParam("ID", DbType.Int32, ID)
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    command.ExecuteStoredProc((h) =>
                    {
                        // No per-object callback is passed, so objects come back exactly as read.
                        // This differs from the doors list, which sets OperatorID on each object.
                        result = h.ReadToList<Intercom2NCardholder>();
                    });

                    // Null filters print as empty text. A call with no arguments logs "@ID=,
                    // @OperatorID=" followed by the JSON of the result.
                    logger.LogDebug($"Intercom2NCardholders_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                    // Returns an empty list rather than null when nothing was read.
                    return result ?? new List<Intercom2NCardholder>();

                });
            }
            catch (Exception e)
            {
                #region logging

                // ParseException gets the command with whichever of ID and OperatorID were
                // supplied.
                throw this.ParseException(command, e, logger);

                #endregion logging
            }
            finally
            {
                // Disposes the command after the read, whether or not it succeeded.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Awaitable form of the list. Because ct is the third parameter, callers who omit both
        /// filters must either name it, as in GetListAsync(ct: token), or pass two explicit nulls
        /// first.
        /// </summary>
        public async Task<IList<Intercom2NCardholder>> Intercom2NCardholders_GetListAsync(int? OperatorID = default, int? ID = default, CancellationToken ct = default)
        {
            IList<Intercom2NCardholder> result = null;
            var command = default(IUltraDbCommand);

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("Intercom2NCardholders_GetList")
                            .WithSqlParam("ID", DbType.Int32, ID)
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    // The synchronous read callback runs inside the awaited execution, and ct is
                    // passed by name.
                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<Intercom2NCardholder>();
                    }, ct: ct).ConfigureAwait(false);

                    logger.LogDebug($"Intercom2NCardholders_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                    // Same empty-list fallback as the synchronous version.
                    return result ?? new List<Intercom2NCardholder>();

                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                #region logging

                // Any failure, cancellation included, is mapped through ParseException.
                throw this.ParseException(command, e, logger);

                #endregion logging
            }
            finally
            {
                // Awaited disposal, guarded against a command that was never created.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    #endregion Model

    #region Context

    public partial class MillenniumNetContext : DbContext,
        GalleLin.DataProvider.Interfaces.IMillenniumNet,
        GalleLin.DataProvider.Interfaces.ICustomerDatabase,
        GalleLin.DataProvider.Interfaces.ICommonDb,
        GalleLin.DataProvider.Interfaces.IGetDbConnection,
        IDisposable,
        Interfaces.MillenniumNet.ITenants,
        Interfaces.MillenniumNet.IAccessLevelObjects,
        Interfaces.MillenniumNet.IAccessLevels,
        Interfaces.MillenniumNet.IAccessLevelThreatLevels,
        Interfaces.MillenniumNet.IAcknowledgementTemplates,
        Interfaces.MillenniumNet.IAlarmAckMessages,
        Interfaces.MillenniumNet.IAlarmEventDefinitions,
        Interfaces.MillenniumNet.IAlarmSounds,
        Interfaces.MillenniumNet.IAssaAbloyAccessLevels,
        Interfaces.MillenniumNet.IAssaAbloyCardFormats,
        Interfaces.MillenniumNet.IAssaAbloyCardMap,
        Interfaces.MillenniumNet.IAssaAbloyControllerMap,
        Interfaces.MillenniumNet.IAssaAbloyControllers,
        Interfaces.MillenniumNet.IAssaAbloyDeviceMaps,
        Interfaces.MillenniumNet.IAssaAbloyDoors,
        Interfaces.MillenniumNet.IAssaAbloyMagCardFields,
        Interfaces.MillenniumNet.IAssaAbloyReaders,
        Interfaces.MillenniumNet.IAssaAbloySchedules,
        Interfaces.MillenniumNet.IAssaAbloyTimePeriod,
        Interfaces.MillenniumNet.IBioEntryReaders,
        Interfaces.MillenniumNet.IBioEntryReaderStatus,
        Interfaces.MillenniumNet.IBioEntryReaderTemplates,
        Interfaces.MillenniumNet.ICardAccessLevels,
        Interfaces.MillenniumNet.ICardFormats,
        Interfaces.MillenniumNet.ICardholderCustomFieldDatas,
        Interfaces.MillenniumNet.ICardholderCustomFields,
        Interfaces.MillenniumNet.ICardholderDropDownEntities,
        Interfaces.MillenniumNet.ICardholderFieldNames,
        Interfaces.MillenniumNet.ICardholderImages,
        Interfaces.MillenniumNet.ICardholders,
        Interfaces.MillenniumNet.ICardholderTemplates,
        Interfaces.MillenniumNet.ICardholderTenants,
        Interfaces.MillenniumNet.ICards,
        Interfaces.MillenniumNet.ICardEventExpirations,
        Interfaces.MillenniumNet.ICardsViewConfig,
        Interfaces.MillenniumNet.ICardsViewCustomFields,
        Interfaces.MillenniumNet.ICardsViewLogs,
        Interfaces.MillenniumNet.ICCTVCameras,
        Interfaces.MillenniumNet.ICCTVSettings,
        Interfaces.MillenniumNet.ICustomerOptions,
        Interfaces.MillenniumNet.IDCDAccessLevelsMaps,
        Interfaces.MillenniumNet.IDCDCardFormats,
        Interfaces.MillenniumNet.IDCDCardsOnControllers,
        Interfaces.MillenniumNet.IDCDDeviceMaps,
        Interfaces.MillenniumNet.IDCDDoorAlarms,
        Interfaces.MillenniumNet.IDCDDoorCardFormats,
        Interfaces.MillenniumNet.IDCDDoorEvents,
        Interfaces.MillenniumNet.IDCDDoorRelayActiveAlarms,
        Interfaces.MillenniumNet.IDCDDoors,
        Interfaces.MillenniumNet.IDCDElevatorAlarms,
        Interfaces.MillenniumNet.IDCDElevatorCarFloors,
        Interfaces.MillenniumNet.IDCDElevatorCars,
        Interfaces.MillenniumNet.IDCDElevatorEvents,
        Interfaces.MillenniumNet.IDCDElevators,
        Interfaces.MillenniumNet.IDCDFloors,
        Interfaces.MillenniumNet.IDCDHolidaysMap,
        Interfaces.MillenniumNet.IDCDRcdRelayDevices,
        Interfaces.MillenniumNet.IDCDRcdRelayEvents,
        Interfaces.MillenniumNet.IDCDRcdRelays,
        Interfaces.MillenniumNet.IDCDRcds,
        Interfaces.MillenniumNet.IDCDSiteEvents,
        Interfaces.MillenniumNet.IDCDSites,
        Interfaces.MillenniumNet.IDCDTimePeriodsMap,
        Interfaces.MillenniumNet.IDCDTimePeriodVacations,
        Interfaces.MillenniumNet.IDMPAreaReaders,
        Interfaces.MillenniumNet.IDMPAreas,
        Interfaces.MillenniumNet.IDMPDeviceMap,
        Interfaces.MillenniumNet.IDMPPanels,
        Interfaces.MillenniumNet.IDMPZones,
        Interfaces.MillenniumNet.IEventCategories,
        Interfaces.MillenniumNet.IEventTypes,
        Interfaces.MillenniumNet.IExTasks,
        Interfaces.MillenniumNet.IFavoriteDevices,
        Interfaces.MillenniumNet.IFloorMapItemImages,
        Interfaces.MillenniumNet.IFloorMapItems,
        Interfaces.MillenniumNet.IFloorMaps,
        Interfaces.MillenniumNet.IGroupObjects,
        Interfaces.MillenniumNet.IGroups,
        Interfaces.MillenniumNet.IHolidayInHolidayLists,
        Interfaces.MillenniumNet.IHolidays,
        Interfaces.MillenniumNet.IHotCommands,
        Interfaces.MillenniumNet.IImageVerificationDoors,
        Interfaces.MillenniumNet.IOperatorLevelRights,
        Interfaces.MillenniumNet.IObjects,
        Interfaces.MillenniumNet.IObjectStatuses,
        Interfaces.MillenniumNet.IOperatorCommandResult,
        Interfaces.MillenniumNet.IOperatorEventFilter,
        Interfaces.MillenniumNet.IOperatorEventFilterDetails,
        Interfaces.MillenniumNet.IOperatorImageVerificationSettings,
        Interfaces.MillenniumNet.IOperatorDeviceTokens,
        Interfaces.MillenniumNet.IOperatorLevels,
        Interfaces.MillenniumNet.IOperators,
        Interfaces.MillenniumNet.IOperatorTenants,
        Interfaces.MillenniumNet.IRebuldIndexes,
        Interfaces.MillenniumNet.IReports,
        Interfaces.MillenniumNet.IRMSCardholders,
        Interfaces.MillenniumNet.IRoutingTemplates,
        Interfaces.MillenniumNet.IRoutingTemplatesTargets,
        Interfaces.MillenniumNet.ISaltoAuditEvent,
        Interfaces.MillenniumNet.ISaltoCardMaps,
        Interfaces.MillenniumNet.ISaltoControllers,
        Interfaces.MillenniumNet.ISaltoDeviceMap,
        Interfaces.MillenniumNet.ISaltoDoors,
        Interfaces.MillenniumNet.ISaltoEncoders,
        Interfaces.MillenniumNet.ISaltoTimePeriods,
        Interfaces.MillenniumNet.IScheduleDevices,
        Interfaces.MillenniumNet.IScheduleParameters,
        Interfaces.MillenniumNet.ISchedules,
        Interfaces.MillenniumNet.ISchedulesGrouped,
        Interfaces.MillenniumNet.IThreatLevelAlarmCards,
        Interfaces.MillenniumNet.IThreatLevelCommands,
        Interfaces.MillenniumNet.IThreatLevels,
        Interfaces.MillenniumNet.ITimePeriodItemDays,
        Interfaces.MillenniumNet.ITimePeriodItemHolidays,
        Interfaces.MillenniumNet.ITimePeriodItems,
        Interfaces.MillenniumNet.ITimePeriods,
        Interfaces.MillenniumNet.ITimePeriodTenants,
        Interfaces.MillenniumNet.IVingCardControllers,
        Interfaces.MillenniumNet.IVingCardDeviceMaps,
        Interfaces.MillenniumNet.IVingCardDoors,
        Interfaces.MillenniumNet.IVingCardEncoders,
        Interfaces.MillenniumNet.IVingCardLastAlarmTime,
        Interfaces.MillenniumNet.IVingCardsMap,
        Interfaces.MillenniumNet.IFenrivexDoorsByCard,
        Interfaces.MillenniumNet.IUMC,
        Interfaces.MillenniumNet.IDashboard,
        Interfaces.MillenniumNet.IDashboardCards,
        Interfaces.MillenniumNet.IHotCommandGroups,
        Interfaces.MillenniumNet.IHotCommandGroupItems,
        Interfaces.MillenniumNet.IReportsScheduled,
        Interfaces.MillenniumNet.IAlarmEventDefinitionHotCommands,
        Interfaces.MillenniumNet.IDCDAccessLevelObjectsMap,
        Interfaces.MillenniumNet.IDCDCardAccessLevelsMap,
        Interfaces.MillenniumNet.IDCDCardDownloadDate,
        Interfaces.MillenniumNet.IDCDCardsRefreshTime,
        Interfaces.MillenniumNet.IDCDCardsMap,
        Interfaces.MillenniumNet.IVisitorsBlocked,
        Interfaces.MillenniumNet.IThreatLevelEventTriggers,
        Interfaces.MillenniumNet.IDCDSiteElevatorCardFormats,
        Interfaces.MillenniumNet.ICardholderParking,
        Interfaces.MillenniumNet.IParkingGates,
        Interfaces.MillenniumNet.IOperatorLevelReportAllowed,
        Interfaces.MillenniumNet.IAutoImportConfig,
        Interfaces.MillenniumNet.IAutoImportFieldsConfig,
        Interfaces.MillenniumNet.ICCTVFaceRecCardholders,
        Interfaces.MillenniumNet.ICCTVFaceRecCameras,
        Interfaces.MillenniumNet.ICardholderCars,
        Interfaces.MillenniumNet.IVisitorTenants,
        Interfaces.MillenniumNet.IEventColors,
        Interfaces.MillenniumNet.IEventColorsDetails,
        Interfaces.MillenniumNet.IIntercom2N,
        Interfaces.MillenniumNet.IMobileLockOneConfiguration,
        Interfaces.MillenniumNet.IMobileLockOneGateways,
        Interfaces.MillenniumNet.IMobileLockOneControllers,
        Interfaces.MillenniumNet.IMobileLockOneLocks,
        Interfaces.MillenniumNet.IMobileLockOneCardholders,
        Interfaces.MillenniumNet.IMobileLockOneCardMap,
        Interfaces.MillenniumNet.IMobileLockOneEKeyMap,
        Interfaces.MillenniumNet.IMobileLockOneTimePeriod,
        Interfaces.MillenniumNet.ITableauReport,
        Interfaces.MillenniumNet.IMercuryCardFormats,
        Interfaces.MillenniumNet.IMercuryCardsOnControllers,
        Interfaces.MillenniumNet.IMercuryControllers,
        Interfaces.MillenniumNet.IMercuryControllerTypes,
        Interfaces.MillenniumNet.IMercuryDeviceMap,
        Interfaces.MillenniumNet.IMercuryDoors,
        Interfaces.MillenniumNet.IMercuryElevatorFloors,
        Interfaces.MillenniumNet.IMercuryElevators,
        Interfaces.MillenniumNet.IMercuryFloor,
        Interfaces.MillenniumNet.IMercuryInputOutputLinks,
        Interfaces.MillenniumNet.IMercuryInputs,
        Interfaces.MillenniumNet.IMercuryOutputs,
        Interfaces.MillenniumNet.IMercuryReaderCardFormats,
        Interfaces.MillenniumNet.IMercuryReaders,
        Interfaces.MillenniumNet.IMercuryReaderTechnologies,
        Interfaces.MillenniumNet.IMercuryRegionReaders,
        Interfaces.MillenniumNet.IMercuryRegions,
        Interfaces.MillenniumNet.IMercurySetting,
        Interfaces.MillenniumNet.IActiveCards,
        Interfaces.MillenniumNet.IDahuaCamera,
        Interfaces.MillenniumNet.ILanlatoConfiguration,
        Interfaces.MillenniumNet.ILanlatoHubs,
        Interfaces.MillenniumNet.ILanlatoLocks,
        Interfaces.MillenniumNet.IDataChart
    {
    }

    #endregion Context
}
