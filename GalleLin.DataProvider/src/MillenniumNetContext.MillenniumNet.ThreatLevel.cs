/*
 * Wraps the threat-level stored procedures on the context: listing alarm cards (assigned and
 * unassigned), adding, updating, deleting and listing threat-level commands, and listing and
 * adding event triggers. Every method follows one sequence: load the named procedure with
 * LoadStoredProc, bind inputs by parameter name, execute inside
 * ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync, read rows in the result callback, log
 * at debug level, then return. The command variable lives outside the try so the catch can hand it
 * to ParseException and the finally can dispose it. The only state shared between methods is the
 * context itself and its logger.
 */
using System.Data;

using Microsoft.EntityFrameworkCore;

using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Helpers;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
    /// <summary>
    /// Returns alarm cards for the optional operator and first-letter filters, reading a single
    /// result set. It never returns null: if the callback assigns nothing, an empty list comes
    /// back.
    /// </summary>
    public async Task<IList<ThreatLevelAlarmCard>> ThreatLevelAlarmCards_GetListAsync(
        int? OperatorID = null, CardholderFistLetter? Letter = CardholderFistLetter.All, CancellationToken ct = default)
    {
        // Declared outside the delegate because it is assigned inside the result callback and read
        // after execution completes.
        IList<ThreatLevelAlarmCard>? result = null;
        // Kept outside the try so the catch and finally blocks can reach whatever command the
        // delegate managed to create.
        IUltraDbCommand? command = null;
        try
        {
            // The whole database round trip runs inside the helper. Anything the delegate throws
            // reaches the catch below, where ParseException turns it into the exception that is
            // rethrown.
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                    {
                        // The null check means that if the helper runs the delegate more than
                        // once, the procedure is loaded only on the first run and the same command
                        // object is reused.
                        if (command == null) command = this.LoadStoredProc("ThreatLevelAlarmCards_GetList");
                        command.AddInputParameter("OperatorID", OperatorID);
                        // The All value is sent as a null char so the procedure gets no letter
                        // filter. For example, Letter = All binds null, and a null Letter also
                        // binds null. Any other letter is passed through unchanged.
                        command.AddInputParameter("Letter", Letter == CardholderFistLetter.All ? default(char?) : Letter);
                        // Paging inputs are always bound as null here, so callers cannot request a
                        // page through this method.
                        command.AddInputParameter("PageNumber", null);
                        command.AddInputParameter("PageSize", null);

                        // CommandBehavior.SingleResult tells ADO.NET that only one result set is
                        // expected. The callback fills result from that set, and the await does
                        // not resume on the captured context.
                        await command.ExecuteStoredProcAsync(
                            handleResults: h => { result = h.ReadToListTake<ThreatLevelAlarmCard>(null, 0); },
                            commandBehaviour: CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);

                        // The log runs only after execution succeeds. It serializes the list that
                        // was read, so large result sets produce large debug entries.
                        logger.LogDebug(
                            $"ThreatLevelAlarmCards_GetList{Environment.NewLine}{result.ToJson()}");

                        // Falls back to an empty collection expression when the callback never
                        // assigned result.
                        return result ?? [];
                    },
                    ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // ParseException receives the command, which may still be null if LoadStoredProc
            // failed. The exception it returns is what the caller sees.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // Disposal runs on success and on failure alike. It is skipped only when no command
            // was ever created.
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Synchronous form of the unassigned alarm card query. It binds the same OperatorID and Letter
    /// inputs as the async form but sends no paging inputs.
    /// </summary>
    public IList<ThreatLevelAlarmCardUnAssigned> ThreatLevelAlarmCards_GetUnAssignedList(
        int? OperatorID = null, CardholderFistLetter? Letter = CardholderFistLetter.All)
    {
        IList<ThreatLevelAlarmCardUnAssigned>? result = null;
        IUltraDbCommand? command = null;
        try
        {
            // ExecuteCode returns whatever the delegate returns, so the list built below becomes
            // the method's result.
            return ExecutionExceptionHelper.ExecuteCode(this, () => {
                if (command == null) command = this.LoadStoredProc("ThreatLevelAlarmCardsUnAssigned_GetList");
                command.AddInputParameter("OperatorID", OperatorID);
                command.AddInputParameter("Letter", Letter == CardholderFistLetter.All ? default(char?) : Letter);

                // Runs the procedure synchronously and passes int.MaxValue as the second argument
                // to ReadToListTake.
                command.ExecuteStoredProc(
                    handleResults: h => { result = h.ReadToListTake<ThreatLevelAlarmCardUnAssigned>(null, int.MaxValue); },
                    commandBehaviour: CommandBehavior.SingleResult);

                logger.LogDebug(
                    $"ThreatLevelAlarmCardsUnAssigned_GetList{Environment.NewLine}{result.ToJson()}");

                return result ?? [];
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // Synchronous disposal mirrors the DisposeAsync call in the async methods.
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async counterpart of ThreatLevelCard_GetUnAssignedList with the same parameter binding. It
    /// passes 0 rather than int.MaxValue as the second ReadToListTake argument.
    /// </summary>
    public async Task<IList<ThreatLevelAlarmCardUnAssigned>> ThreatLevelAlarmCards_GetUnAssignedListAsync(
        int? OperatorID = null, CardholderFistLetter? Letter = CardholderFistLetter.All, CancellationToken ct = default)
    {
        IList<ThreatLevelAlarmCardUnAssigned>? result = null;
        IUltraDbCommand? command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                    {
                        if (command == null) command = this.LoadStoredProc("ThreatLevelAlarmCardsUnAssigned_GetList");
                        command.AddInputParameter("OperatorID", OperatorID);
                        command.AddInputParameter("Letter", Letter == CardholderFistLetter.All ? default(char?) : Letter);

                        await command.ExecuteStoredProcAsync(
                            handleResults: h => { result = h.ReadToListTake<ThreatLevelAlarmCardUnAssigned>(null, 0); },
                            commandBehaviour: CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);

                        logger.LogDebug(
                            $"ThreatLevelAlarmCardsUnAssigned_GetList{Environment.NewLine}{result.ToJson()}");

                        return result ?? [];
                    },
                    ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Inserts one threat-level command by passing the fields of Command to the add procedure.
    /// Nothing is returned; a database failure surfaces as the exception built by ParseException.
    /// </summary>
    public void ThreatLevelCommands_Add(ThreatLevelCommand Command)
    {
        IUltraDbCommand? command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null) command = this.LoadStoredProc("ThreatLevelCommands_Add");
                // Parameter names must match the stored procedure's parameter names, since binding
                // is by name. CommadLog is spelled as the procedure and model expect.
                command.AddInputParameter("OperatorID", Command.OperatorID);
                command.AddInputParameter("OperatorEventID", Command.OperatorEventID);
                command.AddInputParameter("CardHolderID", Command.CardHolderID);
                command.AddInputParameter("SiteID", Command.SiteID);
                command.AddInputParameter("ControllerID", Command.ControllerID);
                command.AddInputParameter("DeviceID", Command.DeviceID);
                command.AddInputParameter("CommandCodeID", Command.CommandCodeID);
                command.AddInputParameter("CardNumberFormat", Command.CardNumberFormat);
                command.AddInputParameter("CardNumber", Command.CardNumber);
                command.AddInputParameter("IsAuthorized", Command.IsAuthorized);
                command.AddInputParameter("RelayStatusFromPanelChecked", Command.RelayStatusFromPanelChecked);
                command.AddInputParameter("DeviceName", Command.DeviceName);
                command.AddInputParameter("CommadLog", Command.CommadLog);
                command.AddInputParameter("DeviceCategoryID", Command.DeviceCategoryID);
                command.AddInputParameter("ThreatLevelID", Command.ThreatLevelID);
                command.AddInputParameter("CommandStatusID", Command.CommandStatusID);
                command.AddInputParameter("HotCommandID", Command.HotCommandID);
                // Executes without a result callback because the add procedure's output is not
                // read here.
                command.ExecuteStoredProc();
                // Logs the input Command after a successful insert, not anything returned by the
                // database.
                logger.LogDebug($"ThreatLevelCommands_Add{Environment.NewLine}{Command.ToJson()}");
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async add. It binds the same seventeen inputs as the synchronous version, in the same order.
    /// </summary>
    public async Task ThreatLevelCommands_AddAsync(ThreatLevelCommand Command, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                    {
                        if (command == null) command = this.LoadStoredProc("ThreatLevelCommands_Add");
                        command.AddInputParameter("OperatorID", Command.OperatorID);
                        command.AddInputParameter("OperatorEventID", Command.OperatorEventID);
                        command.AddInputParameter("CardHolderID", Command.CardHolderID);
                        command.AddInputParameter("SiteID", Command.SiteID);
                        command.AddInputParameter("ControllerID", Command.ControllerID);
                        command.AddInputParameter("DeviceID", Command.DeviceID);
                        command.AddInputParameter("CommandCodeID", Command.CommandCodeID);
                        command.AddInputParameter("CardNumberFormat", Command.CardNumberFormat);
                        command.AddInputParameter("CardNumber", Command.CardNumber);
                        command.AddInputParameter("IsAuthorized", Command.IsAuthorized);
                        command.AddInputParameter("RelayStatusFromPanelChecked", Command.RelayStatusFromPanelChecked);
                        command.AddInputParameter("DeviceName", Command.DeviceName);
                        command.AddInputParameter("CommadLog", Command.CommadLog);
                        command.AddInputParameter("DeviceCategoryID", Command.DeviceCategoryID);
                        command.AddInputParameter("ThreatLevelID", Command.ThreatLevelID);
                        command.AddInputParameter("CommandStatusID", Command.CommandStatusID);
                        command.AddInputParameter("HotCommandID", Command.HotCommandID);
                        // The callback reads a single value and discards it. The insert takes
                        // effect whether or not a value is returned.
                        await command.ExecuteStoredProcAsync(handleResults: h => h.ReadToValue<object>(),
                            ct: ct).ConfigureAwait(false);
                        logger.LogDebug($"ThreatLevelCommands_Add{Environment.NewLine}{Command.ToJson()}");
                    },
                    ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Deletes a threat-level command. Only ThreatLevelCommandID and OperatorID are read from
    /// Command; every other field is ignored.
    /// </summary>
    public void ThreatLevelCommands_Delete(ThreatLevelCommand Command)
    {
        IUltraDbCommand? command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null) command = this.LoadStoredProc("ThreatLevelCommands_Delete");
                // ThreatLevelCommandID selects the row to delete. OperatorID is passed alongside
                // it.
                command.AddInputParameter("ThreatLevelCommandID", Command.ThreatLevelCommandID);
                command.AddInputParameter("OperatorID", Command.OperatorID);
                command.ExecuteStoredProc();
                logger.LogDebug($"ThreatLevelCommands_Delete{Environment.NewLine}{Command.ToJson()}");
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async delete with the same two inputs. The value read in the callback is discarded, as in
    /// the async add.
    /// </summary>
    public async Task ThreatLevelCommands_DeleteAsync(ThreatLevelCommand Command, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                    {
                        if (command == null) command = this.LoadStoredProc("ThreatLevelCommands_Delete");
                        command.AddInputParameter("ThreatLevelCommandID", Command.ThreatLevelCommandID);
                        command.AddInputParameter("OperatorID", Command.OperatorID);
                        await command.ExecuteStoredProcAsync(handleResults: h => h.ReadToValue<object>(),
                            ct: ct).ConfigureAwait(false);
                        logger.LogDebug($"ThreatLevelCommands_Delete{Environment.NewLine}{Command.ToJson()}");
                    },
                    ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Lists threat-level commands, optionally filtered by threat level and operator. Omitted
    /// filters are bound as null.
    /// </summary>
    public IList<ThreatLevelCommand> ThreatLevelCommands_GetList(ThreatLevel? ThreatLevelID = null,
        int? OperatorID = null)
    {
        IList<ThreatLevelCommand>? result = null;
        IUltraDbCommand? command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () => {
                if (command == null) command = this.LoadStoredProc("ThreatLevelCommands_GetList");
                // A null ThreatLevelID is sent as a database null, which the procedure receives as
                // an absent filter.
                command.AddInputParameter("ThreatLevelID", ThreatLevelID);
                command.AddInputParameter("OperatorID", OperatorID);

                command.ExecuteStoredProc(
                    handleResults: h => { result = h.ReadToListTake<ThreatLevelCommand>(null, int.MaxValue); },
                    commandBehaviour: CommandBehavior.SingleResult);

                logger.LogDebug($"ThreatLevelCommands_GetList{Environment.NewLine}{result.ToJson()}");

                return result ?? [];
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async list of threat-level commands. Unlike the async alarm card reads, it passes
    /// int.MaxValue to ReadToListTake, matching its synchronous twin.
    /// </summary>
    public async Task<IList<ThreatLevelCommand>> ThreatLevelCommands_GetListAsync(ThreatLevel? ThreatLevelID = null,
        int? OperatorID = null, CancellationToken ct = default)
    {
        IList<ThreatLevelCommand>? result = null;
        IUltraDbCommand? command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                    {
                        if (command == null) command = this.LoadStoredProc("ThreatLevelCommands_GetList");
                        command.AddInputParameter("ThreatLevelID", ThreatLevelID);
                        command.AddInputParameter("OperatorID", OperatorID);

                        await command.ExecuteStoredProcAsync(
                            handleResults: h => { result = h.ReadToListTake<ThreatLevelCommand>(null, int.MaxValue); },
                            commandBehaviour: CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);

                        logger.LogDebug(
                            $"ThreatLevelCommands_GetList{Environment.NewLine}{result.ToJson()}");

                        return result ?? [];
                    },
                    ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Updates an existing threat-level command. It binds the add procedure's inputs plus
    /// ThreatLevelCommandID as the row key and IsConnectedToOutput.
    /// </summary>
    public void ThreatLevelCommands_Update(ThreatLevelCommand Command)
    {
        IUltraDbCommand? command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null) command = this.LoadStoredProc("ThreatLevelCommands_Update");
                // The key comes first. Without a matching ThreatLevelCommandID, the procedure has
                // no row to update.
                command.AddInputParameter("ThreatLevelCommandID", Command.ThreatLevelCommandID);
                command.AddInputParameter("OperatorID", Command.OperatorID);
                command.AddInputParameter("OperatorEventID", Command.OperatorEventID);
                command.AddInputParameter("CardHolderID", Command.CardHolderID);
                command.AddInputParameter("SiteID", Command.SiteID);
                command.AddInputParameter("ControllerID", Command.ControllerID);
                command.AddInputParameter("DeviceID", Command.DeviceID);
                command.AddInputParameter("CommandCodeID", Command.CommandCodeID);
                command.AddInputParameter("CardNumberFormat", Command.CardNumberFormat);
                command.AddInputParameter("CardNumber", Command.CardNumber);
                command.AddInputParameter("IsAuthorized", Command.IsAuthorized);
                command.AddInputParameter("RelayStatusFromPanelChecked", Command.RelayStatusFromPanelChecked);
                command.AddInputParameter("DeviceName", Command.DeviceName);
                command.AddInputParameter("CommadLog", Command.CommadLog);
                command.AddInputParameter("DeviceCategoryID", Command.DeviceCategoryID);
                command.AddInputParameter("ThreatLevelID", Command.ThreatLevelID);
                command.AddInputParameter("CommandStatusID", Command.CommandStatusID);
                command.AddInputParameter("HotCommandID", Command.HotCommandID);
                // IsConnectedToOutput is bound only by the update methods; the add methods never
                // send it.
                command.AddInputParameter("IsConnectedToOutput", Command.IsConnectedToOutput);
                command.ExecuteStoredProc();
                logger.LogDebug($"ThreatLevelCommands_Update{Environment.NewLine}{Command.ToJson()}");
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async update binding the same nineteen inputs as the synchronous version.
    /// </summary>
    public async Task ThreatLevelCommands_UpdateAsync(ThreatLevelCommand Command, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                    {
                        if (command == null) command = this.LoadStoredProc("ThreatLevelCommands_Update");
                        command.AddInputParameter("ThreatLevelCommandID", Command.ThreatLevelCommandID);
                        command.AddInputParameter("OperatorID", Command.OperatorID);
                        command.AddInputParameter("OperatorEventID", Command.OperatorEventID);
                        command.AddInputParameter("CardHolderID", Command.CardHolderID);
                        command.AddInputParameter("SiteID", Command.SiteID);
                        command.AddInputParameter("ControllerID", Command.ControllerID);
                        command.AddInputParameter("DeviceID", Command.DeviceID);
                        command.AddInputParameter("CommandCodeID", Command.CommandCodeID);
                        command.AddInputParameter("CardNumberFormat", Command.CardNumberFormat);
                        command.AddInputParameter("CardNumber", Command.CardNumber);
                        command.AddInputParameter("IsAuthorized", Command.IsAuthorized);
                        command.AddInputParameter("RelayStatusFromPanelChecked", Command.RelayStatusFromPanelChecked);
                        command.AddInputParameter("DeviceName", Command.DeviceName);
                        command.AddInputParameter("CommadLog", Command.CommadLog);
                        command.AddInputParameter("DeviceCategoryID", Command.DeviceCategoryID);
                        command.AddInputParameter("ThreatLevelID", Command.ThreatLevelID);
                        command.AddInputParameter("CommandStatusID", Command.CommandStatusID);
                        command.AddInputParameter("HotCommandID", Command.HotCommandID);
                        // Keep this binding in step with the synchronous update so both paths
                        // write the same columns.
                        command.AddInputParameter("IsConnectedToOutput", Command.IsConnectedToOutput);
                        await command.ExecuteStoredProcAsync(handleResults: h => h.ReadToValue<object>(),
                            ct: ct).ConfigureAwait(false);
                        logger.LogDebug($"ThreatLevelCommands_Update{Environment.NewLine}{Command.ToJson()}");
                    },
                    ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Lists every threat-level event trigger. The procedure takes no inputs, so only the single
    /// result set is read.
    /// </summary>
    public async Task<IList<ThreatLevelEventTrigger>> ThreatLevelEventTriggers_GetListAsync(
        CancellationToken ct = default)
    {
        IList<ThreatLevelEventTrigger>? result = null;
        IUltraDbCommand? command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                    {
                        if (command == null) command = this.LoadStoredProc("ThreatLevelEventTriggers_GetList");

                        // ReadToList is called with no arguments here, while the synchronous form
                        // passes null and int.MaxValue.
                        await command.ExecuteStoredProcAsync(
                            handleResults: h => { result = h.ReadToList<ThreatLevelEventTrigger>(); },
                            commandBehaviour: CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);

                        logger.LogDebug(
                            $"ThreatLevelEventTriggers_GetList{Environment.NewLine}{result.ToJson()}");

                        return result ?? [];
                    },
                    ct)
                .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Synchronous list of all event triggers, returning an empty list when nothing is assigned.
    /// </summary>
    public IList<ThreatLevelEventTrigger> ThreatLevelEventTriggers_GetList()
    {
        IList<ThreatLevelEventTrigger>? result = null;
        IUltraDbCommand? command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () => {
                if (command == null) command = this.LoadStoredProc("ThreatLevelEventTriggers_GetList");

                command.ExecuteStoredProc(
                    handleResults: h => { result = h.ReadToList<ThreatLevelEventTrigger>(null, int.MaxValue); },
                    commandBehaviour: CommandBehavior.SingleResult);

                // The null-conditional call means a null result logs an empty value instead of
                // calling ToJson on null.
                logger.LogDebug(
                    $"ThreatLevelEventTriggers_GetList{Environment.NewLine}{result?.ToJson()}");

                return result ?? [];
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Adds one event trigger, linking an EventID to a ThreatLevelID. The input object is logged
    /// after success.
    /// </summary>
    public void ThreatLevelEventTriggers_Add(ThreatLevelEventTrigger threatLevelEventTrigger)
    {
        IUltraDbCommand? command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null) command = this.LoadStoredProc("ThreatLevelEventTriggers_Add");
                // Only these two fields are sent, so any other data on threatLevelEventTrigger is
                // not stored.
                command.AddInputParameter("EventID", threatLevelEventTrigger.EventID);
                command.AddInputParameter("ThreatLevelID", threatLevelEventTrigger.ThreatLevelID);
                command.ExecuteStoredProc();
                logger.LogDebug(
                    $"ThreatLevelEventTriggers_Add{Environment.NewLine}{threatLevelEventTrigger.ToJson()}");
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // Disposes the command even when ParseException's exception is propagating.
            command?.Dispose();
        }
    }
}
