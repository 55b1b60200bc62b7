/*
 * Reads Mercury input/output links and adds, checks and deletes Mercury inputs through SQL Server
 * stored procedures, as one part of the partial database context class. Every method follows the
 * same path: build an IUltraDbCommand with LoadStoredProc and WithSqlParam, run it inside a
 * delegate passed to ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync, write a debug log
 * line, and return the mapped result. The command variable is declared outside the delegate so
 * that the catch block can hand it to ParseException and the finally block can dispose it. The
 * async methods mirror their sync partners, using the same procedure names and parameters, and
 * also accept a CancellationToken.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using static GalleLin.DataProvider.Extensions.EFExtensions;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;


namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext :
                                                        DbContext, IMillenniumNet,
                                                        ICustomerDatabase,
                                                        ICommonDb,
                                                        IGetDbConnection,
                                                        IDisposable,
                                                        ITenants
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
        // Returns the link rows that the MercuryInputOutputLinks_GetList procedure selects for the
        // given ControllerID and OperatorID. Either argument may be null; the null is passed to
        // the procedure unchanged, and the procedure decides how a null filter is applied. If the
        // procedure returns no rows, the result is an empty list, not null.
        public async Task<IList<MercuryInputOutputLink>> MercuryInputOutputLinks_GetListAsync(int? ControllerID = null, int? OperatorID = null, CancellationToken ct = default)
        {
            // Declared outside the delegate so that the debug log line and the return statement
            // can use the same list that the reader callback fills.
            List<MercuryInputOutputLink> result = null;
            // Held outside the try block so that the catch block can pass it to ParseException and
            // the finally block can dispose it. It stays null if the failure happens before
            // LoadStoredProc returns.
            IUltraDbCommand command = null;

            try
            {
                // The helper receives this context, the work delegate and the token, and whatever
                // value the delegate returns becomes the value of this method.
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<MercuryInputOutputLink>>(this, async () =>
                {
                    // The list is created inside the delegate, and the command below is built
                    // without a null check. As a result, every run of the delegate starts from a
                    // fresh list and a fresh command.
                    result = new List<MercuryInputOutputLink>();

                    // Parameter names must match the procedure's parameter names. The nullable
                    // ints are passed as they are, so a null argument reaches the procedure as a
                    // null parameter.
                    command = this
                                 .LoadStoredProc("MercuryInputOutputLinks_GetList")
                                 .WithSqlParam("ControllerID", ControllerID)
                                 .WithSqlParam("OperatorID", OperatorID);

                    // The callback reads only the first result set, because SingleResult is
                    // requested. Any further result sets the procedure returns are not consumed.
                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        // Columns are read by ordinal, not by name, so this mapping depends on the
                        // procedure returning its columns in exactly this order. If the
                        // procedure's select list is reordered, values will land in the wrong
                        // properties or the casts will throw.
                        while (h.Reader.Read())
                        {
                            var a = new MercuryInputOutputLink();
                            // The non-nullable casts require the column to hold a boxed value of
                            // that exact type. For example, a bigint column would not unbox to int
                            // and would raise an InvalidCastException.
                            a.ID = (int)h.Reader[0];
                            a.ControllerID = (int)h.Reader[1];
                            a.SourceObjectID = (int?)h.Reader[2];
                            a.DestinationObjectID = (int)h.Reader[3];
                            a.OutputState = (bool?)h.Reader[4];
                            a.InputActionID = (int)h.Reader[5];
                            a.DoorModeMask = (byte?)h.Reader[6];
                            a.TimePeriodOrTaskID = (int?)h.Reader[7];
                            // Ordinals 8 and 12 are not read into any property, so the index jumps
                            // from 7 to 9 here and later from 11 to 13.
                            a.OutputActionID = (int?)h.Reader[9];
                            a.OutputDeviceTypeID = (int?)h.Reader[10];
                            a.OnTime = (int?)h.Reader[11];
                            a.SourceObjectName = (string)h.Reader[13];
                            a.DestinationObjectName = (string)h.Reader[14];
                            a.InputActionName = (string)h.Reader[15];
                            a.DoorModeName = (string)h.Reader[16];
                            a.OutputActionName = (string)h.Reader[17];
                            // OutputName is read only when the result set has at least 19 columns.
                            // With exactly 18 columns (ordinals 0 to 17), the property keeps its
                            // default value.
                            if (h.Reader.FieldCount > 18) a.OutputName = (string)h.Reader[18];
                            result.Add(a);
                        }
                    }, CommandBehavior.SingleResult);
                    // Serialises the whole list to JSON on every call, so the cost of this line
                    // grows with the number of rows returned.
                    logger.LogDebug($"MercuryInputOutputLinks_GetList @ControllerID={ControllerID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                    return result;
                }, ct).ConfigureAwait(false);

            }
            catch (Exception e)
            {
                // ParseException builds the exception that is thrown from here, given the command
                // (possibly null) and the original error. Callers therefore see that exception
                // rather than the raw one.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The null check covers a failure before the command was created. Only the command
                // held by the variable at this point is disposed.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }



        // Inserts one Mercury input through the MercuryInputs_Add procedure and returns the same
        // object it was given, now with ID set to the value the procedure returns. Input must not
        // be null, because its properties are read while the parameters are built.
        public MercuryInput MercuryInputs_Add(MercuryInput Input)
        {
            // Declared outside the delegate for the same reason as in the other methods: the catch
            // and finally blocks need to reach the command.
            IUltraDbCommand command = null;

            try
            {
                // Runs the insert through the synchronous helper; the MercuryInput the delegate
                // returns is the result of this method.
                return ExecutionExceptionHelper.ExecuteCode<MercuryInput>(this, () =>
                {
                    // The command is created only if it does not exist yet. If the helper runs the
                    // delegate more than once, the command and parameters built on the first run
                    // are reused.
                    if (command == null)
                    {
                        // Name and Description are sized to 150 and Comment to Int32.MaxValue. The
                        // MRModelID value is cast to short, so the procedure receives it as a
                        // 16-bit value. Casting a value outside the short range would wrap around,
                        // since the default context is unchecked.
                        command = this.LoadStoredProc("MercuryInputs_Add")
                                 .WithSqlParam("ControllerID", Input.ControllerID)
                                 .WithSqlParam("Name", Input.Name, (p) => { p.Size = 150; })
                                 .WithSqlParam("Description", Input.Description, (p) => { p.Size = 150; })
                                 .WithSqlParam("OnLine", Input.OnLine)
                                 .WithSqlParam("MRModelID", (short)Input.MRModelID)
                                 .WithSqlParam("Channel", Input.Channel)
                                 .WithSqlParam("Sio", Input.Sio)
                                 .WithSqlParam("Number", Input.Number)
                                 .WithSqlParam("IsOpen", Input.IsOpen)
                                 .WithSqlParam("IsSupervised", Input.IsSupervised)
                                 .WithSqlParam("IsLatching", Input.IsLatching)
                                 .WithSqlParam("EntryDelay", Input.EntryDelay)
                                 .WithSqlParam("Comment", Input.Comment, (p) => p.Size = Int32.MaxValue);
                    }

                    // ExecuteScalar returns the first column of the first row, which the procedure
                    // is expected to supply as the new ID. The int cast throws if that value is
                    // null, DBNull or a type other than int.
                    Input.ID = (int)command.ExecuteScalar();

                    // Logged only after ID has been assigned, so the logged JSON includes the new
                    // key.
                    logger.LogDebug($"MercuryInputs_Add {Input.ToJson()}");
                    // The caller's own object is mutated and returned, so any reference the caller
                    // already holds also shows the new ID.
                    return Input;
                });

            }
            catch (Exception e)
            {
                // Converts whatever was thrown, whether from building the parameters, executing
                // the command or casting the result, through ParseException before it reaches the
                // caller.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposes the command synchronously, and does nothing if it was never created.
                command?.Dispose();
            }
        }


        // Async counterpart of MercuryInputs_Add. It uses the same procedure, parameters and
        // sizes, and likewise sets ID on the caller's object and returns that object.
        public async Task<MercuryInput> MercuryInputs_AddAsync(MercuryInput Input, CancellationToken ct = default)
        {
            // Kept outside the async delegate so that the catch block and the awaited disposal in
            // the finally block can see it.
            IUltraDbCommand command = null;

            try
            {
                // The token is given both to the helper and to ExecuteScalarAsync, so cancellation
                // can take effect before or during the database call.
                return await ExecutionExceptionHelper.ExecuteCodeAsync<MercuryInput>(this, async () =>
                {
                    // Same reuse rule as the sync version: a repeated run of the delegate keeps
                    // the first command.
                    if (command == null)
                    {
                        // The parameter list must stay identical to the one in MercuryInputs_Add,
                        // including the short cast of MRModelID and the sizes 150, 150 and
                        // Int32.MaxValue.
                        command = this.LoadStoredProc("MercuryInputs_Add")
                                 .WithSqlParam("ControllerID", Input.ControllerID)
                                 .WithSqlParam("Name", Input.Name, (p) => { p.Size = 150; })
                                 .WithSqlParam("Description", Input.Description, (p) => { p.Size = 150; })
                                 .WithSqlParam("OnLine", Input.OnLine)
                                 .WithSqlParam("MRModelID", (short)Input.MRModelID)
                                 .WithSqlParam("Channel", Input.Channel)
                                 .WithSqlParam("Sio", Input.Sio)
                                 .WithSqlParam("Number", Input.Number)
                                 .WithSqlParam("IsOpen", Input.IsOpen)
                                 .WithSqlParam("IsSupervised", Input.IsSupervised)
                                 .WithSqlParam("IsLatching", Input.IsLatching)
                                 .WithSqlParam("EntryDelay", Input.EntryDelay)
                                 .WithSqlParam("Comment", Input.Comment, (p) => p.Size = Int32.MaxValue);
                    }

                    // The awaited scalar is the new ID. A null or non-int result makes the cast
                    // throw, and that exception is routed through ParseException like any other.
                    Input.ID = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"MercuryInputs_Add {Input.ToJson()}");
                    return Input;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Failures, including cancellation, pass through ParseException before they are
                // rethrown.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposes the command asynchronously, and only if it was created.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        // Asks the MercuryInputs_CheckDelete procedure for the strings it returns for input ID,
        // collected from the first column of every row. An empty list means the procedure returned
        // no rows.
        public IList<string> MercuryInputs_CheckDelete(int ID)
        {
            // Created before the try block. This means that if the helper runs the delegate more
            // than once, rows from each run are appended to the same list.
            IList<string> result = new List<string>();
            // Stays null if LoadStoredProc throws, and ParseException then receives null.
            IUltraDbCommand command = null;

            try
            {
                // The list returned by the delegate is the one that was created before the helper
                // was called.
                return ExecutionExceptionHelper.ExecuteCode<IList<string>>(this, () =>
                {
                    // Builds the command only on the first run of the delegate and reuses it on
                    // any later run.
                    if (command == null)
                    {
                        // The ID parameter is the only input to the procedure.
                        command = this.LoadStoredProc("MercuryInputs_CheckDelete")
                                 .WithSqlParam("ID", ID);
                    }

                    // Only the first result set is read, because SingleResult is requested.
                    command.ExecuteStoredProc((h) =>
                    {
                        while (h.Reader.Read())
                        {
                            // Casting to string requires column 0 to be a non-null string value.
                            result.Add((string)h.Reader[0]);
                        }
                    }, CommandBehavior.SingleResult);

                    // The strings are logged as JSON together with the ID that was checked.
                    logger.LogDebug($"MercuryInputs_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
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


        // Async counterpart of MercuryInputs_CheckDelete, calling the same procedure with the same
        // ID parameter and returning column 0 of each row.
        public async Task<IList<string>> MercuryInputs_CheckDeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;

            try
            {
                // Declared inside the try block but outside the delegate, so a repeated run of the
                // delegate would append to the same list.
                IList<string> result = new List<string>();

                // The helper receives the token, but the reader call below does not, so the token
                // is not passed on to the read itself.
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<string>>(this, async () =>
                {

                    if (command == null)
                    {
                        command = this.LoadStoredProc("MercuryInputs_CheckDelete")
                                 .WithSqlParam("ID", ID);
                    }

                    // Reads only the first result set, one string per row, into the shared list.
                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        while (h.Reader.Read())
                        {
                            result.Add((string)h.Reader[0]);
                        }
                    }, CommandBehavior.SingleResult).ConfigureAwait(false);

                    // Here the list is interpolated directly rather than passed through ToJson, so
                    // this log line shows the list object's string form instead of its items.
                    logger.LogDebug($"MercuryInputs_CheckDelete @ID={ID}{Environment.NewLine}{result}");
                    return result;
                }, ct).ConfigureAwait(false);

            }
            catch (Exception e)
            {
                // The original error and the command (which may be null) go to ParseException, and
                // its result is thrown.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Awaited disposal, skipped when no command was created.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }



        // Deletes the input with the given ID through the MercuryInputs_Delete procedure and
        // returns nothing. Whether the procedure checks that the row exists or is still referenced
        // is decided by the procedure, not here.
        public void MercuryInputs_Delete(int ID)
        {
            // Declared outside the delegate so that the error path and the disposal can reach it.
            IUltraDbCommand command = null;

            try
            {
                // Uses the helper overload that takes an action with no return value.
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Reuses the command if the delegate runs more than once.
                    if (command == null)
                    {
                        command = this
                                     .LoadStoredProc("MercuryInputs_Delete")
                                     .WithSqlParam("ID", ID);
                    }

                    // The affected-row count that ExecuteNonQuery returns is discarded, so a
                    // delete that matched no row looks the same to the caller as one that did.
                    command.ExecuteNonQuery();
                    // Logged only after ExecuteNonQuery returns without throwing.
                    logger.LogDebug($"MercuryInputs_Delete @ID={ID}");
                });
            }
            catch (Exception e)
            {
                // Any failure, such as a constraint violation raised by the procedure, reaches the
                // caller as the exception that ParseException builds.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposes the command if it was created, whether the delete succeeded or failed.
                command?.Dispose();
            }
        }

    }
}
