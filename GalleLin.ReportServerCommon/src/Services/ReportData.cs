/*
 * Serves report data about access levels, time periods, operators, doors, controllers, elevators,
 * cardholders and event history. Each public method reads the shared Configuration, turns a filter
 * dictionary or typed filter into plain arguments, and calls the injected IReports query service
 * or the IMillenniumNet context. Where the data-provider model differs from the client model, it
 * maps the returned list with AutoMapper. Nearly every method logs any exception with its full
 * method name and rethrows it; SendRunReportAuditEvent and GetReportLogoImage log and return
 * normally instead. Two historical-log methods start a generation job, poll its status every two
 * seconds, and stream the resulting XML file through delegates supplied by the caller, which can
 * be fed lookup data built by the BeforeRead helpers.
 */
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Xml;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.HistoricalLog;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.HistoricalLog;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ReportCommon;
using GalleLin.ReportCommon.Interfaces;
using GalleLin.ReportCommon.Models;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using Tenant = GalleLin.ClientCommon.WebServiceModels.Tenant;
using Group = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group;
using Cardholder = GalleLin.ClientCommon.WebServiceModels.Cardholders.Cardholder;
using CardholderBase = GalleLin.ClientCommon.WebServiceModels.Cardholders.CardholderBase;
using CardholderDropDownEntity = GalleLin.ClientCommon.WebServiceModels.Cardholders.CardholderDropDownEntity;
using ReportType = GalleLin.ClientCommon.WebServiceModels.Reports.ReportType;
using CustomerOption = GalleLin.Common.CustomerOption;

namespace GalleLin.ReportServerCommon.Services
{
	/// <summary>
	/// Stateful report service: one instance works against whatever database, operator and company
	/// its Configuration holds when each call starts.
	/// </summary>
	public class ReportData : IReportData
	{
		/// <summary>
		/// Used directly by BeforeReadElevatorCarsData, _FillElevatorCarsByFloorId and
		/// GetReportLogoImage. The IReports calls receive the database name as an argument, but
		/// this context is first pointed at Configuration.DatabaseName with ChangeDatabase.
		/// </summary>
		private readonly IMillenniumNet _MillenniumContext;
		private readonly ILoggerAdapter<ReportData> logger;
		/// <summary>
		/// Resolves the historical log, long-operation, file helper and hardware event services at
		/// call time rather than in the constructor. ProcessHistoricalLogReports creates a scope
		/// from it so that the services it resolves are disposed with that scope.
		/// </summary>
		private readonly IServiceProvider serviceProvider;
		/// <summary>
		/// Converts data-provider report lists into client report lists. Each Map call names both
		/// list types, so a missing mapping for a pair fails only when that report runs.
		/// </summary>
		private readonly IMapper mapper;
		/// <summary>
		/// Query layer behind most methods; nearly every call passes Configuration.DatabaseName
		/// first and usually Configuration.OperatorID second.
		/// </summary>
		private readonly Interfaces.IReports reports;

		/// <summary>
		/// Mutable settings shared by all methods. Each call reads DatabaseName, OperatorID and,
		/// where needed, CompanyID, LogDatabaseName, Tenants, ExecutionType or HistoricalLogsPath
		/// at the moment it runs, so changing it between calls redirects later calls.
		/// </summary>
		public ReportConfiguration Configuration { get; set; }

		public ReportData(IMillenniumNet millenniumContext, ILoggerAdapter<ReportData> logger, IServiceProvider serviceProvider, IMapper mapper, Interfaces.IReports reports)
		{
			this._MillenniumContext = millenniumContext;
			this.logger = logger;
			this.serviceProvider = serviceProvider;
			this.mapper = mapper;
			this.reports = reports;
			// Starts as a default ReportConfiguration rather than null, so Configuration can
			// always be dereferenced; its values have to be set before queries are useful.
			this.Configuration = new ReportConfiguration();
		}

