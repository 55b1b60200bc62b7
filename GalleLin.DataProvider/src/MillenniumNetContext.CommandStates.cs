/*
 * Runs the AccessLevels_CheckDelete stored procedure for one access level ID and returns the
 * strings it yields as a list. ExecuteAsync builds the command and the row reader on the first
 * call, keeps both in the state object, and reuses them on later calls. The reader callback copies
 * the first column of each row into the shared result list, which is then logged as JSON at debug
 * level and returned. CardholderCommandState holds a command, the owning context and a cardholder
 * together as plain fields.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Configuration;
using Npgsql.EntityFrameworkCore.PostgreSQL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet, ICustomerDatabase, ICommonDb, IGetDbConnection, ITenants, IAccessLevelObjects,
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
        private sealed partial class CheckDeleteAccessLevelState
        {
            /// <summary>
            /// Returns the list filled by the reader callback, so the caller gets whichever strings
            /// the procedure returned for the access level ID. The same list object is the one
            /// logged and returned.
            /// </summary>
            internal async Task<IList<string>> ExecuteAsync()
            {
                // The command is built only when none is stored yet, with ID bound as an Int32
                // parameter named ID. A later call on the same state object reuses the stored
                // command and does not build it again.
                command ??= Context.LoadStoredProc("AccessLevels_CheckDelete")
                                   .WithSqlParam("ID", DbType.Int32, ID);

                // The reader delegate is likewise created once and kept, so repeated executions
                // share one callback that writes into the same result list.
                ResultReader ??= async (handler) =>
                {
                    // Reads rows until the reader reports no more. If the procedure returns no
                    // rows, the loop body never runs and nothing is added. Token is passed
                    // through, so cancellation can stop the read partway through.
                    while (await handler.Reader.ReadAsync(Token).ConfigureAwait(false))
                    {
                        // Only column 0 of each row is used, and it is cast directly to string. A
                        // database NULL arrives as DBNull.Value, and that cast throws
                        // InvalidCastException. Rows are appended and the list is not cleared
                        // here, so running the same state twice adds the second run's rows after
                        // the first run's rows.
                        result.Add((string)handler.Reader[0]);
                    }
                };

                // CommandBehavior.SingleResult asks the provider for only the first result set,
                // which matches a reader that walks one set. ConfigureAwait(false) lets the rest
                // of the method continue without returning to the caller's synchronization
                // context.
                await command.ExecuteStoredProcAsync(ResultReader, System.Data.CommandBehavior.SingleResult, Token).ConfigureAwait(false);

                // Logs the parameter and the rows after execution. For example, with ID=5 and two
                // returned names, this writes the ID followed by a two-element JSON array on a new
                // line.
                Context.logger.LogDebug($"AccessLevels_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                return result;
            }
        }

        private sealed partial class CardholderCommandState
        {
            /// <summary>
            /// These are public, uninitialized fields with no logic in this class. Whoever uses the
            /// state must assign the command, the context and the cardholder before relying on
            /// them.
            /// </summary>
            public IUltraDbCommand command;
            public MillenniumNetContext Context;
            public Cardholder cardholder;
        }
    }
}
