/*
 * Updates one cardholder's stored record by running the "Cardholders_Update" stored procedure,
 * with each field of the Cardholder object bound as a typed, named parameter. The command is built
 * inside a delegate that ExecutionExceptionHelper.ExecuteCodeAsync runs against this context. The
 * delegate builds the command only while the shared local is still null, so any repeat run of the
 * delegate reuses the command already built. Failures of any kind reach one catch, which has
 * ParseException turn them into the exception that is thrown. A finally block then disposes the
 * command if it was ever created, on success and failure alike.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using FENRIVEX.APIMobile.Interfaces;
using FENRIVEX.APIMobile.Model;
using GalleLin.DataProvider.Interfaces.MillenniumNet.BioPassport;
using FENRIVEX.APIMobile.Interfaces.BioPassport;
using System.Xml.Serialization;
using Intercom = GalleLin.DataProvider.Interfaces.MillenniumNet.Intercom;
using System.Threading;
using Npgsql.EntityFrameworkCore.PostgreSQL.Scaffolding.Internal;
using DataProvider.Models.Dataview;
using Npgsql;
using Microsoft.EntityFrameworkCore.Scaffolding.Internal;

#nullable disable warnings

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext,
    IMillenniumNet,
    ICustomerDatabase,
    ICommonDb,
    IGetDbConnection,
    IDisposable,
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
    IIntercom2N, IMobileLockOneConfiguration, IMobileLockOneGateways,
    IMobileLockOneControllers,
    IMobileLockOneLocks,
    IMobileLockOneCardholders,
    IMobileLockOneCardMap,
    IMobileLockOneEKeyMap, IMobileLockOneTimePeriod, ITableauReport, IMercuryCardFormats, IMercuryCardsOnControllers, IMercuryControllers, IMercuryControllerTypes, IMercuryDeviceMap, IMercuryDoors, IMercuryElevatorFloors, IMercuryElevators, IMercuryFloor, IMercuryInputOutputLinks, IMercuryInputs, IMercuryOutputs, IMercuryReaderCardFormats, IMercuryReaders, IMercuryReaderTechnologies, IMercuryRegionReaders, IMercuryRegions, IMercurySetting,
    IActiveCards,
    IDahuaCamera,
    ILanlatoConfiguration,
    ILanlatoHubs,
    ILanlatoLocks,
    IDataChart
    {

        // Returns no result and reads every property of cardholder inside the delegate, so a null
        // cardholder fails there and comes out through ParseException rather than as a plain
        // argument error. The same token ct goes both to the helper and to the query execution, so
        // cancellation can stop either the wrapper or the database call.
        public async Task Cardholders_UpdateAsync(Cardholder cardholder, CancellationToken ct = default(CancellationToken))
        {
            // Declared outside the try so that the catch and finally blocks can reach it; it stays
            // null if anything fails before LoadStoredProc returns, and then both blocks must cope
            // with a null command.
            IUltraDbCommand command = null;
            try
            {
                // The context itself is passed to the helper along with the delegate, and the
                // helper is awaited with ConfigureAwait(false) like every other await here, so no
                // continuation needs the caller's synchronization context.
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async delegate ()
                {
                    // This guard means the parameter chain below runs at most once per call,
                    // however often the delegate is invoked.
                    if (command == null)
                    {
                        // Each WithSqlParam call adds one parameter with a name, a DbType and a
                        // value taken from the cardholder, and an optional callback that adjusts
                        // the created parameter. Here the callbacks only set Size, the declared
                        // length of a string parameter; keep these lengths in step with the
                        // procedure's own declarations when a field's width changes.
                        command = this.LoadStoredProc("Cardholders_Update").WithSqlParam("ID", DbType.Int32, cardholder.ID, null, false).WithSqlParam("FirstName", DbType.String, cardholder.FirstName, delegate (IDbDataParameter p)
                        {
                            p.Size = 150;
                        }, false).WithSqlParam("LastName", DbType.String, cardholder.LastName, delegate (IDbDataParameter p)
                        {
                            p.Size = 150;
                        }, false).WithSqlParam("EmployeeID", DbType.String, cardholder.EmployeeID, delegate (IDbDataParameter p)
                        {
                            p.Size = 150;
                        }, false).WithSqlParam("MiddleName", DbType.String, cardholder.MiddleName, delegate (IDbDataParameter p)
                        {
                            p.Size = 50;
                        }, false).WithSqlParam("Sex", DbType.String, cardholder.Sex, delegate (IDbDataParameter p)
                        {
                            // Sex is declared one character long, so only a single-character code
                            // fits the declared length.
                            p.Size = 1;
                        }, false).WithSqlParam("Address1", DbType.String, cardholder.Address1, delegate (IDbDataParameter p)
                        {
                            p.Size = 150;
                        }, false).WithSqlParam("Address2", DbType.String, cardholder.Address2, delegate (IDbDataParameter p)
                        {
                            p.Size = 150;
                        }, false).WithSqlParam("City", DbType.String, cardholder.City, delegate (IDbDataParameter p)
                        {
                            p.Size = 150;
                        }, false).WithSqlParam("State", DbType.String, cardholder.State, delegate (IDbDataParameter p)
                        {
                            p.Size = 50;
                        }, false).WithSqlParam("Zip", DbType.String, cardholder.Zip, delegate (IDbDataParameter p)
                        {
                            // Zip has a shorter length of 20, unlike the 150 used for most name,
                            // address and contact fields.
                            p.Size = 20;
                        }, false).WithSqlParam("Phone", DbType.String, cardholder.Phone, delegate (IDbDataParameter p)
                        {
                            // The date and integer parameters in this run pass null instead of a
                            // size callback, because fixed-width types such as DateTime and Int32
                            // carry no declared length.
                            p.Size = 150;
                        }, false).WithSqlParam("BirthDay", DbType.DateTime, cardholder.BirthDay, null, false).WithSqlParam("PrimaryLocation", DbType.Int32, cardholder.PrimaryLocation, null, false).WithSqlParam("Department", DbType.Int32, cardholder.Department, null, false).WithSqlParam("EmployeeClass", DbType.Int32, cardholder.EmployeeClass, null, false).WithSqlParam("MasterArea", DbType.String, cardholder.MasterArea, delegate (IDbDataParameter p)
                        {
                            p.Size = 150;
                        }, false).WithSqlParam("Supervisor", DbType.String, cardholder.Supervisor, delegate (IDbDataParameter p)
                        {
                            p.Size = 150;
                        }, false).WithSqlParam("IssueDate", DbType.DateTime, cardholder.IssueDate, null, false).WithSqlParam("EmploymentDate", DbType.DateTime, cardholder.EmploymentDate, null, false).WithSqlParam("CompanyEMail", DbType.String, cardholder.CompanyEMail, delegate (IDbDataParameter p)
                        {
                            p.Size = 150;
                        }, false).WithSqlParam("InternalPhone", DbType.String, cardholder.InternalPhone, delegate (IDbDataParameter p)
                        {
                            // Comment1 is a string bound without a size callback, as is Comment2
                            // later, so its length is left to the provider rather than fixed here;
                            // AdaShunt is the only Boolean parameter.
                            p.Size = 150;
                        }, false).WithSqlParam("Comment1", DbType.String, cardholder.Comment1, null, false).WithSqlParam("AdaShunt", DbType.Boolean, cardholder.AdaShunt, null, false).WithSqlParam("VehicleModel", DbType.String, cardholder.VehicleModel, delegate (IDbDataParameter p)
                        {
                            p.Size = 150;
                        }, false).WithSqlParam("VehicleColor", DbType.String, cardholder.VehicleColor, delegate (IDbDataParameter p)
                        {
                            p.Size = 150;
                        }, false).WithSqlParam("VehicleYear", DbType.String, cardholder.VehicleYear, delegate (IDbDataParameter p)
                        {
                            p.Size = 150;
                        }, false).WithSqlParam("LicensePlateNo", DbType.String, cardholder.LicensePlateNo, delegate (IDbDataParameter p)
                        {
                            // TenantsString gets the largest declared length, 1000, since it
                            // carries the cardholder's tenants packed into one string rather than
                            // a single short value.
                            p.Size = 150;
                        }, false).WithSqlParam("BadgeDate", DbType.DateTime, cardholder.BadgeDate, null, false).WithSqlParam("ReIssueDate", DbType.DateTime, cardholder.ReIssueDate, null, false).WithSqlParam("ParkingDesignation", DbType.Int32, cardholder.ParkingDesignation, null, false).WithSqlParam("ParkingAssignment", DbType.Int32, cardholder.ParkingAssignment, null, false).WithSqlParam("Comment2", DbType.String, cardholder.Comment2, null, false).WithSqlParam("TenantsString", DbType.String, cardholder.TenantsString, delegate (IDbDataParameter p)
                        {
                            p.Size = 1000;
                        }, false).WithSqlParam("EMail", DbType.String, cardholder.EMail, delegate (IDbDataParameter p)
                        {
                            // EMail is the last parameter in the chain; its value comes from
                            // EMail, not from the CompanyEMail property bound earlier.
                            p.Size = 150;
                        }, false);
                    }
                    // The affected-row count returned by ExecuteNonQueryAsync is discarded, so at
                    // this level an ID that matches no row finishes the same way as a successful
                    // update.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(continueOnCapturedContext: false);
                    // Reached only after the procedure completes without throwing, so the debug
                    // log records successful updates only, with the whole cardholder serialized
                    // through ToJson.
                    logger.LogDebug("Cardholders_Update " + cardholder.ToJson());
                }, ct).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception e)
            {
                // ParseException receives the command, which may still be null if building it
                // failed, together with the logger, and the exception it returns is the one thrown
                // to the caller in place of e.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Guards the cases where the command was never created, such as a failure inside
                // LoadStoredProc or while reading the cardholder.
                if (command != null)
                {
                    // Disposal is awaited here in finally, so the command is released before the
                    // method's task completes, whether the update succeeded or threw.
                    await command.DisposeAsync().ConfigureAwait(continueOnCapturedContext: false);
                }
            }
        }
    }
}
