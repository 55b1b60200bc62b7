/*
 * Routing templates are stored and read through stored procedures. Each method builds its command
 * with LoadStoredProc and WithSqlParam, runs it inside ExecutionExceptionHelper.ExecuteCode or
 * ExecuteCodeAsync, logs the call at debug level and disposes the command in finally. On failure
 * the command and the exception go to ParseException, and the exception it returns is thrown.
 * Commands are built inside the delegate behind a null check, so if the helper runs the delegate
 * again it reuses the command it already built. Sync and async pairs use the same procedure names
 * and parameters.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Gallelin.Common.SafeHandlers;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Views;
using Microsoft.EntityFrameworkCore.Storage;
using FENRIVEX.APIMobile.Models.MobileLock;
using static GalleLin.DataProvider.Extensions.EFExtensions;
using GalleLin.Transfer.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
	/// <summary>
	/// Database provider for Millennium.Net DB
	/// </summary>
	public partial class MillenniumNetContext : DbContext, 
		IMillenniumNet, ICustomerDatabase, ICommonDb, IGetDbConnection, ITenants, IAccessLevelObjects, IAccessLevels, IAccessLevelThreatLevels, 
		IAcknowledgementTemplates, IAlarmAckMessages, IAlarmEventDefinitions, IAlarmSounds, IAssaAbloyAccessLevels, IAssaAbloyCardFormats, 
		IAssaAbloyCardMap, IAssaAbloyControllerMap, IAssaAbloyControllers, IAssaAbloyDeviceMaps, IAssaAbloyDoors, IAssaAbloyMagCardFields, 
		IAssaAbloyReaders, IAssaAbloySchedules, IAssaAbloyTimePeriod, IBioEntryReaders, IBioEntryReaderStatus, IBioEntryReaderTemplates, 
		ICardAccessLevels, ICardFormats, ICardholderCustomFieldDatas, ICardholderCustomFields, ICardholderDropDownEntities, ICardholderFieldNames, 
		ICardholderImages, ICardholders, ICardholderTemplates, ICardholderTenants, ICards, ICardEventExpirations, ICardsViewConfig, ICardsViewCustomFields, 
		ICardsViewLogs, ICCTVCameras, ICCTVSettings, ICustomerOptions, IDCDAccessLevelsMaps, 
		IDCDCardFormats, IDCDCardsOnControllers, IDCDDeviceMaps, 
		IDCDDoorAlarms, IDCDDoorCardFormats, IDCDDoorEvents, IDCDDoorRelayActiveAlarms, IDCDDoors, IDCDElevatorAlarms, IDCDElevatorCarFloors, IDCDElevatorCars, 
		IDCDElevatorEvents, IDCDElevators, IDCDFloors, IDCDHolidaysMap, IDCDRcdRelayDevices, IDCDRcdRelayEvents, IDCDRcdRelays, IDCDRcds, IDCDSiteEvents, 
		IDCDSites, IDCDTimePeriodsMap, IDCDTimePeriodVacations, IDMPAreaReaders, IDMPAreas, IDMPDeviceMap, IDMPPanels, IDMPZones, IEventCategories, IEventTypes, 
		IExTasks, IFavoriteDevices, IFloorMapItemImages, IFloorMapItems, IFloorMaps, IGroupObjects, IGroups, IHolidayInHolidayLists, IHolidays, IHotCommands, IImageVerificationDoors, 
		IOperatorLevelRights, IObjects, IObjectStatuses, IOperatorCommandResult, IOperatorEventFilter, IOperatorEventFilterDetails, IOperatorImageVerificationSettings, 
		IOperatorDeviceTokens, IOperatorLevels, IOperators, IOperatorTenants, IRebuldIndexes, IReports, IRMSCardholders, IRoutingTemplates, IRoutingTemplatesTargets, 
		ISaltoAuditEvent, ISaltoCardMaps, ISaltoControllers, ISaltoDeviceMap, ISaltoDoors, ISaltoEncoders, ISaltoTimePeriods, IScheduleDevices, IScheduleParameters, 
		ISchedules, ISchedulesGrouped, IThreatLevelAlarmCards, IThreatLevelCommands, IThreatLevels, ITimePeriodItemDays, ITimePeriodItemHolidays, ITimePeriodItems, 
		ITimePeriods, ITimePeriodTenants, IVingCardControllers, IVingCardDeviceMaps, IVingCardDoors, IVingCardEncoders, IVingCardLastAlarmTime, IVingCardsMap, 
		IFenrivexDoorsByCard, IUMC, IDashboard, IDashboardCards, IHotCommandGroups, IHotCommandGroupItems, IReportsScheduled, IAlarmEventDefinitionHotCommands, 
		IDCDAccessLevelObjectsMap, IDCDCardAccessLevelsMap, IDCDCardDownloadDate, IDCDCardsRefreshTime, IDCDCardsMap, IVisitorsBlocked, IThreatLevelEventTriggers, 
		IDCDSiteElevatorCardFormats, ICardholderParking, IParkingGates, IOperatorLevelReportAllowed, IAutoImportConfig, IAutoImportFieldsConfig, 
		ICCTVFaceRecCardholders, ICCTVFaceRecCameras, ICardholderCars, IVisitorTenants, IEventColors, IEventColorsDetails, IIntercom2N, 
		IMobileLockOneConfiguration, IMobileLockOneGateways, IMobileLockOneControllers, IMobileLockOneLocks, IMobileLockOneCardholders, 
		IMobileLockOneCardMap, IMobileLockOneEKeyMap, IMobileLockOneTimePeriod, ITableauReport, IMercuryCardFormats, IMercuryCardsOnControllers, 
		IMercuryControllers, IMercuryControllerTypes, IMercuryDeviceMap, IMercuryDoors, IMercuryElevatorFloors, IMercuryElevators, IMercuryFloor, 
		IMercuryInputOutputLinks, IMercuryInputs, IMercuryOutputs, IMercuryReaderCardFormats, IMercuryReaders, IMercuryReaderTechnologies, IMercuryRegionReaders, 
		IMercuryRegions, IMercurySetting, IActiveCards, IDahuaCamera, ILanlatoConfiguration, ILanlatoHubs, ILanlatoLocks, IDataChart
	{
		// Inserts a template and writes the ID produced by RoutingTemplates_Add back into the
		// caller's object, which is then returned, so the caller's instance and the result are the
		// same object.
		public async Task<RoutingTemplate> RoutingTemplates_AddAsync(RoutingTemplate template, CancellationToken ct = default)
		{
			// Declared outside the try so that catch can hand it to ParseException and finally can
			// dispose it; it stays null if the failure happens before the command is built.
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					// The null check keeps one command across repeated runs of the delegate, so a
					// second run neither builds nor leaks a second command.
					if (command == null)
						command = this.LoadStoredProc("RoutingTemplates_Add")
							.WithSqlParam("Name", DbType.String, template.Name, p => p.Size = 150)
							.WithSqlParam("Description", DbType.String, template.Description, p => p.Size = 150)
							.WithSqlParam("TenantID", DbType.Int32, template.TenantID)
							.WithSqlParam("IsActive", DbType.Boolean, template.IsActive);
					// ExecuteScalarAsync yields the first column of the first row, and the cast
					// unboxes it. A null or non-int value throws here, before the ID is assigned
					// or the log line runs.
					template.ID = (int)(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
					logger.LogDebug($"RoutingTemplates_Add {template.ToJson()}");
					return template;
				}, ct).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				// ParseException builds the exception and this line throws it. The command passed
				// in may be null when loading the procedure itself failed.
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}

		// Collects the first column of every row that RoutingTemplates_CheckDelete returns for the
		// given ID. When there are no rows, the result is an empty list rather than null.
		public IList<string> RoutingTemplates_CheckDelete(int ID)
		{
			// Allocated before the delegate, so rows from every run of the delegate are added to
			// this one list.
			var result = new List<string>();
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					if (command == null)
						command = this.LoadStoredProc("RoutingTemplates_CheckDelete")
							.WithSqlParam("ID", DbType.Int32, ID);
					command.ExecuteStoredProc((h) =>
					{
						// The direct cast throws on a database NULL. The async version uses "as
						// string", which adds a null entry for such a row.
						while (h.Reader.Read())
							result.Add((string)h.Reader[0]);
					}, CommandBehavior.SingleResult);
					logger.LogDebug($"RoutingTemplates_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
					return result;
				});
			}
			catch (Exception e)
			{
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				// The sync path disposes synchronously; the async methods await DisposeAsync
				// instead.
				command?.Dispose();
			}
		}
		// Async counterpart of RoutingTemplates_CheckDelete, with the same procedure and
		// parameter; the token goes to the execution helper.
		public async Task<IList<string>> RoutingTemplates_CheckDeleteAsync(int ID, CancellationToken ct = default)
		{
			var result = new List<string>();
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					if (command == null)
						command = this.LoadStoredProc("RoutingTemplates_CheckDelete")
							.WithSqlParam("ID", DbType.Int32, ID);
					await command.ExecuteStoredProcAsync((h) =>
					{
						// With "as string", a NULL or non-string value becomes a null entry
						// instead of raising an exception.
						while (h.Reader.Read())
							result.Add(h.Reader[0] as string);
					}, CommandBehavior.SingleResult).ConfigureAwait(false);
					logger.LogDebug($"RoutingTemplates_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
					return result;
				}, ct).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}

		// Runs RoutingTemplates_Delete for the ID and reads nothing back, so the caller gets no
		// report of how many rows, if any, were removed.
		public void RoutingTemplates_Delete(int ID)
		{
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					if (command == null)
						command = this.LoadStoredProc("RoutingTemplates_Delete")
							.WithSqlParam("ID", DbType.Int32, ID);
					command.ExecuteNonQuery();
					logger.LogDebug($"RoutingTemplates_Delete @ID={ID}");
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
		// Async counterpart of RoutingTemplates_Delete. The token is passed both to the helper and
		// to ExecuteNonQueryAsync, so cancellation can stop the query itself.
		public async Task RoutingTemplates_DeleteAsync(int ID, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;
			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					if (command == null)
						command = this.LoadStoredProc("RoutingTemplates_Delete")
							.WithSqlParam("ID", DbType.Int32, ID);
					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
					logger.LogDebug($"RoutingTemplates_Delete @ID={ID}");
				}, ct).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}

		// Reads templates through RoutingTemplates_GetList with optional ID and OperatorID
		// filters. Both are passed as nullable values, and how a null filter narrows the result is
		// decided by the procedure.
		public IList<RoutingTemplate> RoutingTemplates_GetList(int? ID = null, int? OperatorID = null)
		{
			// Stays null unless the reader callback runs and assigns it; the return statement
			// below relies on that.
			IList<RoutingTemplate> result = null;
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					if (command == null)
						command = this
							.LoadStoredProc("RoutingTemplates_GetList")
							.WithSqlParam("ID", DbType.Int32, ID)
							.WithSqlParam("OperatorID", DbType.Int32, OperatorID)
							;
					command.ExecuteStoredProc((h) =>
					{
						// Maps the single result set into RoutingTemplate objects in one call,
						// replacing any earlier value, so a repeated run does not add rows twice.
						result = h.ReadToList<RoutingTemplate>(null, int.MaxValue);
					}, CommandBehavior.SingleResult);
					logger.LogDebug($"RoutingTemplates_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
					// The coalesce means callers never receive null, even if the reader callback
					// did not assign a list.
					return result ?? new List<RoutingTemplate>();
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
		// Async counterpart of RoutingTemplates_GetList, with the same filters and the same
		// empty-list guarantee.
		public async Task<IList<RoutingTemplate>> RoutingTemplates_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default)
		{
			IList<RoutingTemplate> result = null;
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					if (command == null)
						command = this
							.LoadStoredProc("RoutingTemplates_GetList")
							.WithSqlParam("ID", DbType.Int32, ID)
							.WithSqlParam("OperatorID", DbType.Int32, OperatorID)
							;
					await command.ExecuteStoredProcAsync((h) =>
					{
						// Assigned inside the callback passed to ExecuteStoredProcAsync; the await
						// above it ensures the callback has finished before result is logged and
						// returned.
						result = h.ReadToList<RoutingTemplate>(null, int.MaxValue);
					}, CommandBehavior.SingleResult).ConfigureAwait(false);
					logger.LogDebug($"RoutingTemplates_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
					return result ?? new List<RoutingTemplate>();
				}, ct).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}

		// Sends every editable field along with the ID to RoutingTemplates_Update. Nothing is read
		// back, so the passed template is left unchanged and no row count is reported.
		public void RoutingTemplates_Update(RoutingTemplate template)
		{
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					// Name and Description use the same 150 size as in RoutingTemplates_Add; the
					// two parameter lists should change together, or one path will send
					// differently sized strings.
					if (command == null)
						command = this.LoadStoredProc("RoutingTemplates_Update")
							.WithSqlParam("ID", DbType.Int32, template.ID)
							.WithSqlParam("Name", DbType.String, template.Name, p => p.Size = 150)
							.WithSqlParam("Description", DbType.String, template.Description, p => p.Size = 150)
							.WithSqlParam("TenantID", DbType.Int32, template.TenantID)
							.WithSqlParam("IsActive", DbType.Boolean, template.IsActive);
					command.ExecuteNonQuery();
					logger.LogDebug($"RoutingTemplates_Update {template.ToJson()}");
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
	}
}
