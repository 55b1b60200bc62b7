/*
 * Wraps the event color stored procedures (add, delete, list, update and name check) in
 * synchronous and asynchronous methods on the shared context. Each method declares a command
 * variable outside its try block. It passes a delegate to ExecutionExceptionHelper.ExecuteCode or
 * ExecuteCodeAsync, and that delegate builds the command with LoadStoredProc and WithSqlParam,
 * runs it and logs the outcome through logger. Any exception is routed through ParseException
 * together with whatever command was built, and the finally block disposes that command. Because
 * the delegate fills the outer variable, catch and finally can reach a command created inside the
 * helper call.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Models;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    #region public interface

    /// <summary>
    /// Inserts a row through the EventColors_Add procedure, sending Name and Description as strings
    /// sized 150. The procedure's scalar result becomes the new ID. The ID is written back onto the
    /// caller's model and also returned.
    /// </summary>
    public int EventColors_Add(EventColor model)
    {
        // Starts as null and stays null if a failure happens before LoadStoredProc returns. In
        // that case ParseException receives null and the finally block skips disposal.
        IUltraDbCommand command = null;
        try
        {
            return
             ExecutionExceptionHelper.ExecuteCode(this, () =>
             {
                 // If the helper runs this delegate more than once, the command built on the first
                 // run is reused with its original parameter values instead of being rebuilt.
                 if (command == null)
                 {
                     command = this.LoadStoredProc("EventColors_Add")
                      .WithSqlParam("Name", System.Data.DbType.String, model.Name, p => { p.Size = 150; },false)
                      .WithSqlParam("Description", System.Data.DbType.String, model.Description, p => { p.Size = 150; },false)
                     ;
                 }
                 // The unboxing cast requires the scalar to be a boxed Int32; a null, DBNull or
                 // other numeric type throws here and goes to the catch block. The model is
                 // mutated, so callers see the new ID on the object they passed.
                 model.ID = (int)command.ExecuteScalar();

                 logger.LogDebug("EventColors_Add " + model.ToJson());
                 return model.ID;
             });
        }
        catch (Exception ex)
        {
            // ParseException returns an exception rather than throwing one, so the throw here is
            // what surfaces it to the caller.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async twin of EventColors_Add: the token is passed both to the helper and to
    /// ExecuteScalarAsync, and ConfigureAwait(false) avoids resuming on the caller's context.
    /// </summary>
    public async Task<int> EventColors_AddAsync(EventColor model, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("EventColors_Add")
                    .WithSqlParam("Name", System.Data.DbType.String, model.Name, p => { p.Size = 150; },false)
                    .WithSqlParam("Description", System.Data.DbType.String, model.Description, p => { p.Size = 150; },false)
                    ;
                }
                // The awaited scalar is cast the same way as in the synchronous version, so the
                // same Int32 requirement applies.
                model.ID = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);

                logger.LogDebug("EventColors_Add " + model.ToJson());
                return model.ID;
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // Disposal is awaited inside finally, so the method does not complete until the
            // command has been released, even on failure.
            if (command != null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Removes a row by ID through EventColors_Delete; nothing is returned.
    /// </summary>
    public void EventColors_Delete(int ID)
    {
        IUltraDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("EventColors_Delete")
                     .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                    ;
                }
                // The affected row count is discarded, so an ID that matches no row is not
                // reported by this method.
                command.ExecuteNonQuery();

                logger.LogDebug($"EventColors_Delete  @ID={ID}");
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
    /// Async twin of EventColors_Delete, with cancellation passed to both the helper and
    /// ExecuteNonQueryAsync.
    /// </summary>
    public async Task EventColors_DeleteAsync(int ID, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("EventColors_Delete")
                     .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                    ;
                }
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                logger.LogDebug($"EventColors_Delete  @ID={ID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Reads every event color through EventColors_GetList. The result variable sits outside the
    /// delegate because the reader callback assigns it and the delegate then returns it.
    /// </summary>
    public IList<EventColor> EventColors_GetList()
    {
        IList<EventColor> result = null;
        IUltraDbCommand command = null;
        try
        {
            return
             ExecutionExceptionHelper.ExecuteCode(this, () =>
             {
                 if (command == null)
                 {
                     command = this.LoadStoredProc("EventColors_GetList")
                     ;
                 }
                 // The callback maps the reader into EventColor objects. SingleResult tells the
                 // provider that only the first result set is expected.
                 command.ExecuteStoredProc(h =>
                 {
                     result = h.ReadToList<EventColor>();
                 }
                 , System.Data.CommandBehavior.SingleResult);

                 // When result is null, the null-conditional yields null, and the concatenation
                 // logs only the prefix and newline.
                 logger.LogDebug("EventColor " + Environment.NewLine + result?.ToJson());
                 // Callers never get null: if the callback did not assign a list, an empty List is
                 // returned instead.
                 return result ?? new List<EventColor>();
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
    /// Async twin of EventColors_GetList; the callback itself is synchronous and runs inside
    /// ExecuteStoredProcAsync.
    /// </summary>
    public async Task<IList<EventColor>> EventColors_GetListAsync(CancellationToken ct = default)
    {
        IList<EventColor> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("EventColors_GetList")
                    ;
                }
                await command.ExecuteStoredProcAsync(h =>
                {
                    result = h.ReadToList<EventColor>();
                }
                , System.Data.CommandBehavior.SingleResult
                , ct).ConfigureAwait(false);

                logger.LogDebug("EventColor " + Environment.NewLine + result?.ToJson());
                return result ?? new List<EventColor>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Sends ID, Name and Description to EventColors_Update; as with delete, the number of affected
    /// rows is not checked.
    /// </summary>
    public void EventColors_Update(EventColor model)
    {
        IUltraDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("EventColors_Update")
                     .WithSqlParam("ID", System.Data.DbType.Int32, model.ID)
                      .WithSqlParam("Name", System.Data.DbType.String, model.Name, p => { p.Size = 150; },false)
                      .WithSqlParam("Description", System.Data.DbType.String, model.Description, p => { p.Size = 150; },false)
                     ;
                }
                command.ExecuteNonQuery();
                logger.LogDebug("EventColors_Update " + model.ToJson());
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
    /// Async twin of EventColors_Update, with cancellation passed to both the helper and
    /// ExecuteNonQueryAsync.
    /// </summary>
    public async Task EventColors_UpdateAsync(EventColor model, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("EventColors_Update")
                     .WithSqlParam("ID", System.Data.DbType.Int32, model.ID)
                    .WithSqlParam("Name", System.Data.DbType.String, model.Name, p => { p.Size = 150; },false)
                    .WithSqlParam("Description", System.Data.DbType.String, model.Description, p => { p.Size = 150; },false)
                    ;
                }
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                logger.LogDebug("EventColors_Update " + model.ToJson());
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Asks EventColors_ValidateName about a name, optionally together with an ID; a null ID is
    /// passed through as the parameter value unchanged.
    /// </summary>
    public bool EventColors_ValidateName(string Name, int? ID = null)
    {
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("EventColors_ValidateName")
                     .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                     .WithSqlParam("Name", System.Data.DbType.String, Name, p => { p.Size = 150; },false)
                    ;
                }
                // Only a scalar equal to 1 gives true. For example, 1 gives true, 0 or 2 give
                // false, and a null scalar converts to 0 and gives false. A DBNull scalar makes
                // Convert.ToInt32 throw, which goes to the catch block.
                var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                logger.LogDebug ($"EventColors_ValidateName @Name={Name} @ID={ID} {result}");
                return result;
                    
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
    
    #endregion
}
