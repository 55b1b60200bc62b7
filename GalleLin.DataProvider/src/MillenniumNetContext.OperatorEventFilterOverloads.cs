/*
 * Gives the partial MillenniumNetContext data-access methods for operator event filters, their
 * detail rows and operator image verification settings, each calling the stored procedure of the
 * same name. Every method follows one path: LoadStoredProc names the procedure, WithSqlParam
 * chains typed parameters onto it, the command runs asynchronously with the caller's cancellation
 * token, and the outcome goes to the logger at debug level. The read methods collect rows inside a
 * callback passed to ExecuteStoredProcAsync and return a list, while the add method runs a
 * non-query and returns nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using GalleLin.Common.CustomExceptions;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.EF.Models;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext,
        IMillenniumNet
        , ICustomerDatabase
        , ICommonDb
        , IGetDbConnection

        , ITenants
        , IAccessLevelObjects
        , IAccessLevels
        , IAccessLevelThreatLevels
        , IAcknowledgementTemplates
        , IAlarmAckMessages
        , IAlarmEventDefinitions
        , IAlarmSounds
        , IAssaAbloyAccessLevels
        , IAssaAbloyCardFormats
        , IAssaAbloyCardMap
        , IAssaAbloyControllerMap
        , IAssaAbloyControllers
        , IAssaAbloyDeviceMaps
        , IAssaAbloyDoors
        , IAssaAbloyMagCardFields
        , IAssaAbloyReaders
        , IAssaAbloySchedules
        , IAssaAbloyTimePeriod
        , IBioEntryReaders
        , IBioEntryReaderStatus
        , IBioEntryReaderTemplates
        , ICardAccessLevels
        , ICardFormats
        , ICardholderCustomFieldDatas
        , ICardholderCustomFields
        , ICardholderDropDownEntities
        , ICardholderFieldNames
        , ICardholderImages
        , ICardholders
        , ICardholderTemplates
        , ICardholderTenants
        , ICards
        , ICardEventExpirations
        , ICardsViewConfig
        , ICardsViewCustomFields
        , ICardsViewLogs
        , ICCTVCameras
        , ICCTVSettings
        , ICustomerOptions
        , IDCDAccessLevelsMaps
        , IDCDCardFormats
        , IDCDCardsOnControllers
        , IDCDDeviceMaps
        , IDCDDoorAlarms
        , IDCDDoorCardFormats
        , IDCDDoorEvents
        , IDCDDoorRelayActiveAlarms
        , IDCDDoors
        , IDCDElevatorAlarms
        , IDCDElevatorCarFloors
        , IDCDElevatorCars
        , IDCDElevatorEvents
        , IDCDElevators
        , IDCDFloors
        , IDCDHolidaysMap
        , IDCDRcdRelayDevices
        , IDCDRcdRelayEvents
        , IDCDRcdRelays
        , IDCDRcds
        , IDCDSiteEvents
        , IDCDSites
        , IDCDTimePeriodsMap
        , IDCDTimePeriodVacations
        , IDMPAreaReaders
        , IDMPAreas
        , IDMPDeviceMap
        , IDMPPanels
        , IDMPZones
        , IEventCategories
        , IEventTypes
        , IExTasks
        , IFavoriteDevices
        , IFloorMapItemImages
        , IFloorMapItems
        , IFloorMaps
        , IGroupObjects
        , IGroups
        , IHolidayInHolidayLists
        , IHolidays
        , IHotCommands
        , IImageVerificationDoors
        , IOperatorLevelRights
        , IObjects
        , IObjectStatuses
        , IOperatorCommandResult
        , IOperatorEventFilter
        , IOperatorEventFilterDetails
        , IOperatorImageVerificationSettings
        , IOperatorDeviceTokens
        , IOperatorLevels
        , IOperators
        , IOperatorTenants
        , IRebuldIndexes
        , IReports
        , IRMSCardholders
        , IRoutingTemplates
        , IRoutingTemplatesTargets
        , ISaltoAuditEvent
        , ISaltoCardMaps
        , ISaltoControllers
        , ISaltoDeviceMap
        , ISaltoDoors
        , ISaltoEncoders
        , ISaltoTimePeriods
        , IScheduleDevices
        , IScheduleParameters
        , ISchedules
        , ISchedulesGrouped
        , IThreatLevelAlarmCards
        , IThreatLevelCommands
        , IThreatLevels
        , ITimePeriodItemDays
        , ITimePeriodItemHolidays
        , ITimePeriodItems
        , ITimePeriods
        , ITimePeriodTenants
        , IVingCardControllers
        , IVingCardDeviceMaps
        , IVingCardDoors
        , IVingCardEncoders
        , IVingCardLastAlarmTime
        , IVingCardsMap
        , IFenrivexDoorsByCard
        , IUMC
        , IDashboard
        , IDashboardCards
        , IHotCommandGroups
        , IHotCommandGroupItems
        , IReportsScheduled
        , IAlarmEventDefinitionHotCommands
        , IDCDAccessLevelObjectsMap
        , IDCDCardAccessLevelsMap
        , IDCDCardDownloadDate
        , IDCDCardsRefreshTime
        , IDCDCardsMap
        , IVisitorsBlocked
        , IThreatLevelEventTriggers
        , IDCDSiteElevatorCardFormats
        , ICardholderParking
        , IParkingGates
        , IOperatorLevelReportAllowed
        , IAutoImportConfig
        , IAutoImportFieldsConfig
        , ICCTVFaceRecCardholders
        , ICCTVFaceRecCameras
        , ICardholderCars
        , IVisitorTenants
        , IEventColors
        , IEventColorsDetails
        , IIntercom2N
        , IMobileLockOneConfiguration
        , IMobileLockOneGateways
        , IMobileLockOneControllers
        , IMobileLockOneLocks
        , IMobileLockOneCardholders
        , IMobileLockOneCardMap
        , IMobileLockOneEKeyMap
        , IMobileLockOneTimePeriod
        , ITableauReport
        , IMercuryCardFormats
        , IMercuryCardsOnControllers
        , IMercuryControllers
        , IMercuryControllerTypes
        , IMercuryDeviceMap
        , IMercuryDoors
        , IMercuryElevatorFloors
        , IMercuryElevators
        , IMercuryFloor
        , IMercuryInputOutputLinks
        , IMercuryInputs
        , IMercuryOutputs
        , IMercuryReaderCardFormats
        , IMercuryReaders
        , IMercuryReaderTechnologies
        , IMercuryRegionReaders
        , IMercuryRegions
        , IMercurySetting
        , IActiveCards
        , IDahuaCamera
        , ILanlatoConfiguration
        , ILanlatoHubs
        , ILanlatoLocks
        , IDataChart
    {
        // Inserts one filter detail row through OperatorEventFilterDetails_Add; nothing is
        // returned, so a caller learns of a failure only through an exception.
        public async Task OperatorEventFilterDetails_Add(OperatorEventFilterDetail detail, CancellationToken ct = default)
        {
            // Parameter names must match the procedure's own. EventCategoryID is explicitly cast
            // to short to match its Int16 declaration, while EventTypeID is declared Int16 but
            // passed without a cast.
            var command = LoadStoredProc("OperatorEventFilterDetails_Add")
                .WithSqlParam("OperatorEventFilterID", System.Data.DbType.Int32, detail.OperatorEventFilterID)
                .WithSqlParam("EventCategoryID", System.Data.DbType.Int16, (short)detail.EventCategoryID)
                .WithSqlParam("EventTypeID", System.Data.DbType.Int16, detail.EventTypeID);

            // ConfigureAwait(false) lets the rest of the method resume on any thread, because
            // nothing after the await needs the caller's synchronization context.
            await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

            // Runs only after the insert completes, so a failed insert leaves no debug entry; the
            // whole detail object is serialized to JSON for the log.
            logger.LogDebug($"OperatorEventFilterDetails_Add {detail.ToJson()}");
        }

        // Reads the detail rows for one filter. OperatorEventFilterID is nullable and passed to
        // the procedure as given, so what a null selects is decided by the procedure.
        public async Task<IList<OperatorEventFilterDetail>> OperatorEventFilterDetails_GetList(int? OperatorEventFilterID, CancellationToken ct = default)
        {
            var command = LoadStoredProc("OperatorEventFilterDetails_GetList")
              .WithSqlParam("OperatorEventFilterID", System.Data.DbType.Int32, OperatorEventFilterID)
              ;

            // Starts as null and is set only inside the callback, so it stays null if the callback
            // never assigns it.
            IList<OperatorEventFilterDetail> result = default;
            await command
              .ExecuteStoredProcAsync(async (h) =>
              {
                  // ReadToListAsync maps the rows of the single result set to
                  // OperatorEventFilterDetail objects; the token is passed here as well as to the
                  // execution, so the read can also be cancelled.
                  result = await h.ReadToListAsync<OperatorEventFilterDetail>(ct: ct).ConfigureAwait(false);
              }, System.Data.CommandBehavior.SingleResult, ct: ct)
              .ConfigureAwait(false);

            // Logging happens before the null fallback, so a null result shows as empty text after
            // the line break rather than as an empty JSON list.
            logger.LogDebug($"OperatorEventFilterDetails_GetList @OperatorEventFilterID={OperatorEventFilterID}{Environment.NewLine}{result?.ToJson()}");

            // Callers always get a list: an unassigned or null result becomes an empty list.
            return result ?? new List<OperatorEventFilterDetail>();
        }

        // Runs OperatorEventFilter_CheckDelete for one filter ID and returns the strings it
        // yields, one per row; their meaning is set by the procedure, and an empty list means it
        // returned no rows.
        public async Task<IList<string>> OperatorEventFilter_CheckDelete(int ID, CancellationToken ct = default)
        {
            var command = LoadStoredProc("OperatorEventFilter_CheckDelete")
              .WithSqlParam("ID", System.Data.DbType.Int32, ID)
              ;

            // Created up front, unlike in the other read methods, because rows are appended one at
            // a time; with no rows the method returns this empty list rather than null.
            IList<string> result = new List<string>();
            await command
              .ExecuteStoredProcAsync(async (h) =>
              {
                  // Reads rows until ReadAsync reports no more. Each row contributes only its
                  // first column, which must hold a string: a DBNull or non-string value makes the
                  // cast throw InvalidCastException and ends the read.
                  while (await h.Reader.ReadAsync(ct).ConfigureAwait(false))
                      result.Add((string)h.Reader[0]);
              }, System.Data.CommandBehavior.SingleResult, ct: ct)
              .ConfigureAwait(false);

            // The collected strings are logged as JSON together with the ID that was checked.
            logger.LogDebug($"OperatorEventFilter_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");

            return result;
        }

        // Same pattern as the detail list, applied to filter headers. ID is nullable and forwarded
        // unchanged, so whether null returns every filter is up to the procedure.
        public async Task<IList<OperatorEventFilter>> OperatorEventFilter_GetList(int? ID, CancellationToken ct = default)
        {
            var command = LoadStoredProc("OperatorEventFilter_GetList")
              .WithSqlParam("ID", System.Data.DbType.Int32, ID)
              ;

            // Stays null unless the callback assigns it.
            IList<OperatorEventFilter> result = default;
            await command
              .ExecuteStoredProcAsync(async (h) =>
              {
                  result = await h.ReadToListAsync<OperatorEventFilter>(ct: ct).ConfigureAwait(false);
              }, System.Data.CommandBehavior.SingleResult, ct: ct)
              .ConfigureAwait(false);

            logger.LogDebug($"OperatorEventFilter_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");

            // The empty-list fallback lets callers enumerate the result without a null check.
            return result ?? new List<OperatorEventFilter>();
        }

        // Reads the image verification settings for one operator. Unlike the filter methods,
        // OperatorID is a non-nullable int, so a concrete value is always sent.
        public async Task<IList<OperatorImageVerificationSetting>> OperatorImageVerificationSettings_GetList(int OperatorID, CancellationToken ct = default)
        {
            var command = LoadStoredProc("OperatorImageVerificationSettings_GetList")
              .WithSqlParam("OperatorID", System.Data.DbType.Int32, OperatorID)
              ;

            IList<OperatorImageVerificationSetting> result = default;
            await command
              .ExecuteStoredProcAsync(async (h) =>
              {
                  // Rows from the first result set become OperatorImageVerificationSetting
                  // objects; SingleResult was requested, so any further result sets from the
                  // procedure are not read here.
                  result = await h.ReadToListAsync<OperatorImageVerificationSetting>(ct: ct).ConfigureAwait(false);
              }, System.Data.CommandBehavior.SingleResult, ct: ct)
              .ConfigureAwait(false);

            logger.LogDebug($"OperatorImageVerificationSettings_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

            // An empty list replaces a null result, matching the other list methods.
            return result ?? new List<OperatorImageVerificationSetting>();
        }
    }
}
