/*
 * Mercury reader records are read, checked, validated, updated and deleted through stored
 * procedures on the shared context. Each public method comes as a synchronous and an asynchronous
 * pair with the same steps. Each one builds its command inside the delegate given to ExecuteCode
 * or ExecuteCodeAsync, binds parameters, runs it, logs a debug line and returns the mapped result.
 * Any exception goes through ExecutionExceptionHelper.ParseException together with the command,
 * and the command is disposed in finally. Updates are handed to MercuryReader extension methods,
 * which receive this context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider {
	public partial class MillenniumNetContext : DbContext,
		IMillenniumNet,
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
		#region -- Mercury Readers deviceGroup --
		
		// Returns one string per row from the first column of the MercuryReaders_CheckDelete
		// result for the given reader ID. When no rows come back, the list is empty, not null.
		public IList<string> MercuryReaders_CheckDelete(int ID) {
			// The list is created outside the delegate so the row callback can append to it and
			// the delegate can return it.
			IList<string> result = new List<string>();
			// The command is declared outside the try block so the catch can hand it to
			// ParseException and the finally can dispose it. It stays null if the failure happens
			// before LoadStoredProc returns.
			IUltraDbCommand command = null;
			try {
				return this.ExecuteCode(() => {
					// Because of ??=, a second run of this delegate reuses the command built on
					// the first run instead of loading and binding a new one.
					command ??= this.LoadStoredProc("MercuryReaders_CheckDelete")
						.WithSqlParam("ID", DbType.Int32, ID)
					;
					// The callback gets a handle over the open reader and drains it row by row
					// until Read returns false.
					command.ExecuteStoredProc((h) => {
						while(h.Reader.Read()) {
							// Only column 0 is read, and the value is cast directly to string.
							result.Add((string)h.Reader[0]);
						}
					});
					// The debug line includes the whole result list serialized as JSON.
					logger.LogDebug($"MercuryReaders_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
					return result;
				});
			} catch (Exception ex) {
				// ParseException receives the command, which may be null, and the original
				// exception. The exception it returns is the one thrown to the caller.
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			} finally {
				// The null-conditional call skips disposal when no command was ever created.
				command?.Dispose();
			}
		}
		
		// Async twin of MercuryReaders_CheckDelete. It reads each value through Get<string>(0)
		// rather than a direct cast, and passes ct to both ExecuteCodeAsync and
		// ExecuteStoredProcAsync.
		public async Task<IList<string>> MercuryReaders_CheckDeleteAsync(int ID, CancellationToken ct = default) {
			IList<string> result = new List<string>();
			IUltraDbCommand command = null;
			try {
				return await this.ExecuteCodeAsync(async () => {
					command ??= this.LoadStoredProc("MercuryReaders_CheckDelete")
						.WithSqlParam("ID", DbType.Int32, ID)
					;
					// ct is passed by name because ExecuteStoredProcAsync takes it as a named
					// optional argument after the callback.
					await command.ExecuteStoredProcAsync((h) => {
						while(h.Reader.Read()) {
							result.Add(h.Reader.Get<string>(0));
						}
					}, ct: ct);
					logger.LogDebug($"MercuryReaders_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
					// This returns the same list instance that the row callback filled.
					return result;
				}, ct).ConfigureAwait(false);
			} catch (Exception ex) {
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			} finally {
				// The explicit null check stands in for ?. because DisposeAsync has to be awaited.
				if (command != null) {
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}
		
		// Runs MercuryReaders_Delete for one ID as a non-query. The affected-row count is not
		// inspected, so nothing here signals whether a row existed.
		public void MercuryReaders_Delete(int ID) {
			IUltraDbCommand command = null;
			try {
				this.ExecuteCode(() => {
					command ??= this.LoadStoredProc("MercuryReaders_Delete")
						.WithSqlParam("ID", DbType.Int32, ID)
					;
					// The return value of ExecuteNonQuery is discarded.
					command.ExecuteNonQuery();
					logger.LogDebug($"MercuryReaders_Delete @ID={ID}");
				});
			} catch (Exception ex) {
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			} finally {
				command?.Dispose();
			}
		}
		
		// Async twin of MercuryReaders_Delete. The cancellation token reaches both the execution
		// wrapper and ExecuteNonQueryAsync.
		public async Task MercuryReaders_DeleteAsync(int ID, CancellationToken ct = default) {
			IUltraDbCommand command = null;
			try {
				await this.ExecuteCodeAsync(async () => {
					command ??= this.LoadStoredProc("MercuryReaders_Delete")
						.WithSqlParam("ID", DbType.Int32, ID)
					;
					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
					logger.LogDebug($"MercuryReaders_Delete @ID={ID}");
				}, ct).ConfigureAwait(false);
			} catch (Exception ex) {
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			} finally {
				if (command != null) {
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}
		
		// Lists readers through MercuryReaders_GetList. All three filters are nullable and are
		// always bound, including null ones, so the procedure decides how a null filter behaves.
		// For example, GetList(ControllerID: 5) binds ID = null, ControllerID = 5 and OperatorID =
		// null.
		public IList<MercuryReader> MercuryReaders_GetList(int? ID = null, int? ControllerID = null, int? OperatorID = null) {
			// Starts as null so that a callback that never assigns it can be told apart from an
			// empty result.
			IList<MercuryReader> result = null;
			IUltraDbCommand command = null;
			try {
				return this.ExecuteCode(() => {
					command ??= this.LoadStoredProc("MercuryReaders_GetList")
						.WithSqlParam("ID", DbType.Int32, ID)
						.WithSqlParam("ControllerID", DbType.Int32, ControllerID)
						.WithSqlParam("OperatorID", DbType.Int32, OperatorID)
					;
					command.ExecuteStoredProc((h) => {
						// ReadToList maps the rows of the open reader into MercuryReader objects.
						result = h.ReadToList<MercuryReader>();
					});
					// The log line repeats all three filter values and the JSON of the list. The
					// ?. keeps it from throwing when result is still null.
					logger.LogDebug($"MercuryReaders_GetList @ID={ID}, @ControllerID={ControllerID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
					// Callers never receive null. A null result becomes a new empty list.
					return result ?? new List<MercuryReader>();
				});
			} catch (Exception ex) {
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			} finally {
				command?.Dispose();
			}
		}
		
		// Async twin of MercuryReaders_GetList with the same parameter binding and the same
		// empty-list fallback. ct flows into both ExecuteCodeAsync and ExecuteStoredProcAsync.
		public async Task<IList<MercuryReader>> MercuryReaders_GetListAsync(int? ID = null, int? ControllerID = null, int? OperatorID = null, CancellationToken ct = default) {
			IList<MercuryReader> result = null;
			IUltraDbCommand command = null;
			try {
				return await this.ExecuteCodeAsync(async () => {
					command ??= this.LoadStoredProc("MercuryReaders_GetList")
						.WithSqlParam("ID", DbType.Int32, ID)
						.WithSqlParam("ControllerID", DbType.Int32, ControllerID)
						.WithSqlParam("OperatorID", DbType.Int32, OperatorID)
					;
					// The callback stays synchronous even in the async path, because ReadToList is
					// called without await.
					await command.ExecuteStoredProcAsync((h) => {
						result = h.ReadToList<MercuryReader>();
					}, ct: ct);
					logger.LogDebug($"MercuryReaders_GetList @ID={ID}, @ControllerID={ControllerID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
					// As in the synchronous version, a null result is replaced by an empty list
					// before it is returned.
					return result ?? new List<MercuryReader>();
				}, ct).ConfigureAwait(false);
			} catch (Exception ex) {
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			} finally {
				if (command != null) {
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}
		
		// Saving is done by the MercuryReaders_Update extension on the MercuryReader instance,
		// which receives this context. The method adds the execution wrapper and the shared
		// exception translation around that call.
		public void MercuryReaders_Update(MercuryReader Reader) {
			IUltraDbCommand command = null;
			try {
				// The lambda passes the extension call straight to ExecuteCode, so the wrapper
				// applies to the whole update.
				this.ExecuteCode(() => Reader.MercuryReaders_Update(this));
			} catch (Exception ex) {
				// The local command is not assigned anywhere in this method, so what
				// ParseException gets here is whatever that variable holds.
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			} finally {
				command?.Dispose();
			}
		}
		
		// Async twin of MercuryReaders_Update. The token is given both to the extension method and
		// to ExecuteCodeAsync.
		public async Task MercuryReaders_UpdateAsync(MercuryReader Reader, CancellationToken ct = default) {
			IUltraDbCommand command = null;
			try {
				// The lambda returns the extension's Task directly, and ExecuteCodeAsync awaits
				// it.
				await this.ExecuteCodeAsync(() => Reader.MercuryReaders_UpdateAsync(this, ct), ct).ConfigureAwait(false);
			} catch (Exception ex) {
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			} finally {
				if (command != null) {
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}
		
		// Asks MercuryReaders_ValidateAddress whether a reader address, made of controller, model,
		// channel, Sio and number, passes validation. When ID is supplied it is bound as well, and
		// it defaults to null.
		public bool MercuryReaders_ValidateAddress(int ControllerID, MRModel MRModelID, byte Channel, byte Sio, byte Number, int? ID = null) {
			IUltraDbCommand command = null;
			try {
				return this.ExecuteCode(() => {
					// Every argument is bound, including a null ID. MRModelID is cast to short to
					// match the Int16 parameter, and the three address bytes go in as Byte
					// parameters.
					command ??= this.LoadStoredProc("MercuryReaders_ValidateAddress")
						.WithSqlParam("ID", DbType.Int32, ID)
						.WithSqlParam("ControllerID", DbType.Int32, ControllerID)
						.WithSqlParam("MRModelID", DbType.Int16, (short)MRModelID)
						.WithSqlParam("Channel", DbType.Byte, Channel)
						.WithSqlParam("Sio", DbType.Byte, Sio)
						.WithSqlParam("Number", DbType.Byte, Number)
					;
					// Only a scalar equal to 1 yields true. For example, a scalar of 0 gives
					// false, and so does 2. A null scalar converts to 0 through Convert.ToInt32
					// and also gives false.
					var result = 1 == Convert.ToInt32(command.ExecuteScalar());
					logger.LogDebug($"MercuryReaders_ValidateAddress @MRModelID={MRModelID}, @SiteID={ControllerID}, @Channel={Channel}, @Sio={Sio}, @Number={Number}, @ID={ID} {result}");
					// The bool is returned unchanged through ExecuteCode to the caller.
					return result;
				});
			} catch (Exception ex) {
				// Failures are translated the same way as in the other methods, with the command
				// passed along for context.
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			} finally {
				// Disposal runs whether validation succeeded or threw.
				command?.Dispose();
			}
		}
		#endregion
	}
}
