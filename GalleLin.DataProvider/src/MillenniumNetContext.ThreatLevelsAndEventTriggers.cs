/*
 * Runs the threat-level and threat-level event-trigger stored procedures for the database context:
 * adding and deleting triggers, checking a card, reading the current level, listing levels and
 * updating one. Every method follows the same pattern. A command variable is declared outside the
 * try, the command is built with LoadStoredProc and WithSqlParam inside the delegate given to
 * ExecuteCode or ExecuteCodeAsync, and rows are read through the handler callback. Any exception
 * is replaced by the one ExecutionExceptionHelper.ParseException builds from the command, and the
 * command is disposed in finally. Each synchronous method has an asynchronous twin with the same
 * procedure and parameters that threads the cancellation token into ExecuteCodeAsync.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using GalleLin.DataProvider.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Text.Json.Serialization;
using GalleLin.DataProvider.Extensions;
using GalleLin.Common;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet, ICustomerDatabase, ICommonDb, IGetDbConnection,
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
        // Calls ThreatLevelEventTrigger_Add with the trigger's EventID and CommandID and writes
        // the rows the procedure returns back into the same trigger object. The caller sees any
        // values the procedure produces, such as generated fields, on the argument it passed in.
        // Nothing is returned.
        public async Task ThreatLevelEventTriggers_AddAsync(ThreatLevelEventTrigger threatLevelEventTrigger, CancellationToken ct = default)
        {
            // Declared outside the try so that catch and finally can reach it. It stays null if
            // the failure happens before LoadStoredProc returns, which is why the dispose in
            // finally is guarded and why ParseException may receive a null command.
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () => {
                    // Load options are derived from the trigger instance and handed to
                    // LoadStoredProc together with withReturn set to false.
                    var loadOptions = StoredProcExtensions.GetLoadOptions(threatLevelEventTrigger);
                    // Plain assignment rather than ??=, so if the delegate runs more than once, a
                    // new command is built on each run and only the last one is disposed in
                    // finally.
                    command = this.LoadStoredProc("ThreatLevelEventTrigger_Add", false, loadOptions)
                                    .WithSqlParam("EventID", System.Data.DbType.Int32, threatLevelEventTrigger.EventID)
                                    .WithSqlParam("CommandID", System.Data.DbType.Int32, threatLevelEventTrigger.CommandID);

                    await command.ExecuteStoredProcAsync((handler) => {
                        // The list that ReadToList returns is discarded. Its callback calls
                        // Populate on the argument for each row read, so the result lives only in
                        // threatLevelEventTrigger.
                        handler.ReadToList<ThreatLevelEventTrigger>(r => threatLevelEventTrigger.Populate(r));
                    });
                }, ct: ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The caller never sees the raw exception; it receives whatever ParseException
                // builds from the command, the original error and this context's logger. The
                // method rethrows it with throw, so the stack trace starts here.
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                // DisposeAsync is awaited inside finally so the command is released on success,
                // failure and cancellation alike.
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        // Calls ThreatLevelEventTrigger_Delete without adding any SQL parameters. Only the load
        // options derived from the trigger reach LoadStoredProc, and with the default argument
        // GetLoadOptions receives null.
        public async Task ThreatLevelEventTriggers_DeleteAsync(ThreatLevelEventTrigger threatLevelEventTrigger = null, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () => {
                    var loadOptions = StoredProcExtensions.GetLoadOptions(threatLevelEventTrigger);
                    command = this.LoadStoredProc("ThreatLevelEventTrigger_Delete", false, loadOptions);

                    // Run without a handler, so no rows are read and nothing comes back to the
                    // caller.
                    await command.ExecuteStoredProcAsync();
                }, ct: ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }


        // Looks up a card's threat-level status by encoded number and facility code and returns
        // the single matching ThreatLevelCheckCard, or null. Both arguments are optional; a null
        // value is passed to WithSqlParam as it is rather than omitted.
        public ThreatLevelCheckCard ThreatLevels_CheckCard(long? EncodedCardNumber = default, short? FacilityCode = default)
        {
            // Captured by the delegate so that the handler callback can fill it and the return
            // statement can read it afterwards.
            IList<ThreatLevelCheckCard> result = default;
            IUltraDbCommand command = default;
            try
            {
                return this.ExecuteCode(() => {
                    // Because ??= keeps an existing command, the command built on the first run is
                    // reused without re-adding its parameters if ExecuteCode invokes the delegate
                    // again.
                    command ??= this.LoadStoredProc("ThreatLevels_CheckCard")
                        .WithSqlParam("EncodedCardNumber", System.Data.DbType.Int64, EncodedCardNumber)
						.WithSqlParam("FacilityCode", System.Data.DbType.Int16, FacilityCode);

                    // SingleRow tells the ADO.NET provider that only one row is expected. The list
                    // is still checked for count afterwards.
                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<ThreatLevelCheckCard>();
                    }, System.Data.CommandBehavior.SingleRow);

                    // The debug entry records both parameters and the rows read, serialized with
                    // ToJson. A null result logs as an empty string.
                    this.logger.LogDebug($@"ThreatLevels_CheckCard @EncodedCardNumber={EncodedCardNumber?.ToString()
							}, @FacilityCode={FacilityCode?.ToString()
							}{Environment.NewLine}{result?.ToJson()}");

					// Exactly one row yields that row; anything else yields null. For example,
					// zero rows gives Count 0 and therefore null, and a null list makes
					// result?.Count null, so null == 1 is false and the method also returns null.
					return result?.Count == 1 ? result[0] : default; });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                // The synchronous path disposes with Dispose; the ?. skips it when LoadStoredProc
                // never assigned the command.
                command?.Dispose();
            }
        }

		// Asynchronous twin of ThreatLevels_CheckCard: same procedure, parameters, SingleRow hint
		// and single-row rule, with ct forwarded to ExecuteCodeAsync.
		public async Task<ThreatLevelCheckCard> ThreatLevels_CheckCardAsync(long? EncodedCardNumber = default, short? FacilityCode = default, CancellationToken ct = default)
		{
			IList<ThreatLevelCheckCard> result = default;
            IUltraDbCommand command = default;
            try
            {
                return await this.ExecuteCodeAsync(async () => {
                    command ??= this.LoadStoredProc("ThreatLevels_CheckCard")
                        .WithSqlParam("EncodedCardNumber", System.Data.DbType.Int64, EncodedCardNumber)
						.WithSqlParam("FacilityCode", System.Data.DbType.Int16, FacilityCode);

                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<ThreatLevelCheckCard>();
                    }, System.Data.CommandBehavior.SingleRow);

                    this.logger.LogDebug($@"ThreatLevels_CheckCard @EncodedCardNumber={EncodedCardNumber?.ToString()
							}{Environment.NewLine}{result?.ToJson()}");

					// Same rule as the synchronous version: only a result list with exactly one
					// element returns a value, otherwise the default null.
					return result?.Count == 1 ? result[0] : default; }, ct: ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
		}


        // Reads the one current threat level through ThreatLevels_GetCurrent, which takes no
        // parameters.
        public ThreatLevelCurrent ThreatLevels_GetCurrent()
        {
            IList<ThreatLevelCurrent> result = default;
            IUltraDbCommand command = default;
            try
            {
                return this.ExecuteCode(() => {
                    // No load options are passed, so LoadStoredProc uses its defaults for this
                    // procedure.
                    command ??= this.LoadStoredProc("ThreatLevels_GetCurrent");

                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<ThreatLevelCurrent>();
                    }, System.Data.CommandBehavior.SingleRow);

                    this.logger.LogDebug($@"ThreatLevels_GetCurrent {Environment.NewLine}{result?.ToJson()}");

					// No count check here. An empty list makes the indexer throw and a null list
					// throws on access; either way the catch turns the error into ParseException's
					// result instead of returning null.
					return result[0]; });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

		// Asynchronous twin of ThreatLevels_GetCurrent, with the same result[0] behaviour when no
		// row comes back.
		public async Task<ThreatLevelCurrent> ThreatLevels_GetCurrentAsync(CancellationToken ct = default)
		{
			IList<ThreatLevelCurrent> result = default;
            IUltraDbCommand command = default;
            try
            {
                return await this.ExecuteCodeAsync(async () => {
                    command ??= this.LoadStoredProc("ThreatLevels_GetCurrent");

                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<ThreatLevelCurrent>();
                    }, System.Data.CommandBehavior.SingleRow);

                    this.logger.LogDebug($@"ThreatLevels_GetCurrent {Environment.NewLine}{result?.ToJson()}");

					// The awaited delegate's return value becomes the task result, so an empty
					// read surfaces as a faulted task carrying ParseException's exception.
					return result[0]; }, ct: ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
		}


        // Lists threat levels through ThreatLevels_GetList. With an ID, that level is requested;
        // with the default null, the parameter is sent as null. The whole list is returned,
        // possibly empty or null depending on what ReadToList produces.
        public IList<ThreatLevelCurrent> ThreatLevels_GetList(ThreatLevel? ID = default)
        {
            IList<ThreatLevelCurrent> result = default;
            IUltraDbCommand command = default;
            try
            {
                return this.ExecuteCode(() => {
                    // GetLoadOptions receives the nullable enum itself, so a null ID and a set ID
                    // may yield different options.
                    var loadOptions = StoredProcExtensions.GetLoadOptions(ID);
                    // The enum is sent as DbType.Byte, so its underlying value has to fit in one
                    // byte for the parameter to hold it.
                    command ??= this.LoadStoredProc("ThreatLevels_GetList", withReturn: false, loadOptions)
                        .WithSqlParam("ID", System.Data.DbType.Byte, ID);

                    command.ExecuteStoredProc((handler) =>
                    {
                        // When ID is set, ReadToList gets a delegate that returns ID.ToString()
                        // for every row, for example the enum member's name, regardless of the
                        // row's contents. When ID is null, no delegate is passed at all.
                        result = handler.ReadToList<ThreatLevelCurrent>(ID != null ? (r) => ID.ToString() : default);
                    }, System.Data.CommandBehavior.SequentialAccess );

                    this.logger.LogDebug($@"ThreatLevels_GetList @ID={ID?.ToString()
							}{Environment.NewLine}{result?.ToJson()}");

					return result; });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        // Asynchronous twin of ThreatLevels_GetList, with the same ID handling, byte parameter and
        // sequential read.
        public async Task<IList<ThreatLevelCurrent>> ThreatLevels_GetListAsync(ThreatLevel? ID = default, CancellationToken ct = default)
        {
            IList<ThreatLevelCurrent> result = default;
            IUltraDbCommand command = default;
            try
            {
                return await this.ExecuteCodeAsync(async () => {
                    var loadOptions = StoredProcExtensions.GetLoadOptions(ID);
                    command ??= this.LoadStoredProc("ThreatLevels_GetList", withReturn: false, loadOptions)
                        .WithSqlParam("ID", System.Data.DbType.Byte, ID);

                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<ThreatLevelCurrent>(ID != null ? (r) => ID.ToString() : default);
                    }, System.Data.CommandBehavior.SequentialAccess );

                    this.logger.LogDebug($@"ThreatLevels_GetList @ID={ID?.ToString()
							}{Environment.NewLine}{result?.ToJson()}");

					return result; }, ct: ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }


        // Updates one threat level by ID and can set its LogoffAll and IsCurrent flags. Either
        // flag left null is passed to the procedure as null, and the method returns nothing.
        public void ThreatLevels_Update(
			ThreatLevel ID, 
			bool? LogoffAll = default, 
			bool? IsCurrent = default)
		{
            IUltraDbCommand command = default;
            try
            {
                this.ExecuteCode(() => {
                    command ??= this.LoadStoredProc("ThreatLevels_Update")
                        .WithSqlParam("ID", System.Data.DbType.Byte, ID)
            				.WithSqlParam("LogoffAll", System.Data.DbType.Boolean, LogoffAll)
            				.WithSqlParam("IsCurrent", System.Data.DbType.Boolean, IsCurrent);

                    // Logged before execution, so the attempted call and its arguments are
                    // recorded even when the procedure fails. ID is non-nullable and can be
                    // formatted without ?.
                    this.logger.LogDebug($@"ThreatLevels_Update @ID={ID.ToString()
							}, @LogoffAll={LogoffAll?.ToString()
							}, @IsCurrent={IsCurrent?.ToString()
							}{Environment.NewLine}");

					// Executed without a handler, so any rows the procedure returns are ignored.
					command.ExecuteStoredProc();
           }); }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        // Asynchronous twin of ThreatLevels_Update, with the same parameters, the same logging
        // ahead of execution and ct forwarded to ExecuteCodeAsync.
        public async Task ThreatLevels_UpdateAsync(
			ThreatLevel ID, 
			bool? LogoffAll = default, 
			bool? IsCurrent = default, 
			CancellationToken ct = default)
		{
            IUltraDbCommand command = default;
            try
            {
                await this.ExecuteCodeAsync(async () => {
                    command ??= this.LoadStoredProc("ThreatLevels_Update")
                        .WithSqlParam("ID", System.Data.DbType.Byte, ID)
            				.WithSqlParam("LogoffAll", System.Data.DbType.Boolean, LogoffAll)
            				.WithSqlParam("IsCurrent", System.Data.DbType.Boolean, IsCurrent);

                    this.logger.LogDebug($@"ThreatLevels_Update @ID={ID.ToString()
							}, @LogoffAll={LogoffAll?.ToString()
							}, @IsCurrent={IsCurrent?.ToString()
							}{Environment.NewLine}");

					// Awaiting here keeps the command alive until the procedure finishes, before
					// finally disposes it.
					await command.ExecuteStoredProcAsync();
           }, ct: ct).ConfigureAwait(false); }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
		}

    }
}
