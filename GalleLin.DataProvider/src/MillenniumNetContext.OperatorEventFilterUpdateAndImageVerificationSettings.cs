/*
 * Runs stored procedures that update an operator event filter, check whether a filter name is
 * accepted, and read and write one operator's image verification settings. Every method follows
 * the same pattern. It declares a command variable outside the try block, then builds and runs the
 * command inside a delegate passed to ExecutionExceptionHelper. It logs the outcome at debug level
 * after the call succeeds. Any exception is turned into the one returned by ParseException, and
 * finally disposes the command if one was built. The sync and async twins build identical
 * parameter lists, and the async ones pass the cancellation token to both the helper and the
 * command.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common.Interfaces;
using GalleLin.Common;
using GalleLin.Common.DependencyInjection;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.Core;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Configuration;
using GalleLin.DataProvider.Models.Report.Configuration;
using GalleLin.DataProvider.Repository.MillenniumNet;

namespace GalleLin.DataProvider
{
    /// <summary>
    /// Millennium Database
    /// </summary>
    public partial class MillenniumNetContext : DbContext,
        IMillenniumNet,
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
        #region operator_EventFilter
        // Sends the filter's ID, Name and Description to the OperatorEventFilter_Update procedure
        // and returns nothing. Name and Description are declared with size 150, and the procedure
        // decides what matches or changes.
        public void OperatorEventFilter_Update(OperatorEventFilter filter)
        {
            // Declared outside the try block so that both the catch block, which hands it to
            // ParseException, and the finally block, which disposes it, can reach the command
            // built inside the delegate.
            IUltraDbCommand command = null;
            try
            {

                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The ??= builds the command only while the variable is still null. If the
                    // helper runs the delegate more than once, the command already built is reused
                    // instead of a second one being created and left undisposed.
                    command ??= ((DbContext)this).LoadStoredProc("OperatorEventFilter_Update")
                        .WithSqlParam("ID", DbType.Int32, filter.ID)
                        .WithSqlParam("Name", DbType.String, filter.Name, p => p.Size = 150)
                        .WithSqlParam("Description", DbType.String, filter.Description, p => p.Size = 150);
                    // The affected-row count returned by ExecuteNonQuery is discarded, so an ID
                    // that matches no row does not surface as an error here.
                    command.ExecuteNonQuery();

                    // Serializes the whole filter to JSON for the debug log. It is reached only
                    // after the procedure call returns without throwing.
                    logger.LogDebug($"OperatorEventFilter_Update {filter.ToJson()}");
                });
            }
            catch (Exception e)
            {
                // The exception thrown is whatever ParseException returns for this command and
                // error. The command is still null here when the failure happened before it was
                // assigned.
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                // Runs on success and on failure alike. The null check covers failures that occur
                // before the command exists.
                command?.Dispose();
            }
        }

        // Asynchronous twin of OperatorEventFilter_Update with the same procedure, parameters and
        // logging. The token reaches both the helper and the command execution.
        public async Task OperatorEventFilter_UpdateAsync(OperatorEventFilter filter, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= ((DbContext)this).LoadStoredProc("OperatorEventFilter_Update")
                        .WithSqlParam("ID", DbType.Int32, filter.ID)
                        .WithSqlParam("Name", DbType.String, filter.Name, p => p.Size = 150)
                        .WithSqlParam("Description", DbType.String, filter.Description, p => p.Size = 150);
                    // ConfigureAwait(false) means the rest of the delegate, including the log
                    // call, does not need to resume on the caller's synchronization context.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"OperatorEventFilter_Update {filter.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                // Disposal is awaited through DisposeAsync so that cleanup of the command also
                // stays asynchronous.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        // Asks the OperatorEventFilter_ValidateName procedure about a name, optionally together
        // with a filter ID. ID defaults to null and is passed to the procedure as it is. The
        // method returns true only when the procedure's scalar result converts to exactly 1.
        public bool OperatorEventFilter_ValidateName(string Name, int? ID = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= ((DbContext)this).LoadStoredProc("OperatorEventFilter_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
                    // For example, a scalar of 1 gives true, while 0 or 2 gives false. A null
                    // scalar, as when the procedure returns no rows, converts to 0 and also gives
                    // false.
                    var ret = 1 == Convert.ToInt32(command.ExecuteScalar());
                    // Logs both inputs and the computed result, so a rejected name can be traced
                    // back to the exact Name and ID that were sent.
                    logger.LogDebug($"OperatorEventFilter_ValidateName @Name={Name} @ID={ID} {ret}");
                    return ret;
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        // Asynchronous twin of OperatorEventFilter_ValidateName. It applies the same rule that
        // only a scalar equal to 1 counts as true.
        public async Task<bool> OperatorEventFilter_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= ((DbContext)this).LoadStoredProc("OperatorEventFilter_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
                    // The scalar is awaited first and converted afterwards, so the conversion
                    // rules match the synchronous version.
                    var ret = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"OperatorEventFilter_ValidateName @Name={Name} @ID={ID} {ret}");
                    return ret;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion

        #region operator_image_verification_settings (2.10)
        // Despite its name, this method returns a single setting object. It reads all rows
        // returned by OperatorImageVerificationSettings_GetList for the operator and returns the
        // first one.
        public OperatorImageVerificationSetting OperatorImageVerificationSettings_GetList(int OperatorID)
        {
            // Declared outside the delegate because it is assigned inside the reader callback, and
            // it is read again after ExecuteStoredProc returns.
            IList<OperatorImageVerificationSetting> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= ((DbContext)this).LoadStoredProc("OperatorImageVerificationSettings_GetList")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    // CommandBehavior.SingleResult limits reading to the first result set, which
                    // is the only one ReadToList consumes here.
                    command.ExecuteStoredProc(h =>
                    {
                        result = h.ReadToList<OperatorImageVerificationSetting>();
                    }, CommandBehavior.SingleResult);

                    // The null-conditional call keeps logging from failing when the callback
                    // assigned nothing.
                    logger.LogDebug($"OperatorImageVerificationSettings_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                    // Any rows after the first are ignored. With no rows, indexing the list
                    // throws, and that error passes through ParseException like any other.
                    return result[0];
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        // Asynchronous twin of OperatorImageVerificationSettings_GetList. It also returns only the
        // first row read.
        public async Task<OperatorImageVerificationSetting> OperatorImageVerificationSettings_GetListAsync(int OperatorID, CancellationToken ct = default)
        {
            IList<OperatorImageVerificationSetting> result = null;
            IUltraDbCommand command = null;
            try
            {
                // The explicit type argument fixes the helper's result type to the single setting
                // returned from the delegate.
                return await ExecutionExceptionHelper.ExecuteCodeAsync<OperatorImageVerificationSetting>(this, async () =>
                {
                    command ??= ((DbContext)this).LoadStoredProc("OperatorImageVerificationSettings_GetList")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    await command.ExecuteStoredProcAsync(h =>
                    {
                        // The callback runs while ExecuteStoredProcAsync is in progress, so result
                        // is set before the awaited call completes and the log line reads it.
                        result = h.ReadToList<OperatorImageVerificationSetting>();
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                    logger.LogDebug($"OperatorImageVerificationSettings_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                    // As in the synchronous version, an empty result list makes this index throw
                    // inside the helper.
                    return result[0];
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        // Writes one operator's image verification settings through
        // OperatorImageVerificationSettings_Update. The OperatorID is passed separately from the
        // settings object.
        public void OperatorImageVerificationSettings_Update(OperatorImageVerificationSetting settings, int OperatorID)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The declared parameter types set the ranges the values are expected to fit:
                    // WindowsOnScreen is a byte (0 to 255) and SecondsToDisplay is a 16-bit
                    // integer (-32768 to 32767).
                    command ??= ((DbContext)this).LoadStoredProc("OperatorImageVerificationSettings_Update")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("Enabled", DbType.Boolean, settings.Enabled)
                        .WithSqlParam("ShowInPopup", DbType.Boolean, settings.ShowInPopup)
                        .WithSqlParam("WindowsOnScreen", DbType.Byte, settings.WindowsOnScreen)
                        .WithSqlParam("SecondsToDisplay", DbType.Int16, settings.SecondsToDisplay);

                    // As with the filter update, the affected-row count is discarded.
                    command.ExecuteNonQuery();

                    // The log line pairs the OperatorID with the JSON of the settings that were
                    // sent.
                    logger.LogDebug($"OperatorImageVerificationSettings_Update @OperatorID={OperatorID}, {settings?.ToJson()}");
                });
            }
            catch (Exception e)
            {
                // Errors follow the same path as the other methods: ParseException receives the
                // command, which may still be null, along with the original exception.
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                // Disposes the command on every path once it has been assigned.
                command?.Dispose();
            }
        }
        #endregion
    }
}
