/*
 * Wraps the stored procedures that link elevator cars to floors and that create elevator cars,
 * mostly as sync and async pairs. Each method builds a command with LoadStoredProc, binds values
 * by name with WithSqlParam and runs it inside ExecutionExceptionHelper.ExecuteCode or
 * ExecuteCodeAsync. On success it writes a debug log entry. Any exception is passed with the
 * command to ParseException, and the command is disposed in finally. The command variable is
 * declared outside the delegate so that the catch and finally blocks can reach it.
 */
using System.Data;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Enum;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.APIMobile.Service.CardImageService;
using GalleLin.Common.Error;
using System.Runtime.Versioning;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext,
        IMillenniumNet,
        ICustomerDatabase,
        ITenants, IAccessLevelObjects, IAccessLevels,
        IAccessLevelThreatLevels, IAcknowledgementTemplates,
        IAlarmAckMessages, IAlarmEventDefinitions, IAlarmSounds,
        IAssaAbloyAccessLevels, IAssaAbloyCardFormats, IAssaAbloyCardMap,
        IAssaAbloyControllerMap, IAssaAbloyControllers, IAssaAbloyDeviceMaps,
        IAssaAbloyDoors, IAssaAbloyMagCardFields, IAssaAbloyReaders,
        IAssaAbloySchedules, IAssaAbloyTimePeriod, IBioEntryReaders,
        IBioEntryReaderStatus, IBioEntryReaderTemplates, ICardAccessLevels,
        ICardFormats, ICardholderCustomFieldDatas, ICardholderCustomFields,
        ICardholderDropDownEntities, ICardholderFieldNames, ICardholderImages,
        ICardholders, ICardholderTemplates, ICardholderTenants,
        ICards, ICardEventExpirations, ICardsViewConfig,
        ICardsViewCustomFields, ICardsViewLogs, ICCTVCameras,
        ICCTVSettings, ICommonDb, ICustomerOptions, IDCDAccessLevelsMaps,
        IDCDCardFormats, IDCDCardsOnControllers, IDCDDeviceMaps,
        IDCDDoorAlarms, IDCDDoorCardFormats, IDCDDoorEvents,
        IDCDDoorRelayActiveAlarms, IDCDDoors, IDCDElevatorAlarms,
        IDCDElevatorCarFloors, IDCDElevatorCars, IDCDElevatorEvents,
        IDCDElevators, IDCDFloors, IDCDHolidaysMap, IDCDRcdRelayDevices,
        IDCDRcdRelayEvents, IDCDRcdRelays, IDCDRcds, IDCDSiteEvents,
        IDCDSites, IDCDTimePeriodsMap, IDCDTimePeriodVacations, IDMPAreaReaders,
        IDMPAreas, IDMPDeviceMap, IDMPPanels, IDMPZones,
        IEventCategories, IEventTypes, IExTasks, IFavoriteDevices,
        IFloorMapItemImages, IFloorMapItems, IFloorMaps,
        IGetDbConnection, IGroupObjects, IGroups, IHolidayInHolidayLists,
        IHolidays, IHotCommands, IImageVerificationDoors,
        IOperatorLevelRights, IObjects, IObjectStatuses, IOperatorCommandResult,
        IOperatorEventFilter, IOperatorEventFilterDetails,
        IOperatorImageVerificationSettings, IOperatorDeviceTokens,
        IOperatorLevels, IOperators, IOperatorTenants, IRebuldIndexes,
        IReports, IRMSCardholders, IRoutingTemplates,
        IRoutingTemplatesTargets, ISaltoAuditEvent, ISaltoCardMaps,
        ISaltoControllers, ISaltoDeviceMap, ISaltoDoors, ISaltoEncoders,
        ISaltoTimePeriods, IScheduleDevices, IScheduleParameters, ISchedules, ISchedulesGrouped,
        IThreatLevelAlarmCards, IThreatLevelCommands, IThreatLevels,
        ITimePeriodItemDays, ITimePeriodItemHolidays, ITimePeriodItems,
        ITimePeriods, ITimePeriodTenants, IVingCardControllers,
        IVingCardDeviceMaps, IVingCardDoors, IVingCardEncoders,
        IVingCardLastAlarmTime, IVingCardsMap, IFenrivexDoorsByCard,
        IUMC, IDashboard, IDashboardCards, IHotCommandGroups, IHotCommandGroupItems,
        IReportsScheduled, IAlarmEventDefinitionHotCommands,
        IDCDAccessLevelObjectsMap, IDCDCardAccessLevelsMap, IDCDCardDownloadDate,
        IDCDCardsRefreshTime, IDCDCardsMap, IVisitorsBlocked, IThreatLevelEventTriggers,
        IDCDSiteElevatorCardFormats, ICardholderParking, IParkingGates,
        IOperatorLevelReportAllowed, IAutoImportConfig, IAutoImportFieldsConfig,
        ICCTVFaceRecCardholders, ICCTVFaceRecCameras, ICardholderCars, IVisitorTenants, 
        IEventColors, IEventColorsDetails,
        IIntercom2N, IMobileLockOneConfiguration, IMobileLockOneGateways, IMobileLockOneControllers, IMobileLockOneLocks,
        IMobileLockOneCardholders, IMobileLockOneCardMap, IMobileLockOneEKeyMap, IMobileLockOneTimePeriod, ITableauReport,
        IMercuryCardFormats, IMercuryCardsOnControllers, IMercuryControllers, IMercuryControllerTypes, IMercuryDeviceMap,
        IMercuryDoors, IMercuryElevatorFloors, IMercuryElevators, IMercuryFloor, IMercuryInputOutputLinks,
        IMercuryInputs, IMercuryOutputs, IMercuryReaderCardFormats, IMercuryReaders, IMercuryReaderTechnologies,
        IMercuryRegionReaders, IMercuryRegions, IMercurySetting,
        IActiveCards, IDahuaCamera, ILanlatoConfiguration, ILanlatoHubs, ILanlatoLocks,
        IDataChart
    {
        // Reads elevator-car/floor links, filtered by the two optional IDs, which are sent to the
        // procedure as given, including null. The procedure name comes from nameof the sync
        // method, so renaming DCDElevatorCarFloor_GetList changes which procedure this async
        // version calls too. The caller always gets a list back, never null; when no rows are
        // read, the list is empty.
        public async Task<IList<DCDElevatorCarFloor>> DCDElevatorCarFloor_GetListAsync(
            int? ElevatorCarID = null,
            int? FloorID = null,
            CancellationToken ct = default
            )
        {
            // Declared outside the delegate so the reader callback can assign it and the log line
            // and return statement can read it afterwards.
            IList<DCDElevatorCarFloor> result = null;
            // Stays null if LoadStoredProc or parameter binding throws, which is why the catch
            // passes a possibly null command and finally checks it before disposing.
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // The ??= means that if the delegate is invoked again, the command built on
                    // the first run is reused rather than built and bound a second time.
                    command ??= this.LoadStoredProc(nameof(DCDElevatorCarFloor_GetList))
                                .WithSqlParam("FloorID", DbType.Int32, FloorID)
                                .WithSqlParam("ElevatorCarID", DbType.Int32, ElevatorCarID);
                    // CommandBehavior.SingleResult limits reading to the first result set, and
                    // ReadToList maps its rows to DCDElevatorCarFloor objects through the
                    // callback.
                    await command.ExecuteStoredProcAsync(h => result = h.ReadToList<DCDElevatorCarFloor>(), CommandBehavior.SingleResult);
                    // The null-conditional call keeps logging from failing when the callback never
                    // assigned a list.
                    logger.LogDebug($"DCDElevatorCarFloor_GetList @FloorID={FloorID}, @ElevatorCarID={ElevatorCarID}{Environment.NewLine}{result?.ToJson()}");
                    // Replaces a null result with an empty list so callers can enumerate without a
                    // null check.
                    return result ?? new List<DCDElevatorCarFloor>();
                }, ct)
                .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The exception thrown is the one ParseException returns, not the original, so
                // callers see whatever that helper builds from the command and the caught
                // exception.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Asynchronous disposal runs only when the command was actually created.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        #region DCDElevatorCarFloor

        // Blocking counterpart of DCDElevatorCarFloor_GetListAsync, with the same procedure,
        // parameters, logging and empty-list fallback, but without a cancellation token.
        public IList<DCDElevatorCarFloor> DCDElevatorCarFloor_GetList(int? ElevatorCarID = null, int? FloorID = null)
        {
            IList<DCDElevatorCarFloor> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc(nameof(DCDElevatorCarFloor_GetList))
                                .WithSqlParam("FloorID", DbType.Int32, FloorID)
                                .WithSqlParam("ElevatorCarID", DbType.Int32, ElevatorCarID);
                    // Same single-result read as the async version, done synchronously through
                    // ExecuteStoredProc.
                    command.ExecuteStoredProc(h => result = h.ReadToList<DCDElevatorCarFloor>(), CommandBehavior.SingleResult);
                    logger.LogDebug($"DCDElevatorCarFloor_GetList @FloorID={FloorID}, @ElevatorCarID={ElevatorCarID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DCDElevatorCarFloor>();
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The null-conditional Dispose covers the case where building the command failed.
                command?.Dispose();
            }
        }

        // Inserts a link between one elevator car and one floor, sending only the two IDs from
        // carFloor. Nothing is returned; the token goes to both the helper and
        // ExecuteNonQueryAsync. A null carFloor throws inside the delegate and so also passes
        // through ParseException.
        public async Task DCDElevatorCarFloor_AddAsync(DCDElevatorCarFloor carFloor, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc(nameof(DCDElevatorCarFloor_Add))
                                .WithSqlParam("ElevatorCarID", DbType.Int32, carFloor.ElevatorCarID)
                                .WithSqlParam("FloorID", DbType.Int32, carFloor.FloorID);
                    // The affected-row count is discarded, so a call that changes no rows still
                    // counts as success here.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    // Logged only after the insert completes; a failed insert reaches the catch
                    // without this entry.
                    logger.LogDebug($"DCDElevatorCarFloor_Add {carFloor.ToJson()}");
                }, ct)
                .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // ParseException builds the exception thrown to the caller from the command and
                // the caught exception.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        // Removes the link identified by the pair ElevatorCarID and FloorID; no other field of
        // carFloor is sent. It blocks and offers no cancellation.
        public void DCDElevatorCarFloor_Delete(DCDElevatorCarFloor carFloor)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc(nameof(DCDElevatorCarFloor_Delete))
                                .WithSqlParam("ElevatorCarID", DbType.Int32, carFloor.ElevatorCarID)
                                .WithSqlParam("FloorID", DbType.Int32, carFloor.FloorID);
                    // As with the add, the row count is not checked, so deleting a pair that does
                    // not exist is not reported as an error here.
                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDElevatorCarFloor_Delete {carFloor.ToJson()}");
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

        // Asynchronous form of DCDElevatorCarFloor_Delete: same procedure and key pair, with the
        // token passed to the helper and the query.
        public async Task DCDElevatorCarFloor_DeleteAsync(DCDElevatorCarFloor carFloor, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc(nameof(DCDElevatorCarFloor_Delete))
                                .WithSqlParam("ElevatorCarID", DbType.Int32, carFloor.ElevatorCarID)
                                .WithSqlParam("FloorID", DbType.Int32, carFloor.FloorID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    // The whole carFloor object is serialized for the log, not only the two IDs
                    // that were sent.
                    logger.LogDebug($"DCDElevatorCarFloor_Delete {carFloor.ToJson()}");
                }, ct)
                .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Same exception path as the sync delete, so both forms fail in the same way for
                // callers.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        #endregion DCDElevatorCarFloor

        #region DCDElevatorCars

        // Creates an elevator car and returns the same instance with ID set from the scalar value
        // the procedure returns; the object is changed in place. The controller ID is bound to the
        // SiteID parameter. Name and Description are sized to 150 characters and Address is sent
        // as a byte.
        public DCDElevatorCar DCDElevatorCars_Add(DCDElevatorCar elevatorCar)
        {
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc(nameof(DCDElevatorCars_Add))
                                .WithSqlParam("Name", DbType.String, elevatorCar.Name, p => p.Size = 150)
                                .WithSqlParam("Description", DbType.String, elevatorCar.Description, p => p.Size = 150)
                                .WithSqlParam("SiteID", DbType.Int32, elevatorCar.ControllerID)
                                .WithSqlParam("Address", DbType.Byte, elevatorCar.Address);
                    // The unboxing cast needs a boxed int. A null or another numeric type such as
                    // decimal throws, and ID stays unchanged. For example, if the procedure
                    // returns 42, elevatorCar.ID becomes 42 before logging, so the log entry shows
                    // the new key.
                    elevatorCar.ID = (int)command.ExecuteScalar();
                    logger.LogDebug($"DCDElevatorCars_Add {elevatorCar.ToJson()}");

                    // Returning the argument itself means the caller's reference and the return
                    // value are the same object.
                    return elevatorCar;
                });
            }
            catch (Exception ex)
            {
                // If the cast or the call fails, the exception reaches this catch and the argument
                // may be returned to nobody with its old ID.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        // Asynchronous counterpart of DCDElevatorCars_Add with the same parameter bindings and
        // in-place ID assignment. The token goes to the helper and to ExecuteScalarAsync.
        public async Task<DCDElevatorCar> DCDElevatorCars_AddAsync(DCDElevatorCar elevatorCar, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc(nameof(DCDElevatorCars_Add))
                                .WithSqlParam("Name", DbType.String, elevatorCar.Name, p => p.Size = 150)
                                .WithSqlParam("Description", DbType.String, elevatorCar.Description, p => p.Size = 150)
                                .WithSqlParam("SiteID", DbType.Int32, elevatorCar.ControllerID)
                                .WithSqlParam("Address", DbType.Byte, elevatorCar.Address);
                    // The awaited scalar is cast the same way as in the sync version, so a non-int
                    // result throws here too.
                    elevatorCar.ID = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDElevatorCars_Add {elevatorCar.ToJson()}");

                    return elevatorCar;
                }, ct)
                .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposed asynchronously only if the command was built, matching the other async
                // methods in this class.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion DCDElevatorCars
    }
}
