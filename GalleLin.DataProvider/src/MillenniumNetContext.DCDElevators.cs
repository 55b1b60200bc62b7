/*
 * Reads, writes, deletes and validates elevator rows for a DCD controller through stored
 * procedures, with a synchronous and an asynchronous form of most operations. Every method follows
 * the same pattern: it builds an IUltraDbCommand inside a delegate handed to
 * ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync, runs it, and writes a debug log entry.
 * Any exception is replaced by whatever ExecutionExceptionHelper.ParseException builds from the
 * command and the original exception, and the command is disposed in finally. The model's
 * ControllerID is carried to and from the procedures as SiteID.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Attributes;
using GalleLin.Common.Exceptions;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet, 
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
		// Runs DCDElevators_Delete for the given ID and returns nothing, so the caller gets no
		// count of affected rows; a database failure surfaces as the exception produced by
		// ParseException.
		public void DCDElevators_Delete(int ID)
		{
			// Declared outside the try so catch can hand it to ParseException and finally can
			// dispose it; it is still null if the failure happens before LoadStoredProc returns,
			// and then ParseException receives null.
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(this,
					() =>
					{
						// Because of ??=, if the delegate runs more than once the command built on
						// the first run is reused rather than loaded and parameterized again.
						command ??= this.LoadStoredProc("DCDElevators_Delete")
											.WithSqlParam("ID", DbType.Int32, ID);

						command.ExecuteNonQuery();

						logger.LogDebug($"DCDElevators_Delete @ID={ID}");
					});
			}
			catch (Exception ex)
			{
				// Throws the exception ParseException returns rather than rethrowing ex, so
				// callers see that translated exception type.
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				command?.Dispose();
			}
		}

		// Same steps as DCDElevators_Delete; ct goes both to the helper and to
		// ExecuteNonQueryAsync, so cancellation can stop the wait at either level.
		public async Task DCDElevators_DeleteAsync(int ID, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;
			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this,
					async () =>
					{
						command ??= this.LoadStoredProc("DCDElevators_Delete")
											.WithSqlParam("ID", DbType.Int32, ID);

						await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

						logger.LogDebug($"DCDElevators_Delete @ID={ID}");
					}, ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				// DisposeAsync is awaited only when the command was actually created, since the
				// failure may have come before LoadStoredProc.
				if (command is not null)
				{
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}

		// Sends all three filters to DCDElevators_GetList as nullable Int32 parameters, with
		// ControllerID mapped to SiteID; any filtering is done by the procedure. Always returns a
		// list, empty rather than null.
		public IList<DCDElevator> DCDElevators_GetList(int? ID = null, int? OperatorID = null, int? ControllerID = null)
		{
			// Declared outside the delegate so the reader callback can assign it and the later log
			// line and return can see it.
			IList<DCDElevator> result = null;
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this.LoadStoredProc("DCDElevators_GetList")
										.WithSqlParam("ID", DbType.Int32, ID)
										.WithSqlParam("OperatorID", DbType.Int32, OperatorID)
										.WithSqlParam("SiteID", DbType.Int32, ControllerID);

					// SingleResult means only the first result set of the procedure is read.
					command.ExecuteStoredProc((h) =>
					{
						result = h.ReadToList<DCDElevator>((e, r) =>
						{
							// The column is named SiteID, not ControllerID, so it is copied by
							// hand for each row. The (int) unboxing throws if the column holds a
							// database null or a non-int value.
							e.ControllerID = (int)r["SiteID"];
						});
					}, CommandBehavior.SingleResult);

					// The full result list is serialized into the debug log, so the log entry
					// grows with the number of elevators returned.
					logger.LogDebug($"DCDElevators_GetList @ID={ID}, @OperatorID={OperatorID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
					// Falls back to an empty list when the callback never ran or ReadToList gave
					// null, so callers need no null check.
					return result ?? new List<DCDElevator>();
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

		// Mirrors DCDElevators_GetList, awaiting ExecuteStoredProcAsync with ct; the SiteID to
		// ControllerID copy and the empty-list fallback are the same.
		public async Task<IList<DCDElevator>> DCDElevators_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, CancellationToken ct = default)
		{
			IList<DCDElevator> result = null;
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					command ??= this.LoadStoredProc("DCDElevators_GetList")
										.WithSqlParam("ID", DbType.Int32, ID)
										.WithSqlParam("OperatorID", DbType.Int32, OperatorID)
										.WithSqlParam("SiteID", DbType.Int32, ControllerID);

					await command.ExecuteStoredProcAsync((h) =>
					{
						result = h.ReadToList<DCDElevator>((e, r) =>
						{
							e.ControllerID = (int)r["SiteID"];
						});
					}, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

					logger.LogDebug($"DCDElevators_GetListAsync @ID={ID}, @OperatorID={OperatorID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
					return result ?? new List<DCDElevator>();
				}, ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				if (command is not null)
				{
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}

		// Saves the elevator through DCDElevators_Update and then writes the ID the procedure
		// leaves in its InputOutput parameter back into elevator.ID, so the passed object is
		// changed in place.
		public void DCDElevators_Update(DCDElevator elevator)
		{
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(this,
					() =>
					{
						// ID must stay the first parameter because Parameters[0] is read back
						// after execution. SlotType 0 is sent as 27, any other value unchanged. A
						// TimePeriodID of 0 or -5 is sent as null, while 3 is sent as 3. Name is
						// sized to 150, and Updated is stamped with the current UTC time rather
						// than taken from the model. TripleSlotsAsCassette is sent as 1 or 0 while
						// the other flags go as bool.
						command ??= this.LoadStoredProc("DCDElevators_Update")
											.WithSqlParam("ID", DbType.Int32, ParameterDirection.InputOutput, elevator.ID)
											.WithSqlParam("SiteID", DbType.Int32, elevator.ControllerID)
											.WithSqlParam("Name", DbType.String, elevator.Name, p => p.Size = 150)
											.WithSqlParam("Address", DbType.Byte, elevator.Address)
											.WithSqlParam("SlotType", DbType.Int32, elevator.SlotType == 0 ? 27 : elevator.SlotType)
											.WithSqlParam("TripleSlotsAsCassette", DbType.Boolean, elevator.TripleSlotsAsCassette ? 1 : 0)
											.WithSqlParam("EnableRemoteReportCards", DbType.Boolean, elevator.EnableRemoteReportCards)
											.WithSqlParam("RemoteReportCardsEachAlarmCount", DbType.Int32, elevator.RemoteReportCardsEachAlarmCount)
											.WithSqlParam("Updated", DbType.DateTime, DateTime.UtcNow)
											.WithSqlParam("EnableCarCallAction",  DbType.Boolean, elevator.EnableCarCallAction)
											.WithSqlParam("EnableRemoteArm", DbType.Boolean, elevator.EnableRemoteArm)
											.WithSqlParam("BiDirection", DbType.Boolean, elevator.BiDirection)
											.WithSqlParam("ReadCardDisablesArm", DbType.Boolean, elevator.ReadCardDisablesArm)
											.WithSqlParam("TimePeriodID", DbType.Int32, elevator.TimePeriodID <= 0 ? null : elevator.TimePeriodID)
											.WithSqlParam("Rs485Reader", DbType.Boolean, elevator.Rs485Reader);
						// Nothing is returned from the execution itself; the only result used is
						// the output value of the ID parameter.
						command.ExecuteNonQuery();

						// Reads the output value by position. int.Parse on its string form throws
						// if the procedure leaves a database null there, and that exception goes
						// through ParseException.
						if (command.Parameters[0] is IDbDataParameter prm && prm != null)
						{
							elevator.ID = int.Parse(prm.Value.ToString());
						}

						// Logged after the ID write-back, so the serialized object shows the ID as
						// the procedure returned it.
						logger.LogDebug($"DCDElevators_Update{Environment.NewLine}{elevator?.ToJson()}");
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

		// Same parameter list, defaults and ID write-back as DCDElevators_Update, awaited with ct;
		// keep the two parameter lists in step when either changes.
		public async Task DCDElevators_UpdateAsync(DCDElevator elevator, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;
			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this,
					async () =>
					{
						command ??= this.LoadStoredProc("DCDElevators_Update")
											.WithSqlParam("ID", DbType.Int32, ParameterDirection.InputOutput, elevator.ID)
											.WithSqlParam("SiteID", DbType.Int32, elevator.ControllerID)
											.WithSqlParam("Name", DbType.String, elevator.Name, p => p.Size = 150)
											.WithSqlParam("Address", DbType.Byte, elevator.Address)
											.WithSqlParam("SlotType", DbType.Int32, elevator.SlotType == 0 ? 27 : elevator.SlotType)
											.WithSqlParam("TripleSlotsAsCassette", DbType.Boolean, elevator.TripleSlotsAsCassette ? 1 : 0)
											.WithSqlParam("EnableRemoteReportCards", DbType.Boolean, elevator.EnableRemoteReportCards)
											.WithSqlParam("RemoteReportCardsEachAlarmCount", DbType.Int32, elevator.RemoteReportCardsEachAlarmCount)
											.WithSqlParam("Updated", DbType.DateTime, DateTime.UtcNow)
											.WithSqlParam("EnableCarCallAction", DbType.Boolean, elevator.EnableCarCallAction)
											.WithSqlParam("EnableRemoteArm", DbType.Boolean, elevator.EnableRemoteArm)
											.WithSqlParam("BiDirection", DbType.Boolean, elevator.BiDirection)
											.WithSqlParam("ReadCardDisablesArm", DbType.Boolean, elevator.ReadCardDisablesArm)
											.WithSqlParam("TimePeriodID", DbType.Int32, elevator.TimePeriodID <= 0 ? null : elevator.TimePeriodID)
											.WithSqlParam("Rs485Reader", DbType.Boolean, elevator.Rs485Reader);
						await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

						if (command.Parameters[0] is IDbDataParameter prm && prm != null)
						{
							elevator.ID = int.Parse(prm.Value.ToString());
						}

						logger.LogDebug($"DCDElevators_UpdateAsync{Environment.NewLine}{elevator?.ToJson()}");
					}, ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				if (command is not null)
				{
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}

		// Asks DCDElevators_ValidateName about the name (sized to 150) together with an optional
		// ID, and turns the scalar answer into a bool.
		public bool DCDElevators_ValidateName(string Name, int? ID = null)
		{
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this.LoadStoredProc("DCDElevators_ValidateName")
										.WithSqlParam("ID", DbType.Int32, ID)
										.WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
					// Only a scalar equal to 1 yields true. For example, 1 gives true, 0 or 2 give
					// false, and a null scalar becomes 0 through Convert.ToInt32 and gives false.
					var result = 1 == Convert.ToInt32(command.ExecuteScalar());

					logger.LogDebug($"DCDElevators_ValidateName @Name={Name} @ID={ID} {result}");
					return result;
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

		// Async form of DCDElevators_ValidateName, with the same parameters and the same test that
		// the scalar equals 1.
		public async Task<bool> DCDElevators_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					command ??= this.LoadStoredProc("DCDElevators_ValidateName")
										.WithSqlParam("ID", DbType.Int32, ID)
										.WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
					// ExecuteScalarAsync is awaited with ct before Convert.ToInt32, so the same
					// mapping applies: 1 gives true, anything else gives false.
					var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));

					logger.LogDebug($"DCDElevators_ValidateName @Name={Name} @ID={ID} {result}");
					return result;
				}, ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				if (command is not null)
				{
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}

		// Checks an address on one controller by calling DCDElevators_ValidateAddress with ID,
		// SiteID and Address. The Address parameter is typed as Byte, matching the one sent by
		// DCDElevators_Update, so addresses are limited to 0 through 255.
		public bool DCDElevators_ValidateAddress(byte Address, int ControllerID, int? ID = null)
		{
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this.LoadStoredProc("DCDElevators_ValidateAddress")
										.WithSqlParam("ID", DbType.Int32, ID)
										.WithSqlParam("SiteID", DbType.Int32, ControllerID)
										.WithSqlParam("Address", DbType.Byte, Address);
					// As in name validation, true only when the scalar converts to 1; 0, any other
					// number or a null scalar gives false.
					bool result = 1 == Convert.ToInt32(command.ExecuteScalar());

					logger.LogDebug($"DCDElevators_ValidateName @Address={Address}, @ID={ID} @ControllerID={ControllerID} {result}");
					return result;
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
	}
}
