/*
 * Wraps four stored procedures, each exposed as a synchronous and an asynchronous method that
 * share one pattern. Each method runs its work inside ExecutionExceptionHelper.ExecuteCode or
 * ExecuteCodeAsync, where a lambda builds the command with LoadStoredProc and WithSqlParam, runs
 * it, and writes a debug log through the shared logger field. The read methods fill a captured
 * result variable from a reader callback and return an empty list when nothing was assigned. Any
 * exception that reaches the catch is handed with the command to ParseException, whose returned
 * exception is thrown, and the finally block disposes the command if it was created.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
    
    /// <summary>
    /// Returns the CameraID of each row from CCTVFaceRecCameras_GetList, sending OperatorID as the
    /// only parameter even when it is null.
    /// </summary>
    public IList<int> CCTVFaceRecCameras_GetList(int? OperatorID = null)
    {
        // Declared outside the lambda so the reader callback can assign it and the lambda can
        // return it once the procedure has run.
        IList<int> result = null;
        // Declared outside the try so the catch can pass it to ParseException and the finally can
        // dispose it; it stays null if the failure happens before the command is built.
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The ??= keeps an existing command if this lambda runs again, so only one command
                // is built and the finally disposes that one.
                command ??= this.LoadStoredProc("CCTVFaceRecCameras_GetList")
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                // SingleResult asks for a single result set; rows are mapped to Transit and
                // reduced to their CameraID values, so three rows with cameras 4, 7 and 9 give [4,
                // 7, 9].
                command.ExecuteStoredProc((h) => { result = h.ReadToList<Transit>(null, int.MaxValue).Select(x=>x.CameraID).ToList(); }, CommandBehavior.SingleResult);
                logger.LogDebug($"CCTVFaceRecCameras_GetList @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson()??"");
                // If the callback never assigned result, callers get an empty list rather than
                // null.
                return result ?? new List<int>();
            });
        }
        catch (Exception e)
        {
            // ParseException receives the command, possibly null, along with the logger, and
            // returns the exception that is thrown in place of e.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // Runs on success and on failure alike, so the command is released either way.
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async counterpart of the method above; ct goes both to ExecuteCodeAsync and to the procedure
    /// call.
    /// </summary>
    public async Task<IList<int>> CCTVFaceRecCameras_GetListAsync(int? OperatorID = null, CancellationToken ct = default)
    {
        IList<int> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("CCTVFaceRecCameras_GetList")
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                await command.ExecuteStoredProcAsync((h) => { result = h.ReadToList<Transit>(null, int.MaxValue).Select(x=>x.CameraID).ToList(); }, CommandBehavior.SingleResult, ct);
                logger.LogDebug($"CCTVFaceRecCameras_GetList @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson()??"");
                return result ?? new List<int>();
            }, ct);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // Disposes synchronously here, while the async Add and Delete variants await
            // DisposeAsync.
            command?.Dispose();
        }
    }

    /// <summary>
    /// Sends the group's GroupID and OpenDoor to CCTVFaceRecCardholders_Add and returns nothing; a
    /// null cardholderGroup throws while reading GroupID, before command is assigned.
    /// </summary>
    public void CCTVFaceRecCardholders_Add(FaceRecognitionCardholderGroup cardholderGroup)
    {
        IUltraDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc("CCTVFaceRecCardholders_Add")
                    .WithSqlParam("GroupID", DbType.Int32, cardholderGroup.GroupID)
                    .WithSqlParam("OpenDoor", DbType.Boolean, cardholderGroup.OpenDoor);
                // Logging follows the call, so a call that throws is never logged as added.
                command.ExecuteNonQuery();
                logger.LogDebug("CCTVFaceRecCardholders_Add " + cardholderGroup.ToJson());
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

    public async Task CCTVFaceRecCardholders_AddAsync(FaceRecognitionCardholderGroup cardholderGroup, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("CCTVFaceRecCardholders_Add")
                    .WithSqlParam("GroupID", DbType.Int32, cardholderGroup.GroupID)
                    .WithSqlParam("OpenDoor", DbType.Boolean, cardholderGroup.OpenDoor);
                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false); ;
                logger.LogDebug("CCTVFaceRecCardholders_Add " + cardholderGroup.ToJson());
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // command stays null when building it failed, so disposal is skipped in that case.
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Calls CCTVFaceRecCardholders_Delete with OperatorID as its only parameter; nothing is read
    /// back.
    /// </summary>
    public void CCTVFaceRecCardholders_Delete(int OperatorID)
    {
        IUltraDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc("CCTVFaceRecCardholders_Delete")
                   .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                command.ExecuteNonQuery();
                logger.LogDebug($"CCTVFaceRecCardholders_Delete {OperatorID}");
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

    /// <summary>
    /// Same steps as the synchronous delete, awaited with ct and disposed through DisposeAsync.
    /// </summary>
    public async Task CCTVFaceRecCardholders_DeleteAsync(int OperatorID, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("CCTVFaceRecCardholders_Delete")
                   .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"CCTVFaceRecCardholders_DeleteAsync {OperatorID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Follows the same flow as CCTVFaceRecCameras_GetList, but the rows are returned whole as
    /// FaceRecognitionCardholderGroup objects instead of being reduced to one column.
    /// </summary>
    public IList<FaceRecognitionCardholderGroup> CCTVFaceRecCardholders_GetList(int? OperatorID = null)
    {
        IList<FaceRecognitionCardholderGroup> result = null;
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc("CCTVFaceRecCardholders_GetList")
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                command.ExecuteStoredProc((h) => { result = h.ReadToList<FaceRecognitionCardholderGroup>(null, int.MaxValue); }, CommandBehavior.SingleResult);
                logger.LogDebug($"CCTVFaceRecCardholders_GetList @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson()??"");
                // An empty list stands in for a result the callback never set.
                return result ?? new List<FaceRecognitionCardholderGroup>();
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

    /// <summary>
    /// Async form of the list above; like the async camera list, it disposes the command
    /// synchronously in its finally block.
    /// </summary>
    public async Task<IList<FaceRecognitionCardholderGroup>> CCTVFaceRecCardholders_GetListAsync(int? OperatorID = null, CancellationToken ct = default)
    {
        IList<FaceRecognitionCardholderGroup> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("CCTVFaceRecCardholders_GetList")
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                // The callback assigns result only when the reader is handed over; ct also reaches
                // the procedure call.
                await command.ExecuteStoredProcAsync((h) => { result = h.ReadToList<FaceRecognitionCardholderGroup>(null, int.MaxValue); }, CommandBehavior.SingleResult, ct);
                logger.LogDebug($"CCTVFaceRecCardholders_GetList @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson()??"");
                return result ?? new List<FaceRecognitionCardholderGroup>();
            }, ct);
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
}
