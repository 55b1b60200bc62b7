/*
 * Data-access methods on the context for Mercury card formats and for cards held on Mercury
 * controllers, each a thin wrapper around one named stored procedure. Every method declares its
 * command outside the ExecuteCode or ExecuteCodeAsync delegate. It builds the command inside the
 * delegate with typed parameters, runs it, writes a debug log line and disposes the command in
 * finally. Any exception is replaced by the one ExecutionExceptionHelper.ParseException builds
 * from the command and the original error. The read methods turn the first column of each row into
 * a list and never return null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Exceptions;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet, ICustomerDatabase, ICommonDb, IGetDbConnection, ITenants, IAccessLevelObjects, IAccessLevels, IAccessLevelThreatLevels, IAcknowledgementTemplates, IAlarmAckMessages, IAlarmEventDefinitions, IAlarmSounds, IAssaAbloyAccessLevels, IAssaAbloyCardFormats, IAssaAbloyCardMap, IAssaAbloyControllerMap, IAssaAbloyControllers, IAssaAbloyDeviceMaps, IAssaAbloyDoors, IAssaAbloyMagCardFields, IAssaAbloyReaders, IAssaAbloySchedules, IAssaAbloyTimePeriod, IBioEntryReaders, IBioEntryReaderStatus, IBioEntryReaderTemplates, ICardAccessLevels, ICardFormats, ICardholderCustomFieldDatas, ICardholderCustomFields, ICardholderDropDownEntities, ICardholderFieldNames, ICardholderImages, ICardholders, ICardholderTemplates, ICardholderTenants, ICards, ICardEventExpirations, ICardsViewConfig, ICardsViewCustomFields, ICardsViewLogs, ICCTVCameras, ICCTVSettings, ICustomerOptions, IDCDAccessLevelsMaps, IDCDCardFormats, IDCDCardsOnControllers, IDCDDeviceMaps, IDCDDoorAlarms, IDCDDoorCardFormats, IDCDDoorEvents, IDCDDoorRelayActiveAlarms, IDCDDoors, IDCDElevatorAlarms, IDCDElevatorCarFloors, IDCDElevatorCars, IDCDElevatorEvents, IDCDElevators, IDCDFloors, IDCDHolidaysMap, IDCDRcdRelayDevices, IDCDRcdRelayEvents, IDCDRcdRelays, IDCDRcds, IDCDSiteEvents, IDCDSites, IDCDTimePeriodsMap, IDCDTimePeriodVacations, IDMPAreaReaders, IDMPAreas, IDMPDeviceMap, IDMPPanels, IDMPZones, IEventCategories, IEventTypes, IExTasks, IFavoriteDevices, IFloorMapItemImages, IFloorMapItems, IFloorMaps, IGroupObjects, IGroups, IHolidayInHolidayLists, IHolidays, IHotCommands, IImageVerificationDoors, IOperatorLevelRights, IObjects, IObjectStatuses, IOperatorCommandResult, IOperatorEventFilter, IOperatorEventFilterDetails, IOperatorImageVerificationSettings, IOperatorDeviceTokens, IOperatorLevels, IOperators, IOperatorTenants, IRebuldIndexes, IReports, IRMSCardholders, IRoutingTemplates, IRoutingTemplatesTargets, ISaltoAuditEvent, ISaltoCardMaps, ISaltoControllers, ISaltoDeviceMap, ISaltoDoors, ISaltoEncoders, ISaltoTimePeriods, IScheduleDevices, IScheduleParameters, ISchedules, ISchedulesGrouped, IThreatLevelAlarmCards, IThreatLevelCommands, IThreatLevels, ITimePeriodItemDays, ITimePeriodItemHolidays, ITimePeriodItems, ITimePeriods, ITimePeriodTenants, IVingCardControllers, IVingCardDeviceMaps, IVingCardDoors, IVingCardEncoders, IVingCardLastAlarmTime, IVingCardsMap, IFenrivexDoorsByCard, IUMC, IDashboard, IDashboardCards, IHotCommandGroups, IHotCommandGroupItems, IReportsScheduled, IAlarmEventDefinitionHotCommands, IDCDAccessLevelObjectsMap, IDCDCardAccessLevelsMap, IDCDCardDownloadDate, IDCDCardsRefreshTime, IDCDCardsMap, IVisitorsBlocked, IThreatLevelEventTriggers, IDCDSiteElevatorCardFormats, ICardholderParking, IParkingGates, IOperatorLevelReportAllowed, IAutoImportConfig, IAutoImportFieldsConfig, ICCTVFaceRecCardholders, ICCTVFaceRecCameras, ICardholderCars, IVisitorTenants, IEventColors, IEventColorsDetails, IIntercom2N, IMobileLockOneConfiguration, IMobileLockOneGateways, IMobileLockOneControllers, IMobileLockOneLocks, IMobileLockOneCardholders, IMobileLockOneCardMap, IMobileLockOneEKeyMap, IMobileLockOneTimePeriod, ITableauReport, IMercuryCardFormats, IMercuryCardsOnControllers, IMercuryControllers, IMercuryControllerTypes, IMercuryDeviceMap, IMercuryDoors, IMercuryElevatorFloors, IMercuryElevators, IMercuryFloor, IMercuryInputOutputLinks, IMercuryInputs, IMercuryOutputs, IMercuryReaderCardFormats, IMercuryReaders, IMercuryReaderTechnologies, IMercuryRegionReaders, IMercuryRegions, IMercurySetting, IActiveCards, IDahuaCamera, ILanlatoConfiguration, ILanlatoHubs, ILanlatoLocks, IDataChart
    {
        // Writes the layout fields of one card format, matched by CardFormat.ID, through
        // MercuryCardFormats_Modify. FacilityCode is sent as Int16. Every start position and
        // length goes as DbType.Byte, whose range is 0 to 255.
        public async Task MercuryCardFormats_UpdateAsync(MercuryCardFormat CardFormat, CancellationToken ct = default)
        {
            // Declared before the try so the catch can pass it to ParseException and finally can
            // dispose it. It is still null if the failure happens before LoadStoredProc returns.
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = default;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    // If the delegate is invoked more than once, the null check reuses the command
                    // and parameters built on the first pass. This keeps a single instance for
                    // finally to dispose.
                    if (command == null) command = this.LoadStoredProc("MercuryCardFormats_Modify")
                        .WithSqlParam("CardFormatID", DbType.Int32, CardFormat.ID)
                        .WithSqlParam("FacilityCode", DbType.Int16, CardFormat.FacilityCode)
                        .WithSqlParam("IDOffset", DbType.Byte, CardFormat.IDOffset)
                        .WithSqlParam("FlagByte", DbType.Byte, CardFormat.FlagByte)
                        .WithSqlParam("MinimumBits", DbType.Byte, CardFormat.MinimumBits)
                        .WithSqlParam("MaximumBits", DbType.Byte, CardFormat.MaximumBits)
                        .WithSqlParam("EvenParityLength", DbType.Byte, CardFormat.EvenParityLength)
                        .WithSqlParam("EvenParityStart", DbType.Byte, CardFormat.EvenParityStart)
                        .WithSqlParam("OddParityLength", DbType.Byte, CardFormat.OddParityLength)
                        .WithSqlParam("OddParityStart", DbType.Byte, CardFormat.OddParityStart)
                        .WithSqlParam("FacilityCodeLength", DbType.Byte, CardFormat.FacilityCodeLength)
                        .WithSqlParam("FacilityCodeStart", DbType.Byte, CardFormat.FacilityCodeStart)
                        .WithSqlParam("CardCodeLength", DbType.Byte, CardFormat.CardCodeLength)
                        .WithSqlParam("CardCodeStart", DbType.Byte, CardFormat.CardCodeStart)
                        .WithSqlParam("IssueCodeLength", DbType.Byte, CardFormat.IssueCodeLength)
                        .WithSqlParam("IssueCodeStart", DbType.Byte, CardFormat.IssueCodeStart);

                    // The same token goes both to ExecuteCodeAsync and to the command, so
                    // cancellation can stop the wrapper or the running query.
                    await command.ExecuteNonQueryAsync(ct);

                    // Reached only when the procedure returned without throwing, so the log
                    // records completed updates and only their ID.
                    logger.LogDebug($"MercuryCardFormats_Modify @ID={CardFormat.ID}");
                }, ct);
            }
            catch (Exception ex)
            {
                // The helper's result is thrown instead of the original exception; command may be
                // null here, as noted above.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // This async method releases the command with the synchronous Dispose, unlike the
                // other async methods, which await DisposeAsync.
                command?.Dispose();
            }
        }
        // Synchronously removes one encoded card number from one controller through
        // MercuryCardsOnControllers_DeleteCard. A null EncodedCardNumber is passed on unchanged as
        // the Int64 parameter value.
        public void MercuryCardsOnControllers_DeleteCard(int ControllerID, long? EncodedCardNumber)
        {
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = default;
            try
            {
                this.ExecuteCode(() =>
                {
                    // Built lazily for the same reason as in the update method, with ControllerID
                    // as Int32 and the card number as Int64.
                    if (command == null) command = this.LoadStoredProc("MercuryCardsOnControllers_DeleteCard")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("EncodedCardNumber", DbType.Int64, EncodedCardNumber);

                    // The row count returned by ExecuteNonQuery is ignored, so deleting a card
                    // that is not present produces no error here.
                    command.ExecuteNonQuery();
                     logger.LogDebug($"MercuryCardsOnControllers_DeleteCard @ControllerID={ControllerID}, @EncodedCardNumber={EncodedCardNumber}");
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
        // Async form of DeleteCard with the same procedure and parameters. Every await uses
        // ConfigureAwait(false), so continuations do not return to a captured synchronization
        // context.
        public async Task MercuryCardsOnControllers_DeleteCardAsync(int ControllerID, long? EncodedCardNumber, CancellationToken ct = default)
        {
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = default;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null) command = this.LoadStoredProc("MercuryCardsOnControllers_DeleteCard")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID)
                        .WithSqlParam("EncodedCardNumber", DbType.Int64, EncodedCardNumber);

                    // The token also reaches the command, so cancelling can abort the query while
                    // it runs, not just before it starts.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryCardsOnControllers_DeleteCard @ControllerID={ControllerID}, @EncodedCardNumber={EncodedCardNumber}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Awaited here because finally runs after the awaited delegate has finished, so
                // disposal never overlaps execution.
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        // Returns the controller IDs that MercuryCardsOnControllers_GetControllersToDownload
        // produces, one per row. No parameters are sent.
        public IList<int> MercuryCardsOnControllers_GetControllersToDownload()
        {
            // Lives outside the delegate because the ExecuteStoredProc callback assigns it and the
            // delegate reads it after the callback returns. It stays null if the callback never
            // sets it.
            var result = default(IList<int>);
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = default;
            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null) command = this.LoadStoredProc("MercuryCardsOnControllers_GetControllersToDownload");
                    // CommandBehavior.SingleResult makes the reader return only the first result
                    // set, so any further sets from the procedure are not read.
                    command.ExecuteStoredProc((h) =>
                    {
                        // Each row fills a helperInt, and the projection keeps only its ID. Rows
                        // with first-column values 3 and 7 give the list [3, 7].
                        result = h.ReadToList<helperInt>((o, r) =>
                        {
                            // A direct unboxing cast: it throws InvalidCastException unless the
                            // column holds a boxed int, so a DBNull or a bigint column fails here.
                            o.ID = (int)r[0];
                        }).Select(x => x.ID).ToList();
                    }, CommandBehavior.SingleResult);

                      // The ?. means a null result logs just the procedure name and a line break.
                      logger.LogDebug("MercuryCardsOnControllers_GetControllersToDownload" + Environment.NewLine + result?.ToJson());

                    // Callers always get a list, empty when nothing was read, so they need no null
                    // check.
                    return result ?? new List<int>();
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
        // Async form of GetControllersToDownload. Reading, projection and the empty-list fallback
        // work the same as in the synchronous version.
        public async Task<IList<int>> MercuryCardsOnControllers_GetControllersToDownloadAsync(CancellationToken ct = default)
        {
            var result = default(IList<int>);
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = default;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null) command = this.LoadStoredProc("MercuryCardsOnControllers_GetControllersToDownload");
                    // The token is given only to ExecuteCodeAsync; ExecuteStoredProcAsync is
                    // called without it.
                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<helperInt>((o, r) =>
                        {
                            o.ID = (int)r[0];
                        }).Select(x => x.ID).ToList();
                    }, CommandBehavior.SingleResult).ConfigureAwait(false);

                      // The log line is written before the null fallback, so it shows what was
                      // actually read.
                      logger.LogDebug("MercuryCardsOnControllers_GetControllersToDownload" + Environment.NewLine + result?.ToJson());

                    return result ?? new List<int>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposes asynchronously after the delegate completes, whether it returned or
                // threw.
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        // Returns the 64-bit values that MercuryCardsOnControllers_GetToDelete yields for one
        // controller. Their type matches the EncodedCardNumber argument of DeleteCard.
        public IList<long> MercuryCardsOnControllers_GetToDelete(int ControllerID)
        {
            var result = default(IList<long>);
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = default;
            try
            {
                return this.ExecuteCode(() =>
                {
                    // ControllerID is the only parameter; the command is built once per call, as
                    // in the other methods.
                    if (command == null) command = this.LoadStoredProc("MercuryCardsOnControllers_GetToDelete")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);
                    command.ExecuteStoredProc((h) =>
                    {
                        result = h.ReadToList<helperLong>((o, r) =>
                        {
                            // Unboxes to long, so the first column must hold a boxed Int64; an int
                            // or DBNull value throws InvalidCastException.
                            o.ID = (long)r[0];
                        }).Select(x => x.ID).ToList();
                    }, CommandBehavior.SingleResult);

                       // The controller ID is logged along with the returned values, so each list
                       // can be matched to its controller in the log.
                       logger.LogDebug($"MercuryCardsOnControllers_GetToDelete @ControllerID={ControllerID}" + Environment.NewLine + result?.ToJson());

                    // As in the controller list, an unset result becomes an empty list of long.
                    return result ?? new List<long>();
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Runs on success and after the rethrow alike, so the command is released on every
                // path once it exists.
                command?.Dispose();
            }
        }
    }
}
