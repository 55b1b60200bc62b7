using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Interfaces;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.Common;
using GalleLin.Common.Enumerations;
using System.Linq;
using VisitorInfo = GalleLin.Common.Models.VisitorInfo;
using System.Security.Policy;
using Npgsql;
using System.Data;
using System.Data.Common;
using System.Dynamic;
using System.Linq.Expressions;
using GalleLin.DataProvider.Interfaces.DataExchange;
using GalleLin.DataProvider.Exporters;
using System.Reflection.Emit;
using SqlConnectionStringBuilder = GalleLin.DataProvider.Exporters.SqlConnectionStringBuilder;

namespace GalleLin.DataProvider
{
    /// <summary>
    /// Class representing Millennium.NET database with all stored procedures
    /// </summary>
    /// <seealso cref="MillenniumNet.ITenants" />
    /// <seealso cref="MillenniumNet.IAccessLevelObjects" />
    /// <seealso cref="MillenniumNet.IAccessLevelThreatLevels" />
    /// <seealso cref="MillenniumNet.IAcknowledgementTemplates" />
    /// <seealso cref="MillenniumNet.IAlarmAckMessages" />
    /// <seealso cref="MillenniumNet.IAlarmEventDefinitions" />
    /// <seealso cref="MillenniumNet.IAlarmSounds" />
    /// <seealso cref="MillenniumNet.IAssaAbloyAccessLevels" />
    /// <seealso cref="MillenniumNet.IAssaAbloyCardFormats" />
    /// <seealso cref="MillenniumNet.IAssaAbloyCardMap" />
    /// <seealso cref="MillenniumNet.IAssaAbloyControllerMap" />
    /// <seealso cref="MillenniumNet.IAssaAbloyControllers" />
    /// <seealso cref="MillenniumNet.IAssaAbloyDeviceMaps" />
    /// <seealso cref="MillenniumNet.IAssaAbloyDoors" />
    /// <seealso cref="MillenniumNet.IAssaAbloyMagCardFields" />
    /// <seealso cref="MillenniumNet.IAssaAbloyReaders" />
    /// <seealso cref="MillenniumNet.IAssaAbloySchedules" />
    /// <seealso cref="MillenniumNet.IAssaAbloyTimePeriod" />
    /// <seealso cref="MillenniumNet.IBioEntryReaders" />
    /// <seealso cref="MillenniumNet.IBioEntryReaderStatus" />
    /// <seealso cref="MillenniumNet.IBioEntryReaderTemplates" />
    /// <seealso cref="MillenniumNet.ICardAccessLevels" />
    /// <seealso cref="MillenniumNet.ICardFormats" />
    /// <seealso cref="MillenniumNet.ICardholderCustomFieldDatas" />
    /// <seealso cref="MillenniumNet.ICardholderCustomFields" />
    /// <seealso cref="MillenniumNet.ICardholderDropDownEntities" />
    /// <seealso cref="MillenniumNet.ICardholderFieldNames" />
    /// <seealso cref="MillenniumNet.ICardholderImages" />
    /// <seealso cref="MillenniumNet.ICardholders" />
    /// <seealso cref="MillenniumNet.ICardholderTemplates" />
    /// <seealso cref="MillenniumNet.ICardholderTenants" />
    /// <seealso cref="MillenniumNet.ICards" />
    /// <seealso cref="MillenniumNet.ICardEventExpirations" />
    /// <seealso cref="MillenniumNet.ICardsViewConfig" />
    /// <seealso cref="MillenniumNet.ICardsViewCustomFields" />
    /// <seealso cref="MillenniumNet.ICardsViewLogs" />
    /// <seealso cref="MillenniumNet.ICCTVCameras" />
    /// <seealso cref="MillenniumNet.ICCTVSettings" />
    /// <seealso cref="MillenniumNet.ICustomerOptions" />
    /// <seealso cref="MillenniumNet.IDCDAccessLevelsMaps" />
    /// <seealso cref="MillenniumNet.IDCDCardFormats" />
    /// <seealso cref="MillenniumNet.IDCDCardsOnControllers" />
    /// <seealso cref="MillenniumNet.IDCDDeviceMaps" />
    /// <seealso cref="MillenniumNet.IDCDDoorAlarms" />
    /// <seealso cref="MillenniumNet.IDCDDoorCardFormats" />
    /// <seealso cref="MillenniumNet.IDCDDoorEvents" />
    /// <seealso cref="MillenniumNet.IDCDDoorRelayActiveAlarms" />
    /// <seealso cref="MillenniumNet.IDCDDoors" />
    /// <seealso cref="MillenniumNet.IDCDElevatorAlarms" />
    /// <seealso cref="MillenniumNet.IDCDElevatorCarFloors" />
    /// <seealso cref="MillenniumNet.IDCDElevatorCars" />
    /// <seealso cref="MillenniumNet.IDCDElevatorEvents" />
    /// <seealso cref="MillenniumNet.IDCDElevators" />
    /// <seealso cref="MillenniumNet.IDCDFloors" />
    /// <seealso cref="MillenniumNet.IDCDHolidaysMap" />
    /// <seealso cref="MillenniumNet.IDCDRcdRelayDevices" />
    /// <seealso cref="MillenniumNet.IDCDRcdRelayEvents" />
    /// <seealso cref="MillenniumNet.IDCDRcdRelays" />
    /// <seealso cref="MillenniumNet.IDCDRcds" />
    /// <seealso cref="MillenniumNet.IDCDSiteEvents" />
    /// <seealso cref="MillenniumNet.IDCDSites" />
    /// <seealso cref="MillenniumNet.IDCDTimePeriodsMap" />
    /// <seealso cref="MillenniumNet.IDCDTimePeriodVacations" />
    /// <seealso cref="MillenniumNet.IDMPAreaReaders" />
    /// <seealso cref="MillenniumNet.IDMPAreas" />
    /// <seealso cref="MillenniumNet.IDMPDeviceMap" />
    /// <seealso cref="MillenniumNet.IDMPPanels" />
    /// <seealso cref="MillenniumNet.IDMPZones" />
    /// <seealso cref="MillenniumNet.IEventCategories" />
    /// <seealso cref="MillenniumNet.IEventTypes" />
    /// <seealso cref="MillenniumNet.IExTasks" />
    /// <seealso cref="MillenniumNet.IFavoriteDevices" />
    /// <seealso cref="MillenniumNet.IFloorMapItemImages" />
    /// <seealso cref="MillenniumNet.IFloorMapItems" />
    /// <seealso cref="MillenniumNet.IFloorMaps" />
    /// <seealso cref="MillenniumNet.IGroupObjects" />
    /// <seealso cref="MillenniumNet.IGroups" />
    /// <seealso cref="MillenniumNet.IHolidayInHolidayLists" />
    /// <seealso cref="MillenniumNet.IHolidays" />
    /// <seealso cref="MillenniumNet.IHotCommands" />
    /// <seealso cref="MillenniumNet.IImageVerificationDoors" />
    /// <seealso cref="MillenniumNet.IOperatorLevelRights" />
    /// <seealso cref="MillenniumNet.IObjects" />
    /// <seealso cref="MillenniumNet.IObjectStatuses" />
    /// <seealso cref="MillenniumNet.IOperatorCommandResult" />
    /// <seealso cref="MillenniumNet.IOperatorEventFilter" />
    /// <seealso cref="MillenniumNet.IOperatorEventFilterDetails" />
    /// <seealso cref="MillenniumNet.IOperatorImageVerificationSettings" />
    /// <seealso cref="MillenniumNet.IOperatorDeviceTokens" />
    /// <seealso cref="MillenniumNet.IOperatorLevels" />
    /// <seealso cref="MillenniumNet.IOperators" />
    /// <seealso cref="MillenniumNet.IOperatorTenants" />
    /// <seealso cref="MillenniumNet.IRebuldIndexes" />
    /// <seealso cref="MillenniumNet.IReports" />
    /// <seealso cref="MillenniumNet.IRMSCardholders" />
    /// <seealso cref="MillenniumNet.IRoutingTemplates" />
    /// <seealso cref="MillenniumNet.IRoutingTemplatesTargets" />
    /// <seealso cref="MillenniumNet.ISaltoAuditEvent" />
    /// <seealso cref="MillenniumNet.ISaltoCardMaps" />
    /// <seealso cref="MillenniumNet.ISaltoControllers" />
    /// <seealso cref="MillenniumNet.ISaltoDeviceMap" />
    /// <seealso cref="MillenniumNet.ISaltoDoors" />
    /// <seealso cref="MillenniumNet.ISaltoEncoders" />
    /// <seealso cref="MillenniumNet.ISaltoTimePeriods" />
    /// <seealso cref="MillenniumNet.IScheduleDevices" />
    /// <seealso cref="MillenniumNet.IScheduleParameters" />
    /// <seealso cref="MillenniumNet.ISchedules" />
    /// <seealso cref="MillenniumNet.ISchedulesGrouped" />
    /// <seealso cref="MillenniumNet.IThreatLevelAlarmCards" />
    /// <seealso cref="MillenniumNet.IThreatLevelCommands" />
    /// <seealso cref="MillenniumNet.IThreatLevels" />
    /// <seealso cref="MillenniumNet.ITimePeriodItemDays" />
    /// <seealso cref="MillenniumNet.ITimePeriodItemHolidays" />
    /// <seealso cref="MillenniumNet.ITimePeriodItems" />
    /// <seealso cref="MillenniumNet.ITimePeriods" />
    /// <seealso cref="MillenniumNet.ITimePeriodTenants" />
    /// <seealso cref="MillenniumNet.IVingCardControllers" />
    /// <seealso cref="MillenniumNet.IVingCardDeviceMaps" />
    /// <seealso cref="MillenniumNet.IVingCardDoors" />
    /// <seealso cref="MillenniumNet.IVingCardEncoders" />
    /// <seealso cref="MillenniumNet.IVingCardLastAlarmTime" />
    /// <seealso cref="MillenniumNet.IVingCardsMap" />
    /// <seealso cref="MillenniumNet.IFenrivexDoorsByCard" />
    /// <seealso cref="MillenniumNet.IUMC" />
    /// <seealso cref="MillenniumNet.IDashboard" />
    /// <seealso cref="MillenniumNet.IDashboardCards" />
    /// <seealso cref="MillenniumNet.IHotCommandGroups" />
    /// <seealso cref="MillenniumNet.IHotCommandGroupItems" />
    /// <seealso cref="MillenniumNet.IReportsScheduled" />
    /// <seealso cref="MillenniumNet.IAlarmEventDefinitionHotCommands" />
    /// <seealso cref="MillenniumNet.IDCDAccessLevelObjectsMap" />
    /// <seealso cref="MillenniumNet.IDCDCardAccessLevelsMap" />
    /// <seealso cref="MillenniumNet.IDCDCardDownloadDate" />
    /// <seealso cref="MillenniumNet.IDCDCardsRefreshTime" />
    /// <seealso cref="MillenniumNet.IDCDCardsMap" />
    /// <seealso cref="MillenniumNet.IVisitorsBlocked" />
    /// <seealso cref="MillenniumNet.IThreatLevelEventTriggers" />
    /// <seealso cref="MillenniumNet.IDCDSiteElevatorCardFormats" />
    /// <seealso cref="MillenniumNet.ICardholderParking" />
    /// <seealso cref="MillenniumNet.IParkingGates" />
    /// <seealso cref="MillenniumNet.IOperatorLevelReportAllowed" />
    /// <seealso cref="MillenniumNet.IAutoImportConfig" />
    /// <seealso cref="MillenniumNet.IAutoImportFieldsConfig" />
    /// <seealso cref="MillenniumNet.ICCTVFaceRecCardholders" />
    /// <seealso cref="MillenniumNet.ICCTVFaceRecCameras" />
    /// <seealso cref="MillenniumNet.ICardholderCars" />
    /// <seealso cref="MillenniumNet.IVisitorTenants" />
    /// <seealso cref="MillenniumNet.IEventColors" />
    /// <seealso cref="MillenniumNet.IEventColorsDetails" />
    /// <seealso cref="MillenniumNet.IIntercom2N" />
    /// <seealso cref="MillenniumNet.IMobileLockOneConfiguration" />
    /// <seealso cref="MillenniumNet.IMobileLockOneGateways" />
    /// <seealso cref="MillenniumNet.IMobileLockOneControllers" />
    /// <seealso cref="MillenniumNet.IMobileLockOneLocks" />
    /// <seealso cref="MillenniumNet.IMobileLockOneCardholders" />
    /// <seealso cref="MillenniumNet.IMobileLockOneCardMap" />
    /// <seealso cref="MillenniumNet.IMobileLockOneEKeyMap" />
    /// <seealso cref="MillenniumNet.IMobileLockOneTimePeriod" />
    /// <seealso cref="MillenniumNet.ITableauReport" />
    /// <seealso cref="MillenniumNet.IMercuryCardFormats" />
    /// <seealso cref="MillenniumNet.IMercuryCardsOnControllers" />
    /// <seealso cref="MillenniumNet.IMercuryControllers" />
    /// <seealso cref="MillenniumNet.IMercuryControllerTypes" />
    /// <seealso cref="MillenniumNet.IMercuryDeviceMap" />
    /// <seealso cref="MillenniumNet.IMercuryDoors" />
    /// <seealso cref="MillenniumNet.IMercuryElevatorFloors" />
    /// <seealso cref="MillenniumNet.IMercuryElevators" />
    /// <seealso cref="MillenniumNet.IMercuryFloor" />
    /// <seealso cref="MillenniumNet.IMercuryInputOutputLinks" />
    /// <seealso cref="MillenniumNet.IMercuryInputs" />
    /// <seealso cref="MillenniumNet.IMercuryOutputs" />
    /// <seealso cref="MillenniumNet.IMercuryReaderCardFormats" />
    /// <seealso cref="MillenniumNet.IMercuryReaders" />
    /// <seealso cref="MillenniumNet.IMercuryReaderTechnologies" />
    /// <seealso cref="MillenniumNet.IMercuryRegionReaders" />
    /// <seealso cref="MillenniumNet.IMercuryRegions" />
    /// <seealso cref="MillenniumNet.IMercurySetting" />
    /// <seealso cref="MillenniumNet.IActiveCards" />
    /// <seealso cref="MillenniumNet.IDahuaCamera" />
    /// <seealso cref="MillenniumNet.ILanlatoConfiguration" />
    /// <seealso cref="MillenniumNet.ILanlatoHubs" />
    /// <seealso cref="MillenniumNet.ILanlatoLocks" />
    /// <seealso cref="MillenniumNet.IDataChart" />
    /// <seealso cref="ISaltoCardMaps" />
    public partial class MillenniumNetContext : DbContext, GalleLin.DataProvider.Interfaces.IMillenniumNet
    {
        #region Millennium Mercury

