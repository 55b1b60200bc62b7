/*
 * Runs stored procedures for three kinds of data: live object status rows, operator command
 * results (add, delete and filtered list) and operator device tokens, each in a blocking and an
 * async form. Most methods share one pattern. A command local is declared before the try and built
 * lazily with ??= inside a delegate that ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync
 * runs. Any exception is rethrown as whatever ParseException returns, and the command is disposed
 * in finally. The two device token methods instead pass the OperatorDeviceTokens_GetListCmd field
 * and a callback to _PrepareCommand, which gives the callback the command c to fill and run. Reads
 * store into a captured result local from inside the reader callback, while add and delete write
 * the procedure's scalar back into the passed object's EventID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext,
                                        IMillenniumNet,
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
        // Reads the live device status rows through ObjectStatuses_Online_GetList and never
        // returns null, because an absent result becomes an empty list. Database errors reach the
        // caller as whatever ExecutionExceptionHelper.ParseException builds, not as the raw
        // provider exception.
        public IList<ObjectStatusOnLine> ObjectStatuses_Online_GetList()
        {
            // Both locals live outside the lambda. result is kept there so the log line can see
            // it, and command so the catch can pass it to ParseException and the finally can
            // dispose it. If LoadStoredProc throws, command stays null and ParseException receives
            // null.
            IList<ObjectStatusOnLine> result = null;
            // Starts null and is assigned only inside the delegate. The catch and finally read it
            // through the closure, so they see whatever value the delegate last gave it before it
            // returned or threw.
            IUltraDbCommand command = null;
            // The try wraps the whole helper call, so exceptions from building, running or reading
            // the command, and from the logging line, all pass through the catch below.
            try
            {
                // The context itself goes to the helper along with the delegate, and the list the
                // delegate returns is what this method returns.
                return ExecutionExceptionHelper.ExecuteCode(
                    this,
                    () =>
                    {
                        // Because of ??=, if the lambda runs more than once, the command built the
                        // first time is reused instead of a second one being loaded.
                        command ??= this.LoadStoredProc("ObjectStatuses_Online_GetList");
                        // SingleResult tells the reader to expect one result set, so only the
                        // procedure's first set is read.
                        command.ExecuteStoredProc(
                            h =>
                            {
                                // ReadToList turns the result set into a list of
                                // ObjectStatusOnLine, and its null argument is passed as it
                                // stands. The assignment replaces any earlier value of result.
                                result = h.ReadToList<ObjectStatusOnLine>(null);
                            },
                            CommandBehavior.SingleResult);

                        // The message, including ToJson of the whole list, is built before
                        // LogDebug checks the level, so the list is serialized on every call.
                        // result?. keeps a null result from throwing here, and the line below
                        // still hands the caller an empty list.
                        logger.LogDebug("ObjectStatuses_Online_GetList" + Environment.NewLine + result?.ToJson());
                        // With IList as the target, [] creates a new empty List on each call, so
                        // no empty instance is shared between callers.
                        return result ?? [];
                    });
            }
            catch (Exception e)
            {
                // The helper gets the command as it stood at the failure, which is null if the
                // error came before LoadStoredProc returned.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Runs on success and failure alike. ?. covers the case where no command was ever
                // created.
                command?.Dispose();
            }
        }

        // Same read as ObjectStatuses_Online_GetList. ct is passed to the wrapper, the command and
        // the reader.
        public async Task<IList<ObjectStatusOnLine>> ObjectStatuses_Online_GetListAsync(CancellationToken ct = default)
        {
            // Captured by the async delegate and written by the ContinueWith continuation below,
            // not by the delegate's own statements.
            IList<ObjectStatusOnLine> result = null;
            IUltraDbCommand command = null;
            // The await sits inside the try, so a faulted or cancelled task from the helper is
            // caught below instead of escaping untranslated.
            try
            {
                // ct is handed to the helper as its last argument, in addition to the tokens given
                // to the command and the reader inside the delegate.
                return await ExecutionExceptionHelper.ExecuteCodeAsync(
                    this,
                    async () =>
                    {
                        // Loads the same procedure name with no parameters as the blocking method,
                        // so both forms run the same query.
                        command ??= this.LoadStoredProc("ObjectStatuses_Online_GetList");
                        // result is written by the ContinueWith continuation, which reads
                        // t.Result. A read that faulted therefore surfaces there wrapped in an
                        // AggregateException, and that is what ParseException below receives.
                        await command.ExecuteStoredProcAsync(
                                h => h.ReadToListAsync<ObjectStatusOnLine>(null, ct: ct).ContinueWith(t => result = t.Result, ct),
                                CommandBehavior.SingleResult,
                                ct: ct
                            )
                            .ConfigureAwait(false);

                        // Same message as the blocking form. If the continuation never assigned
                        // result, result?.ToJson() gives null, and concatenation treats that as
                        // empty text, so the message ends after the newline.
                        logger.LogDebug("ObjectStatuses_Online_GetList" + Environment.NewLine + result?.ToJson());
                        // Same fallback as the blocking method, so the task never completes with a
                        // null list.
                        return result ?? [];
                    },
                    ct)
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Every exception is caught, including an OperationCanceledException from ct, so
                // cancellation also reaches the caller as whatever ParseException returns.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposal is awaited inside finally, so the command is released before the
                // returned task completes, including when it ends cancelled or faulted.
                if (command is not null)
                {
                    // The explicit null check is needed because the command is still null when the
                    // failure happened before LoadStoredProc returned.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }


        // Inserts an operator command result and writes the int the procedure returns back into
        // result.EventID, so the caller's object is changed in place. result must not be null,
        // since its properties are read before anything is sent.
        public void OperatorCommandResult_Add(OperatorCommandResult result)
        {
            // Assigned only once the whole LoadStoredProc chain completes. An exception thrown
            // while reading result's properties, such as when result itself is null, leaves it
            // null for the catch and finally.
            IUltraDbCommand command = null;
            try
            {
                // The helper's return value is not used. The method's only output is the EventID
                // written into result.
                ExecutionExceptionHelper.ExecuteCode(
                    this,
                    () =>
                    {
                        // Each SQL parameter name comes from nameof on the property, so
                        // result.OperatorID is sent as "OperatorID". Renaming a property therefore
                        // renames the parameter the procedure receives, and the two must be kept
                        // in step.
                        command ??= this.LoadStoredProc("OperatorCommandResult_Add")
                            .WithSqlParam(nameof(result.OperatorID), result.OperatorID)
                            .WithSqlParam(nameof(result.CommandID), result.CommandID)
                            .WithSqlParam(nameof(result.ObjectID), result.ObjectID)
                            .WithSqlParam(nameof(result.ObjectTypeID), result.ObjectTypeID)
                            .WithSqlParam(nameof(result.Result), result.Result)
                            .WithSqlParam(nameof(result.Time), result.Time)
                            .WithSqlParam(nameof(result.WorkorderID), result.WorkorderID)
                            .WithSqlParam(nameof(result.WorkorderStatusID), result.WorkorderStatusID);
                        // ExecuteScalar reads the first column of the first row as an int. That
                        // value replaces whatever EventID held before the call.
                        result.EventID = command.ExecuteScalar<int>();
                    });
            }
            catch (Exception e)
            {
                // If the scalar read fails, the assignment never runs and EventID keeps the value
                // it had before the call.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Runs after both a successful insert and a failed one.
                command?.Dispose();
            }
        }

        // Async form of OperatorCommandResult_Add. It sends the same eight parameters and
        // overwrites result.EventID only when the awaited scalar returns, so callers should read
        // EventID only after awaiting the task.
        public async Task OperatorCommandResult_AddAsync(OperatorCommandResult result, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                // The helper's task is awaited with ConfigureAwait(false), so the catch and
                // finally below need not resume on the caller's synchronization context.
                await ExecutionExceptionHelper.ExecuteCodeAsync(
                        this,
                        async () =>
                        {
                            // EventID is not among the parameters, in this form or the blocking
                            // one, so the procedure never sees the object's current EventID.
                            command ??= this.LoadStoredProc("OperatorCommandResult_Add")
                                .WithSqlParam(nameof(result.OperatorID), result.OperatorID)
                                .WithSqlParam(nameof(result.CommandID), result.CommandID)
                                .WithSqlParam(nameof(result.ObjectID), result.ObjectID)
                                .WithSqlParam(nameof(result.ObjectTypeID), result.ObjectTypeID)
                                .WithSqlParam(nameof(result.Result), result.Result)
                                .WithSqlParam(nameof(result.Time), result.Time)
                                .WithSqlParam(nameof(result.WorkorderID), result.WorkorderID)
                                .WithSqlParam(nameof(result.WorkorderStatusID), result.WorkorderStatusID);
                            // ct reaches both the wrapper and the scalar call.
                            result.EventID = await command.ExecuteScalarAsync<int>(ct: ct);
                        },
                        ct)
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Handles failures as the blocking form does. A cancellation through ct is caught
                // here too and translated.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command is not null)
                {
                    // Awaited inside finally, so the command is released before the task
                    // completes, whether the insert succeeded, failed or was cancelled.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }


        // Runs OperatorCommandResult_Delete and, like Add, overwrites result.EventID with the int
        // the procedure returns. result must not be null.
        public void OperatorCommandResult_Delete(OperatorCommandResult result)
        {
            IUltraDbCommand command = null;
            try
            {
                // The delegate returns nothing. The change to result.EventID is the method's only
                // effect visible to the caller.
                ExecutionExceptionHelper.ExecuteCode(
                    this,
                    () =>
                    {
                        // Only the four key fields go to the delete procedure. Result, Time,
                        // WorkorderID and WorkorderStatusID on the object are ignored, so two
                        // objects differing only in those fields produce the same call.
                        command ??= this.LoadStoredProc("OperatorCommandResult_Delete")
                            .WithSqlParam(nameof(result.OperatorID), result.OperatorID)
                            .WithSqlParam(nameof(result.CommandID), result.CommandID)
                            .WithSqlParam(nameof(result.ObjectID), result.ObjectID)
                            .WithSqlParam(nameof(result.ObjectTypeID), result.ObjectTypeID);
                        // Example: if the procedure's first row holds 3 in its first column,
                        // EventID becomes 3 even though this is a delete. What that number means
                        // is decided by the procedure.
                        result.EventID = command.ExecuteScalar<int>();
                    });
            }
            catch (Exception e)
            {
                // A failed delete leaves EventID unchanged, because the assignment never ran.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposes the command whatever the outcome of the delete.
                command?.Dispose();
            }
        }

        // Async form of OperatorCommandResult_Delete. It sends the same four key fields and sets
        // EventID only after the awaited scalar returns.
        public async Task OperatorCommandResult_DeleteAsync(OperatorCommandResult result, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(
                        this,
                        async () =>
                        {
                            command ??= this.LoadStoredProc("OperatorCommandResult_Delete")
                                .WithSqlParam(nameof(result.OperatorID), result.OperatorID)
                                .WithSqlParam(nameof(result.CommandID), result.CommandID)
                                .WithSqlParam(nameof(result.ObjectID), result.ObjectID)
                                .WithSqlParam(nameof(result.ObjectTypeID), result.ObjectTypeID);
                            // ct reaches the scalar call here and, below, the helper as well.
                            result.EventID = await command.ExecuteScalarAsync<int>(ct: ct);
                        },
                        ct)
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command is not null)
                {
                    // Release happens before the returned task completes, on success, failure or
                    // cancellation alike.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }


        // All four filters default to null. Each one is sent under its own parameter name via
        // nameof, so renaming a parameter of this method changes the name the procedure sees.
        public IList<OperatorCommandResult> OperatorCommandResult_GetList(int? OperatorID = null, HardwareCommands? CommandID = null, int? ObjectID = null, ObjectType? ObjectTypeID = null)
        {
            // Stays null unless the reader callback assigns it. This method has no empty-list
            // fallback, so a null value goes back to the caller unchanged.
            IList<OperatorCommandResult> result = null;
            IUltraDbCommand command = null;
            try
            {
                // The helper's type argument is written out explicitly, and the list the delegate
                // returns goes straight back to the caller.
                return ExecutionExceptionHelper.ExecuteCode<IList<OperatorCommandResult>>(
                    this,
                    () =>
                    {
                        // Example: OperatorCommandResult_GetList(OperatorID: 5) sends "OperatorID"
                        // with 5 and the other three names with null. What a null filter does is
                        // decided by WithSqlParam and the procedure.
                        command ??= this.LoadStoredProc("OperatorCommandResult_GetList")
                            .WithSqlParam(nameof(OperatorID), OperatorID)
                            .WithSqlParam(nameof(CommandID), CommandID)
                            .WithSqlParam(nameof(ObjectID), ObjectID)
                            .WithSqlParam(nameof(ObjectTypeID), ObjectTypeID);
                        // Unlike the status read, no CommandBehavior is passed and nothing is
                        // written to the debug log.
                        command.ExecuteStoredProc(h => { result = h.ReadToList<OperatorCommandResult>(null); });
                        // Returned with no ?? fallback, so callers must handle a null list
                        // themselves.
                        return result;
                    });
            }
            catch (Exception e)
            {
                // The command is passed along so ParseException sees the call that failed, or null
                // if building it threw.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposes the command after the read, on success or failure.
                command?.Dispose();
            }
        }

        // ct comes after the four optional filters, so a caller that wants only a token passes it
        // by name, as ct: token.
        public async Task<IList<OperatorCommandResult>> OperatorCommandResult_GetListAsync(
            int? OperatorID = null,
            HardwareCommands? CommandID = null,
            int? ObjectID = null,
            ObjectType? ObjectTypeID = null,
            CancellationToken ct = default)
        {
            // Assigned by the awaited read inside the reader callback. There is no ContinueWith
            // step here, unlike the async status read.
            IList<OperatorCommandResult> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(
                        this,
                        async () =>
                        {
                            // Same four filters and parameter names as the blocking GetList.
                            command ??= this.LoadStoredProc("OperatorCommandResult_GetList")
                                .WithSqlParam(nameof(OperatorID), OperatorID)
                                .WithSqlParam(nameof(CommandID), CommandID)
                                .WithSqlParam(nameof(ObjectID), ObjectID)
                                .WithSqlParam(nameof(ObjectTypeID), ObjectTypeID);
                            // ct reaches both the procedure call and the reader. No
                            // CommandBehavior is passed, matching the blocking form.
                            await command.ExecuteStoredProcAsync(
                                    async h => result = await h.ReadToListAsync<OperatorCommandResult>(null, ct: ct),
                                    ct: ct)
                                .ConfigureAwait(false);

                            // As in the blocking form, result is returned without an empty-list
                            // fallback.
                            return result;
                        },
                        ct)
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Cancellations and database errors alike go through ParseException before
                // reaching the caller.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command is not null)
                {
                    // Only a command that was actually created is disposed, and the disposal is
                    // awaited before the task completes.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        // Lists registered device tokens, optionally narrowed by operator and token. Because of
        // the empty-list fallback, callers never receive null.
        public IList<OperatorDeviceToken> OperatorDeviceTokens_GetList(int? operatorID = null, string deviceToken = null)
        {
            // No try, catch or finally appears here. Building, disposing and error handling for
            // the command are left to _PrepareCommand, which receives the
            // OperatorDeviceTokens_GetListCmd field and this callback.
            return _PrepareCommand<OperatorDeviceToken>(
                OperatorDeviceTokens_GetListCmd,
                c =>
                {
                    // Declared inside the callback, so each run of the callback starts from null
                    // instead of keeping a value from an earlier run.
                    IList<OperatorDeviceToken> result = null;
                    // Parameters are set inside the callback on every call, so each execution
                    // sends this call's operatorID and deviceToken.
                    _OperatorDeviceTokens_SetParams(c, operatorID, deviceToken);
                    // Unlike the status read, no CommandBehavior is passed. Each row is read as an
                    // OperatorDeviceToken.
                    c.ExecuteStoredProc(h => { result = h.ReadToList<OperatorDeviceToken>(null); });
                    // Only operatorID appears in the log prefix, and deviceToken is not written
                    // there. The message is still built in full on every call, whatever the log
                    // level.
                    logger.LogDebug($"{nameof(OperatorDeviceTokens_GetList)} @OperatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");
                    // Same empty-list fallback as the status read, applied inside the callback
                    // before its value goes back to _PrepareCommand.
                    return result ?? [];
                });
        }

        // Same query as OperatorDeviceTokens_GetList with the same command and parameter setup; ct
        // is passed to both the stored procedure call and the reader.
        public async Task<IList<OperatorDeviceToken>> OperatorDeviceTokens_GetListAsync(int? operatorID = null, string deviceToken = null, CancellationToken ct = default)
        {
            // ct is passed to _PrepareCommand as its third argument, as well as to the calls
            // inside the callback.
            return await _PrepareCommand<OperatorDeviceToken>(
                OperatorDeviceTokens_GetListCmd,
                async c =>
                {
                    // A fresh local on each run of the callback, as in the blocking form.
                    IList<OperatorDeviceToken> result = null;
                    // Parameters are applied before the await, so the command carries this call's
                    // values before the procedure starts.
                    _OperatorDeviceTokens_SetParams(c, operatorID, deviceToken);
                    // ConfigureAwait(false) on both the inner read and the outer call keeps
                    // continuations off any captured synchronization context.
                    await c.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<OperatorDeviceToken>(null, ct: ct).ConfigureAwait(false), ct: ct)
                        .ConfigureAwait(false);
                    // Uses nameof of the blocking method, so blocking and async calls produce
                    // identical log prefixes.
                    logger.LogDebug($"{nameof(OperatorDeviceTokens_GetList)} @OperatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");
                    // Empty-list fallback identical to the blocking form.
                    return result ?? [];
                },
                ct).ConfigureAwait(false);
        }
    }
}
