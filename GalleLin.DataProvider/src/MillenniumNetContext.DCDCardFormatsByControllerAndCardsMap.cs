/*
 * Reads DCD card-format lists and card-map counts by calling stored procedures. Each public method
 * comes in a synchronous and an asynchronous form with the same steps. The command is built inside
 * the delegate passed to ExecuteCode or ExecuteCodeAsync and run through ExecuteStoredProc, whose
 * handler maps rows with ReadToList. The result is logged at debug level as JSON, and any
 * exception is converted by ExecutionExceptionHelper.ParseException before it is rethrown. The
 * finally block disposes the command, and the list methods return an empty list instead of null,
 * while the count methods can return null.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Migrations.Msny;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
        : DbContext,
            IMillenniumNet,
            ICustomerDatabase,
            ICommonDb,
            IGetDbConnection,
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
        // Returns the card formats reported by the DCDCardFormats_GetListByECDID procedure for one
        // EcdID. EcdID is bound as an Int32 parameter, and a null value is handed to WithSqlParam
        // unchanged, so what null selects is decided there and in the procedure. If the procedure
        // returns three rows for EcdID 5, the caller gets a list of three DCDCardFormatByDevice
        // items.
        public IList<DCDCardFormatByDevice> DCDCardFormats_GetListByECDID(int? EcdID = null)
        {
            // Declared outside the delegate so the ReadToList callback can assign it and the
            // delegate can read it after ExecuteStoredProc returns.
            IList<DCDCardFormatByDevice> result = null;

            // Declared outside the try so the catch can pass it to ParseException and the finally
            // can dispose it. It stays null if the failure happens before LoadStoredProc returns,
            // and both later uses allow for that.
            IUltraDbCommand command = null;

            try
            {
                // The delegate's return value becomes this method's return value. The query,
                // logging and null handling all run inside it so that ExecuteCode wraps the whole
                // step.
                return this.ExecuteCode(() =>
                {
                    // If ExecuteCode invokes the delegate more than once, this check makes later
                    // runs reuse the command from the first run instead of creating a second one
                    // that would never be disposed.
                    if (command == null)
                    {
                        command = this.LoadStoredProc("DCDCardFormats_GetListByECDID").WithSqlParam("EcdID", DbType.Int32, EcdID);
                    }

                    // CommandBehavior.SingleResult means only the first result set of the
                    // procedure is read. Any further result sets the procedure emits are ignored.
                    this.ExecuteStoredProc(command, (handler) =>
                    {
                        result = handler.ReadToList<DCDCardFormatByDevice>();
                    }, CommandBehavior.SingleResult);

                    // The whole list is serialized into the debug message along with the parameter
                    // value. The null-conditional keeps logging from throwing when no result was
                    // assigned.
                    logger.LogDebug($"DCDCardFormats_GetListByECDID @EcdID={EcdID}{Environment.NewLine}{result?.ToJson()}");

                    // Guarantees callers never get null. If the callback never assigned result, it
                    // is still null at this point, and the caller receives a new empty list
                    // instead.
                    return result ?? new List<DCDCardFormatByDevice>();
                });
            }
            catch (Exception e)
            {
                // The exception produced by ParseException is what the caller sees, not the
                // original one. The command, which may be null, is passed so the conversion can
                // refer to the procedure that was being run.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Runs on success and on failure, so the command is released even when
                // ParseException's exception propagates.
                command?.Dispose();
            }
        }

        // Asynchronous form of the EcdID lookup with the same procedure, parameter, logging and
        // empty-list rule. The delegate itself runs synchronously and only wraps its result in a
        // completed task. The cancellation token goes to ExecuteCodeAsync and is not handed to
        // ExecuteStoredProc.
        public async Task<IList<DCDCardFormatByDevice>> DCDCardFormats_GetListByECDIDAsync(int? EcdID = null, CancellationToken ct = default)
        {
            IList<DCDCardFormatByDevice> result = null;

            IUltraDbCommand command = null;

            try
            {
                // ConfigureAwait(false) lets the method continue on any thread after the await, so
                // the code after the await must not depend on the caller's synchronization
                // context.
                return await this.ExecuteCodeAsync(() =>
                {
                    if (command == null)
                    {
                        // Built once, as in the synchronous form, so a repeated delegate call
                        // reuses the same command.
                        command = this.LoadStoredProc("DCDCardFormats_GetListByECDID").WithSqlParam("EcdID", DbType.Int32, EcdID);
                    }

                    this.ExecuteStoredProc(command, (handler) =>
                    {
                        result = handler.ReadToList<DCDCardFormatByDevice>();
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug($"DCDCardFormats_GetListByECDID @EcdID={EcdID}{Environment.NewLine}{result?.ToJson()}");

                    // Task.FromResult satisfies the task-returning delegate that ExecuteCodeAsync
                    // expects, without adding a real asynchronous step.
                    return Task.FromResult(result ?? new List<DCDCardFormatByDevice>());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposal is awaited inside finally, so the returned task does not complete until
                // the command has been released, whether the call succeeded or failed.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        // Same flow as the EcdID lookup, but it calls DCDCardFormats_GetListByECUID with an EcuID
        // parameter. A null EcuID is passed through unchanged, and an empty result still comes
        // back as an empty list, never null.
        public IList<DCDCardFormatByDevice> DCDCardFormats_GetListByECUID(int? EcuID = null)
        {
            IList<DCDCardFormatByDevice> result = null;

            IUltraDbCommand command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        // The parameter name EcuID must match the procedure's parameter, and it is
                        // bound explicitly as Int32 so a null value still carries a type.
                        command = this.LoadStoredProc("DCDCardFormats_GetListByECUID").WithSqlParam("EcuID", DbType.Int32, EcuID);
                    }

                    this.ExecuteStoredProc(command, (handler) =>
                    {
                        result = handler.ReadToList<DCDCardFormatByDevice>();
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug($"DCDCardFormats_GetListByECUID @EcuID={EcuID}{Environment.NewLine}{result?.ToJson()}");

                    // As in the EcdID form, a result that was never assigned is replaced with an
                    // empty list before returning.
                    return result ?? new List<DCDCardFormatByDevice>();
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

        // Asynchronous counterpart of the EcuID lookup. It follows the same steps as the
        // asynchronous EcdID form, including awaited disposal in finally and passing the token
        // only to ExecuteCodeAsync.
        public async Task<IList<DCDCardFormatByDevice>> DCDCardFormats_GetListByECUIDAsync(int? EcuID = null, CancellationToken ct = default)
        {
            IList<DCDCardFormatByDevice> result = null;

            IUltraDbCommand command = null;

            try
            {
                return await this.ExecuteCodeAsync(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("DCDCardFormats_GetListByECUID").WithSqlParam("EcuID", DbType.Int32, EcuID);
                    }

                    this.ExecuteStoredProc(command, (handler) =>
                    {
                        result = handler.ReadToList<DCDCardFormatByDevice>();
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug($"DCDCardFormats_GetListByECUID @EcuID={EcuID}{Environment.NewLine}{result?.ToJson()}");

                    // Wraps the list, or an empty list when nothing was read, in a completed task
                    // for ExecuteCodeAsync.
                    return Task.FromResult(result ?? new List<DCDCardFormatByDevice>());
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

        // Returns the single DCDCardsMapCount row produced by DCDCardsMap_GetCount for a site and
        // an object of a given type. Unlike the list methods, this one returns null when the
        // procedure yields no row.
        public DCDCardsMapCount DCDCardsMap_GetCount(int SiteID, int ObjectID, ObjectType ObjectTypeID)
        {
            IList<DCDCardsMapCount> result = null;

            IUltraDbCommand command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        // Unlike the list methods, these parameters are bound without an explicit
                        // DbType, so the parameter type is whatever WithSqlParam derives from the
                        // value. ObjectTypeID is passed as the enum value itself.
                        command = this.LoadStoredProc("DCDCardsMap_GetCount")
                            .WithSqlParam("SiteID", SiteID)
                            .WithSqlParam("ObjectID", ObjectID)
                            .WithSqlParam("ObjectTypeID", ObjectTypeID);
                    }

                    // CommandBehavior.SingleRow tells the data provider that only one row is
                    // wanted. ReadToList still returns a list, which is reduced to one item below.
                    this.ExecuteStoredProc(command, (handler) =>
                    {
                        result = handler.ReadToList<DCDCardsMapCount>();
                    }, CommandBehavior.SingleRow);

                    // Takes the first mapped row. With zero rows, or with no result assigned, item
                    // is null. If two rows were read, only the first is kept.
                    DCDCardsMapCount item = result?.FirstOrDefault();

                    logger.LogDebug($"DCDCardsMap_GetCount @SiteID={SiteID}&ObjectID={ObjectID}&ObjectTypeID={ObjectTypeID}{Environment.NewLine}{item?.ToJson()}");

                    // A null item is returned as null. Callers must check for it, because there is
                    // no empty-object fallback here.
                    return item;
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

        // Asynchronous form of the count lookup with the same parameters and SingleRow reading.
        // The token is used only by ExecuteCodeAsync.
        public async Task<DCDCardsMapCount> DCDCardsMap_GetCountAsync(int SiteID, int ObjectID, ObjectType ObjectTypeID, CancellationToken ct = default)
        {
            IList<DCDCardsMapCount> result = null;

            IUltraDbCommand command = null;

            try
            {
                return await this.ExecuteCodeAsync(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("DCDCardsMap_GetCount")
                            .WithSqlParam("SiteID", SiteID)
                            .WithSqlParam("ObjectID", ObjectID)
                            .WithSqlParam("ObjectTypeID", ObjectTypeID);
                    }

                    this.ExecuteStoredProc(command, (handler) =>
                    {
                        result = handler.ReadToList<DCDCardsMapCount>();
                    }, CommandBehavior.SingleRow);

                    DCDCardsMapCount item = result?.FirstOrDefault();

                    logger.LogDebug($"DCDCardsMap_GetCount @SiteID={SiteID}&ObjectID={ObjectID}&ObjectTypeID={ObjectTypeID}{Environment.NewLine}{item?.ToJson()}");

                    // Wraps the first row, or null, in a completed task. The awaiting caller can
                    // therefore still receive null.
                    return Task.FromResult(item);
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

        // Calls DCDCardsMap_GetInvalidList for one site and, like the count lookup, returns only
        // the first row mapped as DCDCardsMapCount, or null when there is none. SiteID is bound
        // explicitly as Int32, so it is always a non-null value.
        public DCDCardsMapCount DCDCardsMap_GetInvalidList(int SiteID)
        {
            IList<DCDCardsMapCount> result = null;

            IUltraDbCommand command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("DCDCardsMap_GetInvalidList").WithSqlParam("SiteID", DbType.Int32, SiteID);
                    }

                    // SingleRow reading means only one row is expected from this procedure, even
                    // though its name refers to a list.
                    this.ExecuteStoredProc(command, (handler) =>
                    {
                        result = handler.ReadToList<DCDCardsMapCount>();
                    }, CommandBehavior.SingleRow);

                    // Any rows after the first are dropped. For example, if two rows were
                    // returned, the second is discarded before logging and returning.
                    DCDCardsMapCount item = result?.FirstOrDefault();

                    logger.LogDebug($"DCDCardsMap_GetInvalidList @SiteID={SiteID}{Environment.NewLine}{item?.ToJson()}");

                    return item;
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

        // Asynchronous form of the invalid-list lookup. It returns the first row or null in a task
        // and disposes the command asynchronously in finally.
        public async Task<DCDCardsMapCount> DCDCardsMap_GetInvalidListAsync(int SiteID, CancellationToken ct = default)
        {
            IList<DCDCardsMapCount> result = null;

            IUltraDbCommand command = null;

            try
            {
                return await this.ExecuteCodeAsync(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("DCDCardsMap_GetInvalidList").WithSqlParam("SiteID", DbType.Int32, SiteID);
                    }

                    this.ExecuteStoredProc(command, (handler) =>
                    {
                        result = handler.ReadToList<DCDCardsMapCount>();
                    }, CommandBehavior.SingleRow);

                    DCDCardsMapCount item = result?.FirstOrDefault();

                    logger.LogDebug($"DCDCardsMap_GetInvalidList @SiteID={SiteID}{Environment.NewLine}{item?.ToJson()}");

                    // Passes the single item, or null, through a completed task so the delegate
                    // fits ExecuteCodeAsync's task-returning signature.
                    return Task.FromResult(item);
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Same guard as the other asynchronous methods. The command is null only when
                // creating it failed, and then there is nothing to dispose.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
