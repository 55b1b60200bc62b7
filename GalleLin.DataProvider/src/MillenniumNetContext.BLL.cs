/*
 * Wraps the group stored procedures (add, delete check, delete and list) as sync and async methods
 * on the context. Each method declares its command outside a closure, then passes the closure to
 * ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync. Inside the closure it builds the
 * command on first use, runs it, logs the outcome as JSON at debug level and returns. Because the
 * command variable is shared with the enclosing method, the catch block can give it to
 * ParseException along with the exception and logger, and the finally block disposes it. The `??=`
 * reuses an already built command if the helper invokes the closure again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.DataProvider.Extensions;
using GalleLin.Common;
using GalleLin.Common.Extensions;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
    /// <inheritdoc />
    public Group Groups_Add(Group group)
    {
        // Declared outside the try so catch and finally can see it; it stays null if the failure
        // happens before LoadStoredProc returns, which is why disposal is null-conditional.
        IUltraDbCommand command = default;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // Name and Description are sent with a size of 150, and the GlobalObjectTypeID
                // enum is cast to its int value for an Int32 parameter.
                command ??= this.LoadStoredProc("Groups_Add")
                    .WithSqlParam("Name",  DbType.String, group.Name, p => p.Size = 150)
                    .WithSqlParam("Description", DbType.String, group.Description, p => p.Size = 150)
                    .WithSqlParam("GlobalObjectTypeID", DbType.Int32, (int)group.GlobalObjectTypeID)
                    .WithSqlParam("TenantID", DbType.Int32, group.TenantID);

                // The first column of the first row returned by the procedure becomes the new ID,
                // and the same instance that was passed in is returned. A null or DBNull scalar
                // fails this unboxing cast and ends up in the catch block.
                group.ID = ((int)command.ExecuteScalar());
                logger.LogDebug("Groups_Add " + group.ToJson());
                return group;
            });
        }
        catch (Exception e)
        {
            // The caller receives whatever exception ParseException builds from the command and
            // the original error, not the original exception itself.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }
    
    /// <inheritdoc />
    public async Task<Group> Groups_AddAsync(Group group, CancellationToken ct = default(CancellationToken))
    {
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("Groups_Add")
                    .WithSqlParam("Name",  DbType.String, group.Name, p => p.Size = 150)
                    .WithSqlParam("Description", DbType.String, group.Description, p => p.Size = 150)
                    .WithSqlParam("GlobalObjectTypeID", DbType.Int32, (int)group.GlobalObjectTypeID)
                    .WithSqlParam("TenantID", DbType.Int32, group.TenantID);

                // Same unboxing of the scalar as the sync version, awaited without capturing the
                // synchronization context.
                group.ID = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                logger.LogDebug("Groups_Add " + group.ToJson());
                return group;
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // Disposed asynchronously, and only when the command was actually built.
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }
    
    
    /// <inheritdoc />
    public IList<string> Groups_CheckDelete(int ID)
    {
        // Filled by the reader callback below; when the procedure returns no rows, the method
        // returns this list empty.
        var result = new List<string>();
        IUltraDbCommand command = null;

        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                
                command ??= this.LoadStoredProc("Groups_CheckDelete")
                    .WithSqlParam("ID", DbType.Int32, ID);
                
                command.ExecuteStoredProc((handler) =>
                {
                    
                    // Only the first result set is read (SingleResult), and only the first column
                    // of each row.
                    while (handler.Reader.Read())
                    {
                        // This is a direct cast, so a DBNull value throws here, while the async
                        // variant reads the same column through GetStringOrDefault.
                        result.Add((string)handler.Reader[0]);
                    }
                }, CommandBehavior.SingleResult);

                logger.LogDebug($"Groups_CheckDelete @ID={ID}" + Environment.NewLine + result?.ToJson());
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

    /// <inheritdoc />
    public async Task<IList<string>> Groups_CheckDeleteAsync(int ID, CancellationToken ct = default(CancellationToken))
    {
        var result = new List<string>();
        IUltraDbCommand command = null;

        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("Groups_CheckDelete")
                    .WithSqlParam("ID", DbType.Int32, ID);

                await command.ExecuteStoredProcAsync(async (handler) =>
                {
                    while (handler.Reader.Read())
                    {
                        // Read through GetStringOrDefault rather than cast, in contrast to the
                        // sync version.
                        result.Add(handler.Reader.GetStringOrDefault(0));
                    }
                }, ct, CommandBehavior.SingleResult)
                    .ConfigureAwait(continueOnCapturedContext: false);

                logger.LogDebug($"Groups_CheckDelete @ID={ID}" + Environment.NewLine + result?.ToJson());
                return result;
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

    
    /// <inheritdoc />
    public void Groups_Delete(int ID)
    {
        IUltraDbCommand command = null;

        try
        {
            // Uses the ExecuteCode overload that takes a closure returning no value.
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc("Groups_Delete")
                    .WithSqlParam("ID", DbType.Int32, ID);
                
                // The affected-row count is discarded, so deleting an ID that does not exist is
                // not reported by this method.
                command.ExecuteNonQuery();
                logger.LogDebug($"Groups_Delete @ID={ID}");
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
    
    /// <inheritdoc />
    public async Task Groups_DeleteAsync(int ID, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;

        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("Groups_Delete")
                    .WithSqlParam("ID", DbType.Int32, ID);
                
                // As in the sync version, the row count from the non-query is ignored.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"Groups_Delete @ID={ID}");
                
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
    
    /// <inheritdoc />
    public IList<Group> Groups_GetList(int? ID = default, GlobalHardwareType? GlobalObjectTypeID = default, int? OperatorID = default)
    {
        // Stays null if the reader callback never assigns it; the return statement below then
        // substitutes an empty list.
        IList<Group> result = null;
        IUltraDbCommand command = default;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // All three filters are optional, and null arguments are passed through as the
                // parameter values. GlobalObjectTypeID is declared as Int16 here, whereas
                // Groups_Add sends it as Int32.
                command ??= this.LoadStoredProc("Groups_GetList")
                    .WithSqlParam("ID",  DbType.Int32, ID)
                    .WithSqlParam("OperatorID",  DbType.Int32, OperatorID)
                    .WithSqlParam("GlobalObjectTypeID",  DbType.Int16, (int?)GlobalObjectTypeID);
                

                command.ExecuteStoredProc((h) =>
                {
                    // ReadToList maps the rows of the single result set into Group instances.
                    result = h.ReadToList<Group>();
                }, CommandBehavior.SingleResult);

                logger.LogDebug($"Groups_GetList @ID={ID}, @OperatorID={OperatorID}, @GlobalObjectTypeID={GlobalObjectTypeID}" +
                                Environment.NewLine + result?.ToJson());
                // Callers always get a non-null list. For example, if the callback never ran, they
                // receive an empty List<Group>.
                return result ?? new List<Group>();
            });
        }
        catch(Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }
}
