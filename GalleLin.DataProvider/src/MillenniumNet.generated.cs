/*
 * Wraps stored procedures for Mercury elevators as methods of the partial database context: one
 * lists elevators, one updates a row, and two check whether an input or an output may be used,
 * each check in a sync and an async form. Every method follows one pattern. It declares the
 * command outside the try, builds it with LoadStoredProc and WithSqlParam inside a delegate, and
 * runs that delegate through ExecutionExceptionHelper. On failure it throws whatever
 * ParseException returns, and it disposes the command in finally. Twin sync and async methods send
 * the same procedure name and parameter list, so a change to one must be made to both.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using System.Threading;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;
using Npgsql;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Extensions;

namespace GalleLin.DataProvider
{
    #region DbContextClass
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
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

        // Lists elevators through MercuryElevators_GetList, sending the three optional filters.
        // Each filter is null when the caller leaves it out, and how a null filter narrows the
        // rows is decided by the procedure. The token goes only to the helper, because the list
        // call itself takes none.
        public async Task<IList<Models.MillenniumNet.MercuryElevator>> MercuryElevators_GetListAsync(int? ID = default, int? ControllerID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            // Declared outside the delegate and filled inside it, so the delegate's return value
            // is the same list.
            IList<Models.MillenniumNet.MercuryElevator> result = null;
            // Declared outside the try so that catch and finally can reach it. It stays null if
            // the failure happens before LoadStoredProc returns, and ParseException then gets
            // null.
            IUltraDbCommand command = null;
            try
            {
                // Whatever ExecuteCodeAsync returns from the delegate is returned straight to the
                // caller.
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // The parameter names must match the procedure's parameter names. These use
                    // the overload without a DbType, so the nullable ints are passed as they
                    // stand.
                    command = this.LoadStoredProc("MercuryElevators_GetList")
                         .WithSqlParam("ID", ID)
                         .WithSqlParam("ControllerID", ControllerID)
                         .WithSqlParam("OperatorID", OperatorID);

    
    
                   // Only the procedure name is logged here, not the filter values.
                   logger.LogDebug($"MercuryElevators_GetList");
    
                   // Maps each returned row to a MercuryElevator.
                   result = command.ExecuteStoredProcedureList<Models.MillenniumNet.MercuryElevator>();
                   return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The exception ParseException builds from the command, the original error and the
                // logger replaces ex, so callers never see ex directly.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Runs after both success and failure. The null check covers a failure that
                // happened before the command was built.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        // Writes the editable fields of one elevator through MercuryElevators_Update, keyed by
        // elevator.ID, and returns nothing. Every field is sent with an explicit DbType. Name and
        // Description are capped at 150 characters, and Comment has int.MaxValue as its size.
        public void MercuryElevators_Update(Models.MillenniumNet.MercuryElevator elevator)
        {
            // Same scoping as in the list method: catch and finally need it, and it may still be
            // null there.
            IUltraDbCommand command = null;
            try
            {
                // The sync helper is used, so the whole update blocks the calling thread.
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // If the delegate runs more than once, the captured command already exists and
                    // is reused instead of being built a second time with duplicate parameters.
                    if(command == null)
                    command = this.LoadStoredProc("MercuryElevators_Update")
                         .WithSqlParam("ID", DbType.Int32, elevator.ID)
                         .WithSqlParam("Name", DbType.String, elevator.Name, p => p.Size = 150)
                         .WithSqlParam("Description", DbType.String, elevator.Description, p => p.Size = 150)
                         .WithSqlParam("OnLine", DbType.Boolean, elevator.OnLine)
                         .WithSqlParam("NoFeedback", DbType.Boolean, elevator.NoFeedback)
                         .WithSqlParam("InputSelectionTime", DbType.Byte, elevator.InputSelectionTime)
                         .WithSqlParam("OutputPulseTime", DbType.Byte, elevator.OutputPulseTime)
                         .WithSqlParam("Comment", DbType.String, elevator.Comment, p => p.Size = int.MaxValue);
    
                    // The affected-row count is discarded, so an ID that matches no row is not
                    // reported here.
                    command.ExecuteNonQuery();
    
                   // Logged only after the procedure succeeds, so failed updates reach the log
                   // through ParseException and not this line. ToJson serializes the whole
                   // elevator.
                   logger.LogDebug($"MercuryElevators_Update {elevator.ToJson()}");
                });
            }
            catch (Exception ex)
            {
                // Same rethrow rule as the other methods: the exception returned by ParseException
                // replaces ex.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The null-conditional call skips disposal when the command was never built.
                command?.Dispose();
            }
        }

        // Async twin of MercuryElevators_Update. Its parameter list, types and sizes must stay
        // identical to the sync version.
        public async Task MercuryElevators_UpdateAsync(Models.MillenniumNet.MercuryElevator elevator, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                // ct reaches both the helper and the execute call below.
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Same reuse guard as the sync update: a second run of the delegate keeps the
                    // command it already built.
                    if(command == null)
                    command = this.LoadStoredProc("MercuryElevators_Update")
                         .WithSqlParam("ID", DbType.Int32, elevator.ID)
                         .WithSqlParam("Name", DbType.String, elevator.Name, p => p.Size = 150)
                         .WithSqlParam("Description", DbType.String, elevator.Description, p => p.Size = 150)
                         .WithSqlParam("OnLine", DbType.Boolean, elevator.OnLine)
                         .WithSqlParam("NoFeedback", DbType.Boolean, elevator.NoFeedback)
                         .WithSqlParam("InputSelectionTime", DbType.Byte, elevator.InputSelectionTime)
                         .WithSqlParam("OutputPulseTime", DbType.Byte, elevator.OutputPulseTime)
                         .WithSqlParam("Comment", DbType.String, elevator.Comment, p => p.Size = int.MaxValue);
    
                    // Cancelling ct can stop the update while it runs. The exception that raises
                    // is then passed through ParseException like any other failure.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
    
                   // Logged after success only, as in the sync version.
                   logger.LogDebug($"MercuryElevators_Update {elevator.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Same rethrow rule: the exception ParseException returns replaces ex.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // DisposeAsync is used here because the method is async. The null check again
                // covers an early failure.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        // Asks MercuryElevators_ValidateInput whether InputID is acceptable. ElevatorID is null
        // when no elevator is given, and it is still sent typed as Int32.
        public bool MercuryElevators_ValidateInput(int InputID, int? ElevatorID = default)
        {
            // Same scoping as the other methods.
            IUltraDbCommand command = null;
            try
            {
                // The bool the delegate returns passes out through ExecuteCode unchanged.
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Reuse guard, as in the update methods.
                    if(command == null)
                    command = this.LoadStoredProc("MercuryElevators_ValidateInput")
                         .WithSqlParam("InputID", DbType.Int32, InputID)
                         .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID);
    
    
                    // Only a scalar equal to 1 counts as valid. For example, 1 gives true, while 0
                    // or 2 gives false. A null scalar converts to 0 and gives false, but a DBNull
                    // value makes Convert.ToInt32 throw InvalidCastException, which ends in
                    // ParseException.
                    var result = Convert.ToInt32(command.ExecuteScalar()) == 1;
                   // The log shows both arguments with @ names, next to the outcome.
                   logger.LogDebug($"MercuryElevators_ValidateInput @InputID={InputID}, @ElevatorID={ElevatorID} {result}");
                   // Returned to ExecuteCode, which hands it back to the caller.
                   return result;
                });
            }
            catch (Exception ex)
            {
                // Same rethrow rule as the other methods.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposes only a command that was built.
                command?.Dispose();
            }
        }

        // Async twin of MercuryElevators_ValidateInput, with the same parameters and the same rule
        // that only 1 means valid.
        public async Task<bool> MercuryElevators_ValidateInputAsync(int InputID, int? ElevatorID = default, CancellationToken ct = default)
        {
            // Same scoping as in the sync check.
            IUltraDbCommand command = null;
            try
            {
                // The awaited bool from the helper is the method's result.
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Same reuse guard.
                    if(command == null)
                    command = this.LoadStoredProc("MercuryElevators_ValidateInput")
                         .WithSqlParam("InputID", DbType.Int32, InputID)
                         .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID);
    
    
                    // The scalar is awaited before conversion, and the null and DBNull cases
                    // behave as in the sync version.
                    var result = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false)) == 1;
                   // Logs the same text as the sync version, so the log does not show which form
                   // ran.
                   logger.LogDebug($"MercuryElevators_ValidateInput @InputID={InputID}, @ElevatorID={ElevatorID} {result}");
                   // Returned through the helper to the caller.
                   return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Same rethrow rule.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Async disposal, skipped when the command was never built.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        // Output counterpart of the input check: it asks MercuryElevators_ValidateOutput about
        // OutputID for an optional ElevatorID.
        public bool MercuryElevators_ValidateOutput(int OutputID, int? ElevatorID = default)
        {
            // Same scoping as in the input check.
            IUltraDbCommand command = null;
            try
            {
                // The bool the delegate returns passes out through ExecuteCode unchanged.
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Same reuse guard.
                    if(command == null)
                    command = this.LoadStoredProc("MercuryElevators_ValidateOutput")
                         .WithSqlParam("OutputID", DbType.Int32, OutputID)
                         .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID);
    
    
                    // As with inputs, only a scalar equal to 1 gives true. For example, 0 gives
                    // false.
                    var result = Convert.ToInt32(command.ExecuteScalar()) == 1;
                   // Logs the output ID, the elevator ID and the outcome.
                   logger.LogDebug($"MercuryElevators_ValidateOutput @OutputID={OutputID}, @ElevatorID={ElevatorID} {result}");
                   // Returned to ExecuteCode.
                   return result;
                });
            }
            catch (Exception ex)
            {
                // Same rethrow rule.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposes only a command that was built.
                command?.Dispose();
            }
        }

        // Async twin of MercuryElevators_ValidateOutput, sending the same two parameters.
        public async Task<bool> MercuryElevators_ValidateOutputAsync(int OutputID, int? ElevatorID = default, CancellationToken ct = default)
        {
            // Same scoping as in the sync check.
            IUltraDbCommand command = null;
            try
            {
                // The awaited bool from the helper is the method's result.
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Same reuse guard.
                    if(command == null)
                    command = this.LoadStoredProc("MercuryElevators_ValidateOutput")
                         .WithSqlParam("OutputID", DbType.Int32, OutputID)
                         .WithSqlParam("ElevatorID", DbType.Int32, ElevatorID);
    
    
                    // Awaits the scalar and then applies the same equal-to-1 test.
                    var result = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false)) == 1;
                   // Logs the same text as the sync version.
                   logger.LogDebug($"MercuryElevators_ValidateOutput @OutputID={OutputID}, @ElevatorID={ElevatorID} {result}");
                   // Returned through the helper.
                   return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Same rethrow rule.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Async disposal, skipped when the command was never built.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
    #endregion
}