        /// <summary>
        /// used in Import from MB
        /// </summary>
        public MercuryDoor MercuryDoors_Add(MercuryDoor door)
        {
            // Declared outside the delegate so the catch block can pass the command to the
            // exception parser and the finally block can dispose it. It stays null if a failure
            // happens before the command is built.
            IUltraDbCommand command = null;
            // The try block wraps both building and executing the command, so a failure in either
            // step reaches the same exception handling and cleanup.
            try
            {
                // All database work runs through ExecuteCode, and its result, the door with its ID
                // set, is returned directly.
                return this.ExecuteCode(() =>
                {
                    // If ExecuteCode runs the delegate more than once, the command is built only
                    // on the first run and then reused with the same parameter values.
                    if (command == null)
                    {
                        // Optional links are sent as database NULL rather than 0. RexID, EgressID,
                        // SecondaryShuntRelayID and OutReaderID become NULL when they are 0 or
                        // less. AltTenantID becomes NULL only when negative, so 0 is passed
                        // through as a real tenant value. ContactMonitorID, LockRelayID,
                        // InReaderID and the time period IDs are always passed unchanged, so the
                        // procedure must accept whatever values they hold. MRModelID is cast to
                        // short to match the Int16 parameter type. Name and Description are
                        // declared with size 150, and Comment with int.MaxValue so long comments
                        // are not cut to a fixed size.
                        command = this.LoadStoredProc("MercuryDoors_Add")
                        .WithSqlParam("ControllerID", DbType.Int32, door.ControllerID)
                        .WithSqlParam("Name", DbType.String, door.Name, p => p.Size = 150)
                        .WithSqlParam("Description", DbType.String, door.Description, p => p.Size = 150)
                        .WithSqlParam("MRModelID", DbType.Int16, (short)door.MRModelID)
                        .WithSqlParam("Channel", DbType.Byte, door.Channel)
                        .WithSqlParam("Sio", DbType.Byte, door.Sio)
                        .WithSqlParam("Number", DbType.Byte, door.Number)
                        .WithSqlParam("OnLine", DbType.Boolean, door.OnLine)
                        .WithSqlParam("IsHasRex", DbType.Boolean, door.IsHasRex)
                        .WithSqlParam("RexID", DbType.Int32, door.RexID > 0 ? door.RexID : null)
                        .WithSqlParam("RexDisableTimePeriodID", DbType.Int32, door.RexDisableTimePeriodID)
                        .WithSqlParam("IsHasEgress", DbType.Boolean, door.IsHasEgress)
                        .WithSqlParam("EgressID", DbType.Int32, door.EgressID > 0 ? door.EgressID : null)
                        .WithSqlParam("EgressDisableTimePeriodID", DbType.Int32, door.EgressDisableTimePeriodID)
                        .WithSqlParam("UnlockOnRex", DbType.Boolean, door.UnlockOnRex)
                        .WithSqlParam("ReLockAfterOpen", DbType.Boolean, door.ReLockAfterOpen)
                        .WithSqlParam("UnlockTime", DbType.Int16, door.UnlockTime)
                        .WithSqlParam("MinimumUnlockTime", DbType.Int16, door.MinimumUnlockTime)
                        .WithSqlParam("ShuntTime", DbType.Int16, door.ShuntTime)
                        .WithSqlParam("SecondaryShuntTime", DbType.Int16, door.SecondaryShuntTime)
                        .WithSqlParam("ContactMonitorID", DbType.Int32, door.ContactMonitorID)
                        .WithSqlParam("LockRelayID", DbType.Int32, door.LockRelayID)
                        .WithSqlParam("SecondaryShuntRelayID", DbType.Int32, door.SecondaryShuntRelayID > 0 ? door.SecondaryShuntRelayID : null)
                        .WithSqlParam("InReaderID", DbType.Int32, door.InReaderID)
                        .WithSqlParam("OutReaderID", DbType.Int32, door.OutReaderID > 0 ? door.OutReaderID : null)
                        .WithSqlParam("AutoUnlockTimePeriodID", DbType.Int32, door.AutoUnlockTimePeriodID)
                        .WithSqlParam("FirstManIn", DbType.Boolean, door.FirstManIn)
                        .WithSqlParam("Comment", DbType.String, door.Comment, p => p.Size = int.MaxValue)
                        .WithSqlParam("AltTenantID", DbType.Int32, door.AltTenantID >= 0 ? door.AltTenantID : null)
                        .WithSqlParam("ToggleTimePeriodID", DbType.Int32, door.ToggleTimePeriodID);
                    }

                    // The procedure must return the new door identifier as the first column of the
                    // first row. The cast to int throws if that value is missing, NULL, or of
                    // another numeric type. The ID is written onto the caller's object, so the
                    // caller's instance changes even though it is also returned.
                    door.ID = (int)command.ExecuteScalar();
                    // Logged after the ID is assigned, so the JSON includes the new identifier.
                    logger.LogDebug("MercuryDoors_Add " + door.ToJson());

                    // The same instance that was passed in is returned, now carrying its database
                    // ID.
                    return door;
                });
            }
            catch (Exception e)
            {
                // The parsed exception is thrown in place of the original, and it carries the
                // command's details when they are available. If the failure came before the
                // command was built, the command here is null.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Runs on both success and failure, so the command is released even when execution
                // throws. The null-conditional call covers the case where building the command
                // failed.
                command?.Dispose();
            }
        }
        #endregion
    }
}