		/// <summary>
		/// Get access levels list
		/// </summary>
		/// <returns></returns>
		public async Task<IList<ReportAccessLevel>> AllAccessLevels(Dictionary<string, string>? filters)
		{
			// Filters come from ReportFilterHelper: "TenantID" as a nullable int, "RF.Enabled" as
			// a nullable bool and "Text" as a string. The dictionary itself is declared nullable
			// and is passed straight to the helper.
			try
			{
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.AllAccessLevel>, IList<ReportAccessLevel>>(
					await reports.AllAccessLevels(
						Configuration.DatabaseName,
						Configuration.OperatorID,
                        ReportFilterHelper.Instance.GetIntNullable(filters, "TenantID"),
                        ReportFilterHelper.Instance.GetBoolNullable(filters, "RF.Enabled"),
                        ReportFilterHelper.Instance.GetString(filters, "Text")
                        ).ConfigureAwait(false));
            }
			catch (Exception ex)
			{
				// The log entry carries only the method name, not the filters. The bare throw
				// keeps the original exception and its stack trace for the caller.
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(AllAccessLevels))}()");
				throw;
			}
		}

		/// <summary>
		/// List of Tenants for SuperUser
		/// </summary>
		/// <returns></returns>
		public async Task<IList<Tenant>> Tenants()
        {
            // Takes no filters. IReports already returns client Tenant objects, so no mapping step
            // is needed.
            try
			{
				return await reports.Tenants(
					Configuration.DatabaseName,
					Configuration.OperatorID
					);
            }
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Tenants))}()");
				throw;
			}
		}

		/// <summary>
		/// Get list of Time Periods
		/// </summary>
		/// <returns></returns>
		public async Task<IList<ReportTimePeriod>> TimePeriods(Dictionary<string, string> filters)
		{
			// "TextFrom" and "TextTo" are passed as a pair of strings, together with an optional
			// tenant read from "TenantID".
			try
			{
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.ReportTimePeriod>, IList<ReportTimePeriod>>(
					await reports.TimePeriods(
						Configuration.DatabaseName, 
						Configuration.OperatorID, 
						ReportFilterHelper.Instance.GetString(filters, "TextFrom"), 
						ReportFilterHelper.Instance.GetString(filters, "TextTo"),
                        ReportFilterHelper.Instance.GetIntNullable(filters, "TenantID")
                        ).ConfigureAwait(false));
            }
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(TimePeriods))}()");
				throw;
			}
		}

		/// <summary>
		/// Get list of Time Periods with number of access levels and days links to them
		/// </summary>
		/// <returns></returns>
		public async Task<IList<ReportTimePeriodUsage>> TimePeriodsUsage(Dictionary<string, string>? filters)
		{
			try
			{
				// Takes the same three filter keys as TimePeriods but returns usage rows with
				// their own mapping pair.
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.ReportTimePeriodUsage>, IList<ReportTimePeriodUsage>>(
					await reports.TimePeriodsUsage(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						ReportFilterHelper.Instance.GetString(filters, "TextFrom"),
						ReportFilterHelper.Instance.GetString(filters, "TextTo"),
						ReportFilterHelper.Instance.GetIntNullable(filters, "TenantID")
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				// Unlike the two methods above, the log line includes the filters serialized with
				// ToJson, so the failing query can be reproduced from the log.
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(TimePeriodsUsage))}({filters.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Get list of Elevator with reader status
		/// </summary>
		/// <returns></returns>
		public async Task<IList<ElevatorStatus>> ElevatorStatus(Dictionary<string, string>? filters)
		{
			try
			{
				// Takes only the text pair; there is no tenant filter for elevator status.
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.ElevatorStatus>, IList<ElevatorStatus>>(
					await reports.ElevatorStatus(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						ReportFilterHelper.Instance.GetString(filters, "TextFrom"),
						ReportFilterHelper.Instance.GetString(filters, "TextTo")
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(ElevatorStatus))}({filters.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Get list of Operators
		/// </summary>
		/// <returns></returns>
		public async Task<IList<ReportOperator>> OperatorList(Dictionary<string, string> filters)
		{
			try
			{
				// Takes the text pair with no tenant, and maps OperatorList rows to
				// ReportOperator.
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.OperatorList>, IList<ReportOperator>>(
					await reports.OperatorList(
						Configuration.DatabaseName, 
						Configuration.OperatorID,
						ReportFilterHelper.Instance.GetString(filters, "TextFrom"),
						ReportFilterHelper.Instance.GetString(filters, "TextTo")
						).ConfigureAwait(false));
            }
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(OperatorList))}({filters.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Get list of Operator Levels with privileges
		/// </summary>
		/// <returns></returns>
		public async Task<IList<ReportOperatorLevels>> OperatorLevelPrivileges(Dictionary<string, string> filters)
		{
			try
			{
				// Maps OperatorLevel rows, which carry privileges according to the summary, to
				// ReportOperatorLevels.
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.OperatorLevel>, IList<ReportOperatorLevels>>(
					await reports.OperatorLevelPrivileges(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						ReportFilterHelper.Instance.GetString(filters, "TextFrom"),
						ReportFilterHelper.Instance.GetString(filters, "TextTo")
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(OperatorLevelPrivileges))}({filters.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Get list of Groups
		/// </summary>
		/// <returns></returns>
		public async Task<IList<ReportGroup>> Groups(Dictionary<string, string> filters)
		{
			try
			{
				// This is one of the text-pair queries that also takes "TenantID", like
				// TimePeriods.
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.Group>, IList<ReportGroup>>(
					await reports.Groups(
						Configuration.DatabaseName, 
						Configuration.OperatorID,
						ReportFilterHelper.Instance.GetString(filters, "TextFrom"),
						ReportFilterHelper.Instance.GetString(filters, "TextTo"),
						ReportFilterHelper.Instance.GetIntNullable(filters, "TenantID")
                        ).ConfigureAwait(false));
            }
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Groups))}({filters.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Get list of Holidays
		/// </summary>
		/// <returns></returns>
		public async Task<IList<ReportHoliday>> Holidays(Dictionary<string, string> filters)
		{
			try
			{
				// Takes the text pair only.
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.Holiday>, IList<ReportHoliday>>(
					await reports.Holidays(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						ReportFilterHelper.Instance.GetString(filters, "TextFrom"),
						ReportFilterHelper.Instance.GetString(filters, "TextTo")
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Holidays))}({filters.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Has no summary. It returns routing templates filtered by the text pair and mapped to
		/// RoutingTemplateReport.
		/// </summary>
		public async Task<IList<RoutingTemplateReport>> AlarmRoutingTemplate(Dictionary<string, string> filters)
		{
			try
			{
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.RoutingTemplate>, IList<RoutingTemplateReport>>(
					await reports.AlarmRoutingTemplate(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						ReportFilterHelper.Instance.GetString(filters, "TextFrom"),
						ReportFilterHelper.Instance.GetString(filters, "TextTo")

						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(AlarmRoutingTemplate))}({filters.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Has no summary. It returns acknowledgement templates filtered by the text pair.
		/// </summary>
		public async Task<IList<AcknowledgementTemplateReport>> AlarmAcknowledgementTemplate(Dictionary<string, string> filters)
		{
			try
			{
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.AcknowledgementTemplate>, IList<AcknowledgementTemplateReport>>(
					await reports.AlarmAcknowledgementTemplate(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						ReportFilterHelper.Instance.GetString(filters, "TextFrom"),
						ReportFilterHelper.Instance.GetString(filters, "TextTo")
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(AlarmAcknowledgementTemplate))}({filters.ToJson()})");
				throw;
			}
		}

		public async Task<IList<AlarmEventDefinitionReport>> AlarmEventDefinitionReport(Dictionary<string, string> filters)
		{
			try
			{
				// The IReports method is the plural AlarmEventDefinitions; its rows map to
				// AlarmEventDefinitionReport.
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.AlarmEventDefinition>, IList<AlarmEventDefinitionReport>>(
					await reports.AlarmEventDefinitions(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						ReportFilterHelper.Instance.GetString(filters, "TextFrom"),
						ReportFilterHelper.Instance.GetString(filters, "TextTo")
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(AlarmEventDefinitionReport))}({filters.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Get list of Input Configs
		/// </summary>
		/// <returns></returns>
		public async Task<IList<DCDInputConfig>> InputConfiguration(Dictionary<string, string> filters)
		{
			try
			{
				// Maps InputConfig rows to DCDInputConfig; the filters are the text pair.
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.InputConfig>, IList<DCDInputConfig>>(
					await reports.InputConfiguration(
						Configuration.DatabaseName, 
						Configuration.OperatorID,
						ReportFilterHelper.Instance.GetString(filters, "TextFrom"),
						ReportFilterHelper.Instance.GetString(filters, "TextTo")
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(InputConfiguration))}({filters.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Get list of Output Configs
		/// </summary>
		/// <returns></returns>
		public async Task<IList<DCDOutputConfig>> OutputConfiguration(Dictionary<string, string> filters)
		{
			try
			{
				// Mirrors InputConfiguration for outputs.
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.OutputConfig>, IList<DCDOutputConfig>>(
					await reports.OutputConfiguration(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						ReportFilterHelper.Instance.GetString(filters, "TextFrom"),
						ReportFilterHelper.Instance.GetString(filters, "TextTo")
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(OutputConfiguration))}({filters.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Get list of Controllers
		/// </summary>
		/// <returns></returns>
		public async Task<IList<ControllersConfig>> ControllerConfiguration(Dictionary<string, string> filters)
		{
			try
			{
				// Maps ControllerConfig rows to ControllersConfig, using the text pair only.
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.ControllerConfig>, IList<ControllersConfig>>(
					await reports.ControllerConfiguration(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						ReportFilterHelper.Instance.GetString(filters, "TextFrom"),
						ReportFilterHelper.Instance.GetString(filters, "TextTo")
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(ControllerConfiguration))}({filters.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Get list of Elevators
		/// </summary>
		/// <returns></returns>
		public async Task<IList<DCDElevatorsConfig>> ElevatorConfiguration(Dictionary<string, string> filters)
		{
			try
			{
				// Maps ElevatorsConfig rows to DCDElevatorsConfig.
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.ElevatorsConfig>, IList<DCDElevatorsConfig>>(
					await reports.ElevatorConfiguration(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						ReportFilterHelper.Instance.GetString(filters, "TextFrom"),
						ReportFilterHelper.Instance.GetString(filters,"TextTo")
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(ElevatorConfiguration))}({filters.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Get list of device statuses
		/// </summary>
		/// <returns></returns>
		public async Task<IList<DCDDeviceStatuses>> DCDDeviceStatus(ObjectType objectType, Dictionary<string, string>? filters, int UTCTimeOffsetMinutes, int[]? IDs = null)
		{
			try
			{
				// Returns the IReports result unmapped and adds CompanyID, the object type, the
				// caller's UTC offset in minutes and optional IDs. The text filters are read by
				// hand: when filters is null, filters?.ContainsKey gives null and null == true is
				// false, so string.Empty is sent. For example, {"TextFrom":"A"} sends "A" and "".
				return 
					await reports.DCDDevicesStatuses(
						Configuration.DatabaseName,
						Configuration.CompanyID,
						Configuration.OperatorID,
						objectType,
						filters?.ContainsKey("TextFrom") == true ? filters["TextFrom"] : string.Empty,
						filters?.ContainsKey("TextTo") == true ? filters["TextTo"] : string.Empty,
						UTCTimeOffsetMinutes,
						IDs
						).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(DCDDeviceStatus))}({filters.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Get list of Door Statuses
		/// </summary>
		/// <returns></returns>
		public async Task<IList<DoorStatus>> DoorStatus(int? TenantID, int? ControllerID, int[] IDs)
		{
			try
			{
				// Takes typed arguments instead of a dictionary; TenantID, ControllerID and IDs go
				// to the query as given.
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.DoorsStatus>, IList<DoorStatus>>(
					await reports.DoorsStatuses(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						TenantID,
						ControllerID,
						IDs
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(DoorStatus))}({TenantID},{ControllerID}, {IDs?.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Get list of Door Configs
		/// </summary>
		/// <returns></returns>
		public async Task<IList<DCDDoorConfig>> DoorConfiguration(Dictionary<string, string> filters)
		{
			try
			{
				// Reads three optional IDs, then normalizes them below before querying.
				var TenantID = ReportFilterHelper.Instance.GetIntNullable(filters, "TenantID");
				var ControllerID = ReportFilterHelper.Instance.GetIntNullable(filters, "ControllerID");
				var DoorID = ReportFilterHelper.Instance.GetIntNullable(filters, "DoorID");

                // A comparison with a null nullable int is false, so a missing key stays null.
                // Only negative tenants are cleared, so tenant 0 is kept, while controller and
                // door IDs below 1 become null. If the helper returns -1, 0 and 12, the query gets
                // null, null and 12.
                if (TenantID < 0) TenantID = null;
                if (ControllerID < 1) ControllerID = null;
                if (DoorID < 1) DoorID = null;

                return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.DoorsConfig>, IList<DCDDoorConfig>>(
					await reports.DoorConfiguration(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						TenantID,
						ControllerID,
						DoorID
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(DoorConfiguration))}({filters.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Typed overload: it always asks for CardholderType.Cardholder, defaults to all field
		/// groups and returns IReports rows without mapping.
		/// </summary>
		public async Task<IList<ReportCardholder>> Cardholder(int[] IDs, CardholderReportFieldsGroup fieldsGroup = CardholderReportFieldsGroup.All)
        {
            try
            {
                return
                    await reports.Cardholder(
                        Configuration.DatabaseName,
                        Configuration.OperatorID,
                        CardholderType.Cardholder,
                        IDs,
                        fieldsGroup
                        ).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Cardholder))}({IDs?.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Dynamic overload: each ExpandoObject row holds members chosen by fieldSettings, so the
        /// set of columns is decided at runtime.
        /// </summary>
        public async Task<IList<ExpandoObject>> Cardholder(CardholderCustomFieldsFilter fieldSettings)
        {
            try
            {
                return
                    await reports.Cardholder(
                        Configuration.DatabaseName,
                        Configuration.OperatorID,
                        fieldSettings
                        ).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Cardholder))}({fieldSettings?.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Like the typed Cardholder overload, this fixes CardholderType.Cardholder and passes the
        /// IDs unchanged.
        /// </summary>
        public async Task<IList<CardholderAccessLevels>> CardholderAccess(int[] IDs)
		{
			try
			{
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.CardholdersAccess>, IList<CardholderAccessLevels>>(
					await reports.CardholderAccess(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						CardholderType.Cardholder,
						IDs
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(CardholderAccess))}({IDs?.ToJson()})");
				throw;
			}
		}

		public async Task<IList<ObjectByCardholder>> ObjectsByCardholder(Dictionary<string, string>? filters)
		{
			try
			{
				// Only the database name and the optional "CardholderID" filter reach the query;
				// no operator ID is passed here.
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.ObjectByCardholder>, IList<ObjectByCardholder>>(
					await reports.ObjectsByCardholder(
						Configuration.DatabaseName,
						ReportFilterHelper.Instance.GetIntNullable(filters, "CardholderID")
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(ObjectsByCardholder))}({filters?.ToJson()})");
				throw;
			}
		}
		/// <summary>
		/// Get list of Visitors
		/// </summary>
		/// <returns></returns>
		public async Task<IList<ReportVisitor>> Visitors(int[]? IDs)
		{
			try
			{
				// IDs may be null and is forwarded as is; like ObjectsByCardholder, this passes no
				// operator ID.
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.ReportVisitor>, IList<ReportVisitor>>(
					await reports.Visitors(
						Configuration.DatabaseName,
						IDs).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Visitors))}({IDs?.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Flow: start log generation, poll until it succeeds or fails, optionally build lookup
		/// data, then parse the generated XML file with readEvents. If preProcessing is given, its
		/// list is returned instead of the raw rows.
		/// </summary>
		public async Task<IList<HistoricalLogRow>> ProcessHistorycalLog(
			HistoricalLogGet filter,
			Func<XmlReader, IEnumerable<HistoricalLogRow>> readEvents,
			Func<Task<object>> beforeReadEvents = null,
			Func<IEnumerable<HistoricalLogRow>, object, List<HistoricalLogRow>> preProcessing = null)
		{
			try
			{
				// GetService returns null for an unregistered service. The following call would
				// then throw inside the try, and that exception is logged and rethrown.
				var pibHistorySte = serviceProvider.GetService<IHistoricalLog>();
				// A false result means generation did not start; control skips the polling and
				// reaches the ExecutionException at the end of the try block.
				if (await pibHistorySte.GetHistoricalLog(
					Configuration.CompanyID,
					Configuration.OperatorID,
					filter.StartTime,
					filter.EndTime,
					filter.ViewRecordType,
					filter.TextFilter,
					filter.SelectedCategories,
					Configuration.HistoricalLogsPath).ConfigureAwait(false))
				{
					var longOperation = serviceProvider.GetService<ILongOperation>();
					LongOperationInfo info;
					// Polls every 2000 ms. A null status counts as still running, and the loop has
					// no iteration limit or cancellation, so the call waits as long as the job
					// reports neither state.
					while (true)
					{
						info = await longOperation.GetStatusInfo(
							LongOperationInfo.LongOperationType.HistoricalLog,
							Configuration.CompanyID,
							Configuration.OperatorID).ConfigureAwait(false);
						if (info != null && (info.Success || info.Failed))
							break;
						await Task.Delay(2000).ConfigureAwait(false);
					}

					// A failed job surfaces its own error text as an ExecutionException, which the
					// catch below logs and rethrows.
					if (info.Failed)
						throw new ExecutionException(info.Error, true);

					// Runs only after generation succeeded, so lookup data such as the maps from
					// ProcessHistorycalLogBeforeReadEvents is not fetched for jobs that fail. The
					// value stays null when no delegate is supplied.
					var temporaryFilterData = beforeReadEvents == null ? null : await beforeReadEvents();

					// The status Context is combined with the temporary directory from
					// IFilesHelper to form the path of the generated XML file.
					var fileName = Path.Combine(serviceProvider.GetService<IFilesHelper>().CreateTempDirectory(), info.Context);

					// The file is read as UTF-8. Both usings dispose the reader before the method
					// returns, so the rows must be fully materialized inside them; ToList forces a
					// lazy readEvents sequence to run while the file is still open.
					using (var sr = new StreamReader(fileName, System.Text.Encoding.UTF8))
					{
						using (var reader = XmlReader.Create(sr))
						{
							// MoveToContent skips the declaration, whitespace and comments, so
							// readEvents starts on the root element.
							reader.MoveToContent();
							var historycalLogRows = readEvents(reader);
							// preProcessing receives the rows and the lookup object from
							// beforeReadEvents, which is null when that delegate was omitted.
							return preProcessing == null
								? historycalLogRows.ToList()
								: preProcessing(historycalLogRows, temporaryFilterData);
						}
					}
				}
				throw new ExecutionException("Previous report was not compelted", true);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(ProcessHistorycalLog))}({filter?.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Builds lookup maps for reading historical log rows. FilterCategory.None returns an empty
		/// result without querying.
		/// </summary>
		public async Task<BeforeReadCardholdersData> ProcessHistorycalLogBeforeReadEvents(FilterCategory singleCategory)
		{
			var result = new BeforeReadCardholdersData();
			try
			{
				if (singleCategory != FilterCategory.None)
				{
					// One short cardholder list feeds every map built below.
					var cardholdersInfo = await reports.CardholdersShortList(
						Configuration.DatabaseName,
						Configuration.OperatorID)
						.ConfigureAwait(false);

					// ToDictionary throws ArgumentException if two entries share an ID. Categories
					// other than the four listed fetch the list but store nothing.
					switch (singleCategory)
					{
						case FilterCategory.Cardholder:
						case FilterCategory.DCDFloors:
						case FilterCategory.DCDElevatorCarFloor:
							result.CarholderIdToEmployeeId = cardholdersInfo.ToDictionary(t => t.ID, t => t.EmployeeID);
							break;

						// For cardholders and visitors together, a second map keyed by the same ID
						// records each entry's CardholderType.
						case FilterCategory.CardholdersVisitors:
							result.CarholderIdToEmployeeId = cardholdersInfo.ToDictionary(t => t.ID, t => t.EmployeeID);
							result.CarholderIdToVisitor = cardholdersInfo.ToDictionary(t => t.ID, t => t.CardholderType);
							break;
					}
				}
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(ProcessHistorycalLogBeforeReadEvents))}({singleCategory})");
				throw;
			}
			return result;
		}

		/// <summary>
		/// Builds lookup data for elevator-related history. It has no try/catch, so failures reach
		/// the caller without being logged here.
		/// </summary>
		public async Task<BeforeReadElevatorCarsData> BeforeReadElevatorCarsData(FilterCategory filterCategory, HashSet<int> ids)
		{
			var result = new BeforeReadElevatorCarsData();

			var cardholdersInfo = await reports.CardholdersShortList(
				Configuration.DatabaseName,
				Configuration.OperatorID)
				.ConfigureAwait(false);

			// The employee map is filled for every category, even when ids is empty.
			result.CarholderIdToEmployeeId = cardholdersInfo.ToDictionary(t => t.ID, t => t.EmployeeID);

			// Points the direct context at the configured database before the floor and car-floor
			// queries here and in _FillElevatorCarsByFloorId.
			_MillenniumContext.ChangeDatabase(Configuration.DatabaseName);

			// With an empty ids set, only the employee map is returned.
			if (ids.Count > 0)
			{
				List<int> floorIds;
				switch (filterCategory)
				{
					case FilterCategory.DCDFloors:
						// Here ids are elevator IDs. All floors are loaded (null floor ID) and
						// those on a selected elevator are kept. With ids {7} and floors 1
						// (elevator 7), 2 (elevator 8) and 3 (elevator 7), floorIds becomes [1,
						// 3].
						floorIds = (await _MillenniumContext
							.DCDFloors_GetListAsync(
								null,
								Configuration.OperatorID)
							.ConfigureAwait(false))
							.Where(f => ids.Contains(f.ElevatorID))
							.Select(f => f.ID)
							.ToList();
						await _FillElevatorCarsByFloorId(result, floorIds);

						// The selected elevator IDs are also copied into the result so that
						// readers can match rows by elevator.
						if(ids != null && ids.Count > 0)
                            foreach (var id in ids)
                                result.ElevatorIds.Add(id);

                        break;

					// Here ids are floor IDs, which are used directly and then copied into
					// FloorIds.
					case FilterCategory.DCDElevatorCarFloor:
						await _FillElevatorCarsByFloorId(result, ids);
						if (ids != null && ids.Count > 0)
							foreach (var id in ids)
								result.FloorIds.Add(id);
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// For each floor ID, first confirms the floor exists for the operator, then collects the
		/// elevator cars linked to it, which makes two queries per floor. The Contains check keeps
		/// each car ID once: if floors 1 and 3 both link to car 20, it is added once.
		/// </summary>
		async Task _FillElevatorCarsByFloorId(BeforeReadElevatorCarsData result, IEnumerable<int> floorIds)
		{
			if (floorIds != null)
				foreach (var floorId in floorIds)
				{
					var floor = (await _MillenniumContext.DCDFloors_GetListAsync(floorId, Configuration.OperatorID).ConfigureAwait(false)).FirstOrDefault();
					if (floor != null)
					{
						var elevatorCars = (await _MillenniumContext.DCDElevatorCarFloor_GetListAsync(null, floorId).ConfigureAwait(false)).Select(x => x.ElevatorCarID);
						if (elevatorCars != null && elevatorCars.Any())
							foreach (var elevatorCarId in elevatorCars)
								if (!result.ElevatorCarIds.Contains(elevatorCarId))
									result.ElevatorCarIds.Add(elevatorCarId);
					}
				}
		}

		/// <summary>
		/// Passes the typed filter straight through and returns the unmapped IReports rows.
		/// </summary>
		public async Task<IList<ReportScheduledTask>> Schedule(ReportScheduledTaskFilters filter)
		{
			try
			{
				return
					await reports.Schedule(
					   Configuration.DatabaseName,
					   Configuration.OperatorID,
					   filter
					   ).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Schedule))}({filter.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Same pass-through shape as Schedule, but for devices.
		/// </summary>
		public async Task<IList<ReportScheduledDevice>> ScheduleByDevices(ReportScheduledDeviceFilter filter)
		{
			try
			{
                return
                    await reports.ScheduleByDevices(
                       Configuration.DatabaseName,
                       Configuration.OperatorID,
                       filter
                       ).ConfigureAwait(false);
            }
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(ScheduleByDevices))}({filter.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Reuses the AllAccessLevel to ReportAccessLevel mapping, so results look like
		/// AllAccessLevels rows.
		/// </summary>
		public async Task<IList<ReportAccessLevel>> NotUsedAccessLevels(int? TenantID)
		{
			try
			{
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.AllAccessLevel>, IList<ReportAccessLevel>>(
					await reports.NotUsedAccessLevels(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						TenantID
                        ).ConfigureAwait(false));
            }
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(NotUsedAccessLevels))}({TenantID?.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Returns grouped cardholder rows unmapped; the log uses ?. because filters may be null.
		/// </summary>
		public async Task<IList<ReportCardholderGrouped>> CardholdersBy(ReportCardholderGroupedFilter filters)
		{
			try
			{
				return
					await reports.CardholdersBy(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						filters
                        ).ConfigureAwait(false);
            }
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(CardholdersBy))}({filters?.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Get list of user By Access Group
		/// </summary>
		/// <returns></returns>
		public async Task<IList<ReportUserByAccessGroup>> UserbyAccessGroup(int[] ids, bool? IsActive)
		{
			// IsActive is nullable and forwarded as is.
			try
			{
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.UserByAccessGroup>, IList<ReportUserByAccessGroup>>(
					await reports.UserByAccessGroup(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						ids,
						IsActive
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(UserbyAccessGroup))}({ids?.ToJson()})");
				throw;
			}
		}

		/// <summary>
		/// Get list of user By Access Point
		/// </summary>
		/// <returns></returns>
		public async Task<IList<ReportUserByAccessPoint>> UserbyAccessPoint(HardwareType HardwareType, int DeviceID, bool? IsActive, GlobalHardwareType globalHardwareType)
		{
			// Both the hardware type and the global hardware type go to the query alongside the
			// device ID.
			try
			{
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.UserByAccessPoint>, IList<ReportUserByAccessPoint>>(
					await reports.UserByAccessPoint(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						HardwareType,
						DeviceID,
						IsActive,
						globalHardwareType
						).ConfigureAwait(false));
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(UserbyAccessPoint))}({HardwareType}, {DeviceID})");
				throw;
			}
		}

        /// <summary>
        /// Wraps the IReports call named DoorsWithOverlappedAccessLevels; all three IDs are
        /// optional.
        /// </summary>
        public async Task<IList<DoorWithOverlappedAccessLevels>> DoorsWithMoreThanOneAccessLevels(int? TenantID, int? ControllerID, int? DoorID)
        {
            try
            {
                return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.DoorsWithOverlappedAccessLevels>, IList<DoorWithOverlappedAccessLevels>>(
                    await reports.DoorsWithOverlappedAccessLevels(
                        Configuration.DatabaseName,
                        Configuration.OperatorID,
                        TenantID,
                        ControllerID,
                        DoorID
                        ).ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(DoorsWithMoreThanOneAccessLevels))}({TenantID}, {ControllerID}, {DoorID})");
                throw;
            }
        }

        public async Task<IList<CardWithOverlappedAccessLevels>> CardsWithOverlappedAccessLevels(int? TenantID, int? ControllerID, int? DoorID, int? CardholderID)
        {
            try
            {
                // Adds an optional cardholder ID to the door filters of the previous method.
                return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.CardsWithOverlappedAccessLevel>, IList<CardWithOverlappedAccessLevels>>(
                    await reports.CardsWithOverlappedAccessLevels(
                        Configuration.DatabaseName,
                        Configuration.OperatorID,
                        TenantID,
                        ControllerID,
                        DoorID,
                        CardholderID
                        ).ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(CardsWithOverlappedAccessLevels))}({TenantID}, {ControllerID}, {DoorID})");
                throw;
            }
        }



        /// <summary>
        /// Adds CompanyID to the usual database and operator arguments and returns the rows
        /// unmapped.
        /// </summary>
        public async Task<IList<ReportDeviceMap>> DeviceMap()
        {
            try
            {
                return
                    await reports.DeviceMap(
                        Configuration.DatabaseName,
                        Configuration.CompanyID,
                        Configuration.OperatorID
						).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(DeviceMap))}()");
                throw;
            }
        }

        public async Task<IList<DoorByTenant>> DoorByTenants(int? TenantID, int? ControllerID)
        {
            // Tenant and controller are optional and passed unchanged.
            try
			{
				return mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.DoorByTenant>, IList<DoorByTenant>>(
					await reports.DoorByTenants(
						Configuration.DatabaseName,
						Configuration.OperatorID,
						TenantID,
						ControllerID
						).ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(DoorByTenants))}()");
                throw;
            }
        }

        public async Task<IList<CardholderBase>> CardholdersShort(int? id = null)
        {
            // id defaults to null and is forwarded. The results are upcast with
            // Cast<CardholderBase> and copied into a new list.
            try
            {
                return
                    (await reports.CardholdersShortList(
                        Configuration.DatabaseName,
                        Configuration.OperatorID,
						id
                        ).ConfigureAwait(false)).Cast<CardholderBase>().ToList();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(CardholdersShort))}()");
                throw;
            }
        }

        public async Task<Group> GroupGet(int ID)
        {
            // Returns a single Group by ID rather than a list.
            try
            {
                return
                    await reports.GroupGet(
                        Configuration.DatabaseName,
                        Configuration.OperatorID,
                        ID
                        ).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(GroupGet))}()");
                throw;
            }
        }

        public async Task<IEnumerable<Cardholder>> CardholdersGetListFetchedFields(params Common.CardholderField[] fetchedFields)
        {
            // Returns the short cardholder list with a null ID, typed as Cardholder rows.
            try
            {
                return
                    await reports.CardholdersShortList(
                        Configuration.DatabaseName,
                        Configuration.OperatorID,
						null
						).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(CardholdersGetListFetchedFields))}()");
                throw;
            }
        }

        public async Task<IEnumerable<CardholderDropDownEntity>> DropDownEntitiesGetList(Common.CardholderField FetchedFields)
        {
            // Needs only the database name and the requested field; no operator ID is passed.
            try
            {
                return await reports.DropDownEntitiesGetList(
                    Configuration.DatabaseName,
                    FetchedFields);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(DropDownEntitiesGetList))}()");
                throw;
            }
        }

        public async Task<IList<ClientCommon.WebServiceModels.CardholderField>> GetCardholderFieldNames()
        {
            // Needs only the database name.
            try
            {
                return await reports.GetCardholderFieldNames(
                    Configuration.DatabaseName);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(GetCardholderFieldNames))}()");
                throw;
            }
        }
		
		public async Task<Dictionary<int,string>> GetCardholderImages(int[] cardholderIDs, ImageType imageType)
		{
			// Adds CompanyID and the image type; the result is a dictionary keyed by int.
			try
			{
				return 
					await reports.GetCardholderImages(
					Configuration.DatabaseName,
					Configuration.CompanyID,
					Configuration.OperatorID, 
					cardholderIDs,
					imageType);
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(GetCardholderImages))}()");
				throw;
			}
		}

		/// <summary>
		/// Always throws. Because the method is not async, the ExecutionException is raised by the
		/// call itself rather than stored in a returned Task; it is logged, then rethrown.
		/// </summary>
		public Task<string> GetCardholderImagesArchive(int[] cardholderIDs, ImageType imageType)
		{
			try
			{
				throw new ExecutionException("Method GetCardholderImagesArchive should not be called on the server side. Use GetCardholderImages instead.");
			}
			catch (Exception ex)
			{
				logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(GetCardholderImagesArchive))}()");
				throw;
			}
		}

		/// <summary>
		/// Sends the audit event for a report run. Any exception is logged and not rethrown, and
		/// the method always returns a completed task.
		/// </summary>
		public Task SendRunReportAuditEvent(ReportType reportType)
        {
            try
            {
                // Copies Configuration.Tenants so the removal below does not change the
                // configuration. Tenant 0 is dropped only when other tenants exist: [0, 3, 5]
                // becomes [3, 5], while [0] stays [0]. Remove drops only the first 0.
                var tenantsIDs = new List<int>(Configuration.Tenants);
                if (tenantsIDs.Count > 1)
                {
                    tenantsIDs.Remove(0);
                }

                // GetRequiredService throws InvalidOperationException when the sender is not
                // registered; the catch below logs it.
                var hardwareEventMessage = serviceProvider.GetRequiredService<IHardwareEventMessage>();
                // The event is stamped with local time. Its state comes from
                // Configuration.ExecutionType, the report name serves as both format argument and
                // object name, and the operator is recorded as the origin.
                var message = new HardwareEventMessage
                {
                    CompanyID = Configuration.CompanyID,
                    ObjectTypeID = ObjectType.Reports,
                    ObjectID = reportType.ID,
                    Time = DateTime.Now,
                    StateValueID = new EventStateValue.AuditState(Configuration.ExecutionType),
                    FormatArgs = new string[] { reportType.Name },
                    ObjectName = reportType.Name,
                    OriginTypeID = ObjectType.OperatorPrivilege,
                    OriginID = Configuration.OperatorID,
                    Tenants = tenantsIDs
                };
                hardwareEventMessage.Send(message).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(SendRunReportAuditEvent))}()");
            }
            return
                Task.CompletedTask;
        }

        /// <summary>
        /// Same generate, poll and read flow as ProcessHistorycalLog, but it runs the
        /// operator-history report inside its own service scope and polls a different
        /// long-operation type.
        /// </summary>
        public async Task<IList<HistoricalLogRow>> ProcessHistoricalLogReports(
            string RequestEndPoint,
            object filter,
            Func<XmlReader, IEnumerable<HistoricalLogRow>> readEvents,
            Func<Task<object>> beforeReadEvents = null,
            Func<IEnumerable<HistoricalLogRow>, object, List<HistoricalLogRow>> preProcessing = null)
        {
            try
            {
                // The scope owns the three services resolved below and disposes them when the
                // method leaves.
                using (var scope = this.serviceProvider.CreateScope())
                {
                    var provider = scope.ServiceProvider;
                    var pibHistorySte = provider.GetRequiredService<IHistoricalLog>();
                    var longOperation = provider.GetRequiredService<ILongOperation>();
                    var fileHelpers = provider.GetRequiredService<IFilesHelper>();

                    // Only ReportOperatorHistoryByDate filters are accepted; any other type throws
                    // InvalidCastException inside the try.
                    var reportFilter = (ReportOperatorHistoryByDate)filter;
                    // Passes the operator list and date range, and uses the application's base
                    // directory as the path argument.
                    var generationOk = await pibHistorySte.rpt_OperatorHistoryByDate(
                        Configuration.CompanyID,
                        Configuration.OperatorID,
                        reportFilter.FromDate,
                        reportFilter.ToDate,
                        reportFilter.Operators,
                        AppDomain.CurrentDomain.BaseDirectory);

                    if (generationOk)
                    {
                        LongOperationInfo info;
                        // The same unbounded two-second poll as above; a null status keeps the
                        // loop waiting.
                        while (true)
                        {
                            info = await longOperation.GetStatusInfo(
                                LongOperationInfo.LongOperationType.RunHistoricalLogReportOperation,
                                Configuration.CompanyID, Configuration.OperatorID);
                            if (info != null && (info.Success || info.Failed))
                                break;
                            await Task.Delay(2000).ConfigureAwait(false);
                        }

                        if (info.Failed)
                            throw new ExecutionException(info.Error, true);

                        // Here the file path is built before beforeReadEvents runs, the reverse of
                        // ProcessHistorycalLog; in both methods both steps come before the file is
                        // opened.
                        var fileName = Path.Combine(fileHelpers.CreateTempDirectory(), info.Context);

                        var temporaryFilterData = beforeReadEvents == null ? null : await beforeReadEvents();

                        using (var sr = new StreamReader(fileName, System.Text.Encoding.UTF8))
                        {
                            using (var reader = XmlReader.Create(sr))
                            {
                                // The rows are materialized before the usings dispose the reader,
                                // as in ProcessHistorycalLog.
                                reader.MoveToContent();
                                var historycalLogRows = readEvents(reader);
                                return preProcessing == null
                                    ? historycalLogRows.ToList()
                                    : preProcessing(historycalLogRows, temporaryFilterData);
                            }
                        }
                    }
                    throw new ExecutionException("Previous report was not compelted", true);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(ProcessHistoricalLogReports))}()");
                throw;
            }
        }


        /// <summary>
        /// Get list of events
        /// </summary>
        /// <returns></returns>
        public async Task<IList<HistoricalLogRowReport>> EventsReport(
            Dictionary<string, object> filters,
            ViewHistoricalLogRecordsType recordsType,
            params FilterCategory[] filterCategories)
        {
            // "DateRangeFrom" and "DateRangeTo" are required keys holding boxed DateTime values; a
            // missing key throws KeyNotFoundException. These names differ from the
            // "DateTimeRange..." keys that SimpleHistoryReport reads.
            try
            {
                // The optional numeric entries are unboxed with (int), so they must hold boxed
                // ints; any other type throws InvalidCastException.
                var reportFilter = new HistoryEventReportFilter
                {
                    DateTimeRangeFrom = (DateTime)filters["DateRangeFrom"],
                    DateTimeRangeTo = (DateTime)filters["DateRangeTo"],
                    TextFilter = filters.ContainsKey("Text") ? filters["Text"] as string : string.Empty,
                    TenantID = filters.ContainsKey("TenantID") ? (int)filters["TenantID"] : null,
                    ControllerID = filters.ContainsKey("CardholderID") ? (int)filters["CardholderID"] : null,
                    FilterCategories = filterCategories,
                    TimezoneOffset = filters.ContainsKey("TimezoneOffset") ? (int)filters["TimezoneOffset"] : null,
                    RecordsType = recordsType
                };

                // ?? 0 lets a null value pass the check unchanged. A tenant of -1 becomes null,
                // while 0 and null stay as they are; the controller check below works the same
                // way.
                if ((reportFilter.TenantID ?? 0) < 0)
                    reportFilter.TenantID = null;

                if ((reportFilter.ControllerID ?? 0) < 0)
                    reportFilter.ControllerID = null;

                // Event queries get both the main and the log database names, plus the company and
                // operator.
                return await reports.EventsReport(
                        Configuration.DatabaseName,
						Configuration.LogDatabaseName,
						Configuration.CompanyID,
                        Configuration.OperatorID,
                        reportFilter
                        ).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(EventsReport))}()");
                throw;
            }
        }

        /// <summary>
        /// Get list of such events
        /// </summary>
        /// <returns></returns>
        public async Task<IList<HistoricalLogRowReport>> SimpleHistoryReport(
            Dictionary<string, object> filters,
            CardholderType? cardholderType = null,
            HardwareType hardwareType = HardwareType.None,
            params FilterCategory[] filterCategories)
        {
            // Builds a wider filter with defaults: the range is inclusive unless
            // "DateTimeRangeIsInclusive" says otherwise, ID and code arrays default to empty, and
            // name strings default to empty.
            try
            {
                // The as casts give null instead of throwing when an entry has the wrong type, but
                // the (int), (bool) and (HardwareType?) casts throw InvalidCastException.
                var reportFilter = new HistoryReportFilter
                {
                    DateTimeRangeFrom = (DateTime)filters["DateTimeRangeFrom"],
                    DateTimeRangeTo = (DateTime)filters["DateTimeRangeTo"],
                    DateTimeRangeIsInclusive = filters.ContainsKey("DateTimeRangeIsInclusive") ? (bool)filters["DateTimeRangeIsInclusive"] : true,
                    ObjectIDs = filters.ContainsKey("ObjectIDs") ? filters["ObjectIDs"] as int[] : new int[0],
                    ObjectNames = filters.ContainsKey("ObjectNames") ? filters["ObjectNames"] as string : string.Empty,
                    DoorIDs = filters.ContainsKey("DoorIDs") ? filters["DoorIDs"] as int[] : new int[0],
                    DoorNames = filters.ContainsKey("DoorNames") ? filters["DoorNames"] as string : string.Empty,
                    TenantID = filters.ContainsKey("TenantID") ? (int)filters["TenantID"] : null,
                    ControllerID = filters.ContainsKey("CardholderID") ? (int)filters["CardholderID"] : null,
                    FilterHardwareType = filters.ContainsKey("ReportHardwareType") ? (HardwareType?)filters["ReportHardwareType"] : default(HardwareType?),
                    CardCodes = filters.ContainsKey("CredentialCodes") ? filters["CredentialCodes"] as CredentialCode[] : new CredentialCode[0],
                    FilterCategories = filterCategories,
                    CardholderType = cardholderType,
                    HardwareType = hardwareType,
                    TimezoneOffset = filters.ContainsKey("TimezoneOffset") ? (int)filters["TimezoneOffset"] : null
                };

                // The same negative-to-null normalization as EventsReport.
                if ((reportFilter.TenantID ?? 0) < 0)
                    reportFilter.TenantID = null;

                if ((reportFilter.ControllerID ?? 0) < 0)
                    reportFilter.ControllerID = null;

                return await reports.SimpleHistoryReport(
                        Configuration.DatabaseName,
						Configuration.LogDatabaseName,
						Configuration.CompanyID,
                        Configuration.OperatorID,
                        reportFilter
                        ).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(SimpleHistoryReport))}()");
                throw;
            }
        }

        /// <summary>
        /// Get list of such events by object
        /// </summary>
        /// <returns></returns>
        public async Task<IList<HistoricalLogRowReport>> EventsReportByObject(Dictionary<string, object> filters)
        {
            // "DeviceId" and "DeviceType" are required and unboxed to int and ObjectType. A
            // missing TimezoneOffset becomes 0 here, not null as in the other two history reports.
            try
            {
                var reportFilter = new HistoryByObjectFilter
                {
                    DateTimeRangeFrom = (DateTime)filters["DateTimeRangeFrom"],
                    DateTimeRangeTo = (DateTime)filters["DateTimeRangeTo"],
                    ObjectID = (int)filters["DeviceId"],
                    ObjectType = (ObjectType)filters["DeviceType"],
                    TimezoneOffset = filters.ContainsKey("TimezoneOffset") ? (int)filters["TimezoneOffset"] : 0
                };

                return await reports.EventsReportByObject(Configuration.DatabaseName, 
					Configuration.LogDatabaseName,
					Configuration.CompanyID,
                    Configuration.OperatorID, 
                    reportFilter
                    ).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(EventsReportByObject))}()");
                throw;
            }
        }

        /// <summary>
        /// Get Report LOGO Image
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetReportLogoImage()
        {
            // Failures are logged and turned into an empty string, so callers cannot tell a
            // missing logo from an error.
            try
            {
                _MillenniumContext.ChangeDatabase(Configuration.DatabaseName);
                // The null-conditional chain maps a null list, an empty list or a null Value to
                // string.Empty; only the first ReportLogoImage option is used.
                return (await _MillenniumContext.CustomerOptions_GetListAsync(CustomerOption.ReportLogoImage).ConfigureAwait(false))?.FirstOrDefault()?.Value ?? string.Empty;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(GetReportLogoImage))}()");
                return string.Empty;
            }
        }
    }
}
