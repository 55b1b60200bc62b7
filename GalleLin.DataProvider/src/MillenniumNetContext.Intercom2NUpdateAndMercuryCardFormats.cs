/*
 * Wraps stored procedures for intercom name checks and download-date updates, and for reading and
 * modifying Mercury card formats, as part of the shared context class. Every method follows one
 * pattern: it builds a stored-procedure command inside a delegate handed to
 * ExecutionExceptionHelper together with this context, runs it, and writes a debug log line. A
 * failure is passed with the command to ParseException and the returned exception is thrown; the
 * command is disposed in finally. Several operations come as a synchronous and an asynchronous
 * pair that call the same procedure with the same parameters.
 */
using Microsoft.EntityFrameworkCore;
using System.Data;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.Schedules;


namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet, ICustomerDatabase, ICommonDb, IGetDbConnection, ITenants, IAccessLevelObjects, IAccessLevels, IAccessLevelThreatLevels, IAcknowledgementTemplates, IAlarmAckMessages, IAlarmEventDefinitions, IAlarmSounds, IAssaAbloyAccessLevels, IAssaAbloyCardFormats, IAssaAbloyCardMap, IAssaAbloyControllerMap, IAssaAbloyControllers, IAssaAbloyDeviceMaps, IAssaAbloyDoors, IAssaAbloyMagCardFields, IAssaAbloyReaders, IAssaAbloySchedules, IAssaAbloyTimePeriod, IBioEntryReaders, IBioEntryReaderStatus, IBioEntryReaderTemplates, ICardAccessLevels, ICardFormats, ICardholderCustomFieldDatas, ICardholderCustomFields, ICardholderDropDownEntities, ICardholderFieldNames, ICardholderImages, ICardholders, ICardholderTemplates, ICardholderTenants, ICards, ICardEventExpirations, ICardsViewConfig, ICardsViewCustomFields, ICardsViewLogs, ICCTVCameras, ICCTVSettings, ICustomerOptions, IDCDAccessLevelsMaps, IDCDCardFormats, IDCDCardsOnControllers, IDCDDeviceMaps, IDCDDoorAlarms, IDCDDoorCardFormats, IDCDDoorEvents, IDCDDoorRelayActiveAlarms, IDCDDoors, IDCDElevatorAlarms, IDCDElevatorCarFloors, IDCDElevatorCars, IDCDElevatorEvents, IDCDElevators, IDCDFloors, IDCDHolidaysMap, IDCDRcdRelayDevices, IDCDRcdRelayEvents, IDCDRcdRelays, IDCDRcds, IDCDSiteEvents, IDCDSites, IDCDTimePeriodsMap, IDCDTimePeriodVacations, IDMPAreaReaders, IDMPAreas, IDMPDeviceMap, IDMPPanels, IDMPZones, IEventCategories, IEventTypes, IExTasks, IFavoriteDevices, IFloorMapItemImages, IFloorMapItems, IFloorMaps, IGroupObjects, IGroups, IHolidayInHolidayLists, IHolidays, IHotCommands, IImageVerificationDoors, IOperatorLevelRights, IObjects, IObjectStatuses, IOperatorCommandResult, IOperatorEventFilter, IOperatorEventFilterDetails, IOperatorImageVerificationSettings, IOperatorDeviceTokens, IOperatorLevels, IOperators, IOperatorTenants, IRebuldIndexes, IReports, IRMSCardholders, IRoutingTemplates, IRoutingTemplatesTargets, ISaltoAuditEvent, ISaltoCardMaps, ISaltoControllers, ISaltoDeviceMap, ISaltoDoors, ISaltoEncoders, ISaltoTimePeriods, IScheduleDevices, IScheduleParameters, ISchedules, ISchedulesGrouped, IThreatLevelAlarmCards, IThreatLevelCommands, IThreatLevels, ITimePeriodItemDays, ITimePeriodItemHolidays, ITimePeriodItems, ITimePeriods, ITimePeriodTenants, IVingCardControllers, IVingCardDeviceMaps, IVingCardDoors, IVingCardEncoders, IVingCardLastAlarmTime, IVingCardsMap, IFenrivexDoorsByCard, IUMC, IDashboard, IDashboardCards, IHotCommandGroups, IHotCommandGroupItems, IReportsScheduled, IAlarmEventDefinitionHotCommands, IDCDAccessLevelObjectsMap, IDCDCardAccessLevelsMap, IDCDCardDownloadDate, IDCDCardsRefreshTime, IDCDCardsMap, IVisitorsBlocked, IThreatLevelEventTriggers, IDCDSiteElevatorCardFormats, ICardholderParking, IParkingGates, IOperatorLevelReportAllowed, IAutoImportConfig, IAutoImportFieldsConfig, ICCTVFaceRecCardholders, ICCTVFaceRecCameras, ICardholderCars, IVisitorTenants, IEventColors, IEventColorsDetails, IIntercom2N, IMobileLockOneConfiguration, IMobileLockOneGateways, IMobileLockOneControllers, IMobileLockOneLocks, IMobileLockOneCardholders, IMobileLockOneCardMap, IMobileLockOneEKeyMap, IMobileLockOneTimePeriod, ITableauReport, IMercuryCardFormats, IMercuryCardsOnControllers, IMercuryControllers, IMercuryControllerTypes, IMercuryDeviceMap, IMercuryDoors, IMercuryElevatorFloors, IMercuryElevators, IMercuryFloor, IMercuryInputOutputLinks, IMercuryInputs, IMercuryOutputs, IMercuryReaderCardFormats, IMercuryReaders, IMercuryReaderTechnologies, IMercuryRegionReaders, IMercuryRegions, IMercurySetting, IActiveCards, IDahuaCamera, ILanlatoConfiguration, ILanlatoHubs, ILanlatoLocks, IDataChart
{
	/// <summary>
	/// Validates there are no such records with the same Name but different ID.
	/// </summary>
	/// <returns>True if doesn't exist the Name.</returns>
	public async Task<bool> Intercom2N_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
	{
		// Declared outside the try so that catch can pass it to ParseException and finally can
		// dispose it; it stays null if the failure happens before the command is built.
		IUltraDbCommand? command = null;
		try
		{
			// The helper receives this context and the delegate, and its result is what the method
			// returns.
			return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
			{
				// The ??= builds and parameterises the command only on the first run of the
				// delegate, so any later run of the same delegate reuses it instead of creating a
				// second command that finally would never dispose. A null ID is passed through as
				// the ID parameter, which covers a check for a new record.
				command ??= this
					 .LoadStoredProc("Intercom2N_ValidateName")
					 .WithSqlParam("ID", DbType.Int32, ID)
					 .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
				// Only a scalar that converts to exactly 1 counts as valid: a result of 1 gives
				// true, while 0 or any other number gives false.
				var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
				logger.LogDebug($"Intercom2N_ValidateName @Name={Name} @ID={ID} {result}");
				return result;
			}, ct).ConfigureAwait(false);
		}
		catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
		finally
		{
			// Runs on success and on failure alike, and skips disposal when the command was never
			// created.
			if (null != command) await command.DisposeAsync().ConfigureAwait(false);
		}
	}

	/// <summary>
	/// Updates downloaded date from endpoint device.
	/// </summary>
	/// <param name="DownloadDate">Download date.</param>
	public void Intercom2N_UpdateDownloadDate(int ID, DateTime DownloadDate)
	{
		// Same lifetime rule as in the async name check: visible to catch and finally, null until
		// the delegate builds it.
		IUltraDbCommand? command = null;
		try
		{
			ExecutionExceptionHelper.ExecuteCode(this, () =>
			{
				// Calls the general Intercom2N_Update procedure with only ID and DownloadDate, so
				// this method sets nothing beyond the download date that the procedure receives.
				command ??= this
					.LoadStoredProc("Intercom2N_Update")
					.WithSqlParam("ID", DbType.Int32, ID)
					.WithSqlParam("DownloadDate", DbType.DateTime, DownloadDate);
				// The affected-row count is discarded, so an ID that matches no row is not
				// reported as an error here.
				command.ExecuteNonQuery();
				logger.LogDebug($"Intercom2N_Update @ID={ID}, @DownloadDate={DownloadDate}");
			});
		}
		catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
		finally { command?.Dispose(); }
	}

	// Asynchronous twin of Intercom2N_UpdateDownloadDate, with the same procedure and parameters;
	// it passes ct to both the helper and the command and disposes through DisposeAsync.
	public async Task Intercom2N_UpdateDownloadDateAsync(int ID, DateTime DownloadDate, CancellationToken ct = default)
	{
		IUltraDbCommand? command = null;
		try
		{
			await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
			{
				command ??= this
					.LoadStoredProc("Intercom2N_Update")
					.WithSqlParam("ID", DbType.Int32, ID)
					.WithSqlParam("DownloadDate", DbType.DateTime, DownloadDate);
				await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
				logger.LogDebug($"Intercom2N_Update @ID={ID}, @DownloadDate={DownloadDate}");
			}, ct).ConfigureAwait(false);
		}
		catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
		finally { if (null != command) await command.DisposeAsync().ConfigureAwait(false); }
	}
	// Reads Mercury card formats through MercuryCardFormats_GetList, with ID sent as CardFormatID;
	// a null ID is sent as it stands.
	public IList<MercuryCardFormat> MercuryCardFormats_GetList(int? ID = null)
	{
		// Captured by the reader callback below, so it remains null if the callback never assigns
		// it.
		IList<MercuryCardFormat>? result = null;
		IUltraDbCommand? command = null;
		try
		{
			return ExecutionExceptionHelper.ExecuteCode(this, () =>
			{
				command ??= this
					.LoadStoredProc("MercuryCardFormats_GetList")
					.WithSqlParam("CardFormatID", DbType.Int32, ID);
				// The callback fills result from the reader, and SingleResult asks the provider
				// for just the first result set.
				command.ExecuteStoredProc(h => result = h.ReadToList<MercuryCardFormat>(null), CommandBehavior.SingleResult);
				// The whole list is serialised to JSON in the debug message, so its size grows
				// with the number of formats returned.
				logger.LogDebug($"MercuryCardFormats_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
				// Callers never receive null: a callback that did not run gives an empty list.
				return result ?? new List<MercuryCardFormat>();
			});
		}
		catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
		finally { command?.Dispose(); }
	}

	// Asynchronous twin of MercuryCardFormats_GetList, with the same procedure, parameter and
	// empty-list fallback, plus cancellation through ct.
	public async Task<IList<MercuryCardFormat>> MercuryCardFormats_GetListAsync(int? ID = null, CancellationToken ct = default)
	{
		IList<MercuryCardFormat>? result = null;
		IUltraDbCommand? command = null;
		try
		{
			return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
			{
				command ??= this
					.LoadStoredProc("MercuryCardFormats_GetList")
					.WithSqlParam("CardFormatID", DbType.Int32, ID);
				// Same single-result read as the synchronous version, with ct passed on to the
				// command call.
				await command.ExecuteStoredProcAsync(h => result = h.ReadToList<MercuryCardFormat>(null), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
				logger.LogDebug($"MercuryCardFormats_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
				return result ?? new List<MercuryCardFormat>();
			}, ct).ConfigureAwait(false);
		}
		catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
		finally { if (null != command) await command.DisposeAsync().ConfigureAwait(false); }
	}
	// Writes every layout field of CardFormat through MercuryCardFormats_Modify, keyed by
	// CardFormat.ID; the method name and the procedure name differ.
	public void MercuryCardFormats_Update(MercuryCardFormat CardFormat)
	{
		IUltraDbCommand? command = null;
		try
		{
			ExecutionExceptionHelper.ExecuteCode(this, () =>
			{
				// FacilityCode is sent as Int16 and every other layout value as Byte, so each
				// property value has to fit the DbType it is bound to; each property goes to the
				// parameter of the same name, with ID sent as CardFormatID.
				command ??= this
						  .LoadStoredProc("MercuryCardFormats_Modify")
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
				// As with the download-date update, the row count is not checked, so an unknown ID
				// ends without an error.
				command.ExecuteNonQuery();
				// Only the ID is logged, not the field values that were sent.
				logger.LogDebug($"MercuryCardFormats_Modify @ID={CardFormat.ID}");
			});
		}
		catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
		finally { command?.Dispose(); }
	}
}
