/*
 * Runs stored procedures for hot command groups and hot commands: updating a group, checking a
 * group name, adding a command, listing the rows returned for a command's delete check, and
 * deleting a command. Most methods follow one pattern. A command variable is declared before the
 * try, so both catch and finally can reach it. The procedure is built with LoadStoredProc and
 * WithSqlParam inside a delegate run by ExecutionExceptionHelper, and the outcome is logged at
 * debug level. Any exception is passed with the command to ParseException and rethrown, and
 * finally disposes the command. Every operation except the delete has a synchronous and an
 * asynchronous form that call the same procedure with the same parameters.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using System.Threading;
using GalleLin.DataProvider.Extensions;
using DateRangeType = GalleLin.DataProvider.Enums.Param.DateRangeType;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using ParamModels = GalleLin.DataProvider.Models.Param;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
    /// <summary>
    /// Sends the group's ID, OperatorID, Name and Description to the HotCommandGroups_Update
    /// procedure; nothing the procedure returns is read.
    /// </summary>
    public void HotCommandGroups_Update(HotCommandGroup hotCommandGroup)
    {
        // Declared outside the try and the delegate so the catch can hand it to ParseException and
        // the finally can dispose it; it is still null if the failure happens before the parameter
        // chain completes.
        IUltraDbCommand command = null;
        try
        {
            // The helper receives this context and the delegate; the database work and the debug
            // log happen only inside the delegate.
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // ??= builds the command only while none exists, so if the delegate runs more than
                // once the same command and its parameters are reused rather than a second command
                // being created; Name and Description get a parameter Size of 150.
                command ??= this.LoadStoredProc("HotCommandGroups_Update")
                    .WithSqlParam("ID", DbType.Int32, hotCommandGroup.ID)
                    .WithSqlParam("OperatorID", DbType.Int32, hotCommandGroup.OperatorID)
                    .WithSqlParam("Name", DbType.String, hotCommandGroup.Name, p => p.Size = 150)
                    .WithSqlParam("Description", DbType.String, hotCommandGroup.Description, p => p.Size = 150);
                // The affected-row count returned by ExecuteNonQuery is discarded, so an ID that
                // matches no group is not reported here.
                command.ExecuteNonQuery();
                // Logged only after the call succeeds, with the whole group serialized through
                // ToJson.
                logger.LogDebug($"HotCommandGroups_Update {hotCommandGroup.ToJson()}");
            });
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally { command?.Dispose(); }
    }

    /// <summary>
    /// Asynchronous form of HotCommandGroups_Update, with the same procedure, parameters and
    /// logging.
    /// </summary>
    public async Task HotCommandGroups_UpdateAsync(HotCommandGroup hotCommandGroup, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            // The token goes both to the helper and to ExecuteNonQueryAsync, so cancellation can
            // stop either step.
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("HotCommandGroups_Update")
                    .WithSqlParam("ID", DbType.Int32, hotCommandGroup.ID)
                    .WithSqlParam("OperatorID", DbType.Int32, hotCommandGroup.OperatorID)
                    .WithSqlParam("Name", DbType.String, hotCommandGroup.Name, p => p.Size = 150)
                    .WithSqlParam("Description", DbType.String, hotCommandGroup.Description, p => p.Size = 150);
                // ConfigureAwait(false) lets the rest of the delegate continue without returning
                // to the caller's synchronization context.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"HotCommandGroups_Update {hotCommandGroup.ToJson()}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally
        {
            // Awaited asynchronous disposal; the null check covers a failure that occurred before
            // the command was built.
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Returns true only when the procedure's scalar converts to exactly 1. For example, 1 gives
    /// true, while 0 or 2 give false; ID stays null by default.
    /// </summary>
    public bool HotCommandGroups_ValidateName(int OperatorID, string Name, int? ID = default)
    {
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode<bool>(this, () =>
            {
                // ID is nullable and sent as given, so a call without an ID passes null for that
                // parameter.
                command ??= this.LoadStoredProc("HotCommandGroups_ValidateName")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                    .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
                // Convert.ToInt32 turns a null scalar (no row returned) into 0, giving false,
                // while a DBNull value throws InvalidCastException, which reaches the catch and
                // ParseException.
                var result = Convert.ToInt32(command.ExecuteScalar()) == 1;
                // The log records Name, ID and the computed result, but not OperatorID.
                logger.LogDebug($"HotCommandGroups_ValidateName @Name={Name} @ID={ID} {result}");
                return result;
            });
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally { command?.Dispose(); }
    }

    /// <summary>
    /// Asynchronous form of HotCommandGroups_ValidateName with the same true-only-on-1 rule.
    /// </summary>
    public async Task<bool> HotCommandGroups_ValidateNameAsync(int OperatorID, string Name, int? ID = default, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync<bool>(this, async () =>
            {
                command ??= this.LoadStoredProc("HotCommandGroups_ValidateName")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                    .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
                // The scalar is awaited first and then converted, so the null and DBNull cases
                // behave as in the synchronous version.
                var result = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false)) == 1;
                logger.LogDebug($"HotCommandGroups_ValidateName @Name={Name} @ID={ID} {result}");
                return result;
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Sends the hot command's settings to the HotCommands_Add procedure and returns the HotCommand
    /// produced by ToCommand on the built chain. The quoted strings are the procedure's parameter
    /// names, so some differ from the property names: CardActivationNoDisablementFlag takes
    /// CardActivationNoDisablement, and AssectSegment takes ActivateSegment.
    /// </summary>
    public HotCommand HotCommands_Add(HotCommand hotCommand)
    {
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // Unlike the other methods, these WithSqlParam calls pass no DbType, and the chain
                // ends in ToCommand, whose result is returned straight from the delegate.
                return this.LoadStoredProc("HotCommands_Add")
                .WithSqlParam("HotCommandGroupID", hotCommand.HotCommandGroupID)
                .WithSqlParam("Name", hotCommand.Name, p => p.Size = 150)
                .WithSqlParam("OperatorCommandID", hotCommand.OperatorCommandID)
                .WithSqlParam("PermanentStateID", hotCommand.PermanentStateID)
                .WithSqlParam("TemporaryStateID", hotCommand.TemporaryStateID)
                .WithSqlParam("ThreatLevelID", hotCommand.ThreatLevelID)
                .WithSqlParam("SetPermanentState", hotCommand.SetPermanentState)
                .WithSqlParam("SetTemporaryState", hotCommand.SetTemporaryState)
                .WithSqlParam("SetPermanentStateDelay", hotCommand.SetPermanentStateDelay)
                .WithSqlParam("DisableDevice", hotCommand.DisableDevice)
                .WithSqlParam("ReEnableDevice", hotCommand.ReEnableDevice)
                .WithSqlParam("ReEnableDeviceDelay", hotCommand.ReEnableDeviceDelay)
                .WithSqlParam("PlayAlarmSound", hotCommand.PlayAlarmSound)
                .WithSqlParam("DisplayPopup", hotCommand.DisplayPopup)
                .WithSqlParam("EventCategoryID", hotCommand.EventCategoryID)
                .WithSqlParam("ChangeCardStatus", hotCommand.ChangeCardStatus)
                .WithSqlParam("CardLockFlag", hotCommand.CardLockFlag)
                .WithSqlParam("CardUnLockFlag", hotCommand.CardUnLockFlag)
                .WithSqlParam("CardLostFlag", hotCommand.CardLostFlag)
                .WithSqlParam("CardUnLostFlag", hotCommand.CardUnLostFlag)
                .WithSqlParam("CardCollectionFlag", hotCommand.CardCollectionFlag)
                .WithSqlParam("CardUnCollectionFlag", hotCommand.CardUnCollectionFlag)
                .WithSqlParam("CardActivationNoDisablementFlag", hotCommand.CardActivationNoDisablement)
                .WithSqlParam("AssectSegment", hotCommand.ActivateSegment)
                .WithSqlParam("DeactivateSegment", hotCommand.DeactivateSegment)
                .WithSqlParam("ExTaskID", hotCommand.ExTaskID)
                .WithSqlParam("SetAccessLevel", hotCommand.SetAccessLevel)
                .WithSqlParam("AccessLevelID", hotCommand.AccessLevelID)
                .WithSqlParam("SetWatchingCamera", hotCommand.SetWatchingCamera)
                .WithSqlParam("CameraID", hotCommand.CameraID)
                .WithSqlParam("IsVisitor", hotCommand.IsVisitor, p => p.Size = 150)
                .WithSqlParam("ExpireByVisitorDisable", hotCommand.ExpireByVisitorDisable, p => p.Size = 150)
                .WithSqlParam("ExpireByVisitorLost", hotCommand.ExpireByVisitorLost, p => p.Size = 150)
                .WithSqlParam("ExpireByVisitorTime", hotCommand.ExpireByVisitorTime, p => p.Size = 150)
                .WithSqlParam("ExpireByVisitorOut", hotCommand.ExpireByVisitorOut, p => p.Size = 150)
                .WithSqlParam("OperatorFieldName", hotCommand.OperatorFieldName, p => p.Size = 150)
                .WithSqlParam("NewFieldValue", hotCommand.NewFieldValue, p => p.Size = 150)
                .WithSqlParam("SetVisitorsBlocked", hotCommand.SetVisitorsBlocked, p => p.Size = 150)
                .WithSqlParam("MuteStartDelay", hotCommand.MuteStartDelay)
                .WithSqlParam("MuteDuration", hotCommand.MuteDuration)
                .ToCommand();
            });

        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally { command?.Dispose(); }
    }

    /// <summary>
    /// Asynchronous form of HotCommands_Add with the same parameter list, finished through
    /// ToCommandAsync.
    /// </summary>
    public async Task<HotCommand> HotCommands_AddAsync(HotCommand hotCommand, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                // The token reaches ToCommandAsync as well as the helper, and the parameter names
                // must stay in step with the synchronous list above.
                return await this.LoadStoredProc("HotCommands_Add")
                .WithSqlParam("HotCommandGroupID", hotCommand.HotCommandGroupID)
                .WithSqlParam("Name", hotCommand.Name, p => p.Size = 150)
                .WithSqlParam("OperatorCommandID", hotCommand.OperatorCommandID)
                .WithSqlParam("PermanentStateID", hotCommand.PermanentStateID)
                .WithSqlParam("TemporaryStateID", hotCommand.TemporaryStateID)
                .WithSqlParam("ThreatLevelID", hotCommand.ThreatLevelID)
                .WithSqlParam("SetPermanentState", hotCommand.SetPermanentState)
                .WithSqlParam("SetTemporaryState", hotCommand.SetTemporaryState)
                .WithSqlParam("SetPermanentStateDelay", hotCommand.SetPermanentStateDelay)
                .WithSqlParam("DisableDevice", hotCommand.DisableDevice)
                .WithSqlParam("ReEnableDevice", hotCommand.ReEnableDevice)
                .WithSqlParam("ReEnableDeviceDelay", hotCommand.ReEnableDeviceDelay)
                .WithSqlParam("PlayAlarmSound", hotCommand.PlayAlarmSound)
                .WithSqlParam("DisplayPopup", hotCommand.DisplayPopup)
                .WithSqlParam("EventCategoryID", hotCommand.EventCategoryID)
                .WithSqlParam("ChangeCardStatus", hotCommand.ChangeCardStatus)
                .WithSqlParam("CardLockFlag", hotCommand.CardLockFlag)
                .WithSqlParam("CardUnLockFlag", hotCommand.CardUnLockFlag)
                .WithSqlParam("CardLostFlag", hotCommand.CardLostFlag)
                .WithSqlParam("CardUnLostFlag", hotCommand.CardUnLostFlag)
                .WithSqlParam("CardCollectionFlag", hotCommand.CardCollectionFlag)
                .WithSqlParam("CardUnCollectionFlag", hotCommand.CardUnCollectionFlag)
                .WithSqlParam("CardActivationNoDisablementFlag", hotCommand.CardActivationNoDisablement)
                .WithSqlParam("AssectSegment", hotCommand.ActivateSegment)
                .WithSqlParam("DeactivateSegment", hotCommand.DeactivateSegment)
                .WithSqlParam("ExTaskID", hotCommand.ExTaskID)
                .WithSqlParam("SetAccessLevel", hotCommand.SetAccessLevel)
                .WithSqlParam("AccessLevelID", hotCommand.AccessLevelID)
                .WithSqlParam("SetWatchingCamera", hotCommand.SetWatchingCamera)
                .WithSqlParam("CameraID", hotCommand.CameraID)
                .WithSqlParam("IsVisitor", hotCommand.IsVisitor, p => p.Size = 150)
                .WithSqlParam("ExpireByVisitorDisable", hotCommand.ExpireByVisitorDisable, p => p.Size = 150)
                .WithSqlParam("ExpireByVisitorLost", hotCommand.ExpireByVisitorLost, p => p.Size = 150)
                .WithSqlParam("ExpireByVisitorTime", hotCommand.ExpireByVisitorTime, p => p.Size = 150)
                .WithSqlParam("ExpireByVisitorOut", hotCommand.ExpireByVisitorOut, p => p.Size = 150)
                .WithSqlParam("OperatorFieldName", hotCommand.OperatorFieldName, p => p.Size = 150)
                .WithSqlParam("NewFieldValue", hotCommand.NewFieldValue, p => p.Size = 150)
                .WithSqlParam("SetVisitorsBlocked", hotCommand.SetVisitorsBlocked, p => p.Size = 150)
                .WithSqlParam("MuteStartDelay", hotCommand.MuteStartDelay)
                .WithSqlParam("MuteDuration", hotCommand.MuteDuration)
                .ToCommandAsync(ct).ConfigureAwait(false);
            }, ct).ConfigureAwait(false);

        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally
        {
            // Awaited asynchronous disposal, skipped while the command variable is null.
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Returns one string per row of the first result set from HotCommands_CheckDelete, or an empty
    /// list when there are no rows; it does not delete anything.
    /// </summary>
    public IList<string> HotCommands_CheckDelete(int ID)
    {
        // Created before the delegate and filled by the reader callback, so the same list instance
        // is logged and returned.
        IList<string> result = new List<string>();
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc("HotCommands_CheckDelete")
                    .WithSqlParam("ID", DbType.Int32, ID);
                // ExecuteStoredProc passes a holder whose Reader is drained by the callback;
                // CommandBehavior.SingleResult requests only the first result set, so later sets
                // are not read.
                command.ExecuteStoredProc((h) =>
                {
                    while (h.Reader.Read())
                    {
                        // Only column 0 is read, and the direct string cast throws
                        // InvalidCastException if that value is DBNull or not a string.
                        result.Add((string)h.Reader[0]);
                    }
                }, CommandBehavior.SingleResult);
                // Logged after reading, with the ID and the collected strings serialized as JSON.
                logger.LogDebug($"HotCommands_CheckDelete @ID={ID}" + Environment.NewLine + result?.ToJson());
                return result;
            });
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally { command?.Dispose(); }
    }

    /// <summary>
    /// Asynchronous form of HotCommands_CheckDelete; the command runs asynchronously, but rows are
    /// read with the synchronous Read inside the callback.
    /// </summary>
    public async Task<IList<string>> HotCommands_CheckDeleteAsync(int ID, CancellationToken ct = default)
    {
        IList<string> result = new List<string>();
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("HotCommands_CheckDelete")
                    .WithSqlParam("ID", DbType.Int32, ID);
                // The token is passed to ExecuteStoredProcAsync along with the same SingleResult
                // behaviour.
                await command.ExecuteStoredProcAsync((h) =>
                {
                    while (h.Reader.Read())
                    {
                        result.Add((string)h.Reader[0]);
                    }
                }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                logger.LogDebug($"HotCommands_CheckDelete @ID={ID}" + Environment.NewLine + result?.ToJson());
                return result;
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Runs HotCommands_Delete for the given ID and returns nothing. It does not call
    /// HotCommands_CheckDelete itself, and there is no asynchronous counterpart.
    /// </summary>
    public void HotCommands_Delete(int ID)
    {
        IUltraDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc("HotCommands_Delete")
                    .WithSqlParam("ID", DbType.Int32, ID);
                // The affected-row count is discarded, so deleting an ID that does not exist
                // raises no error from this method.
                command.ExecuteNonQuery();
                logger.LogDebug($"HotCommands_Delete @ID={ID}");
            });
        }
        catch (Exception ex) { throw ExecutionExceptionHelper.ParseException(command, ex, logger); }
        finally { command?.Dispose(); }
    }
}
