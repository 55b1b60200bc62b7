/*
 * Wraps the stored procedures for operator event filters: add, delete check, delete and list. Each
 * has a synchronous and an asynchronous form, and all follow one pattern. Each method declares its
 * command outside a lambda and hands the lambda to ExecuteCode or ExecuteCodeAsync, which builds
 * the command, runs it, logs the outcome at debug level and returns the result. Any exception goes
 * to ExecutionExceptionHelper.ParseException along with the command, and whatever that returns is
 * thrown. The finally block disposes the command whenever one was created, on success or failure.
 */
using Microsoft.EntityFrameworkCore;
using System.Data;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext,
    IMillenniumNet
{
    /// <summary>
    /// Sends the filter's Name and Description as strings of size 150 and stores the scalar the
    /// procedure returns in filter.ID. The same instance passed in is returned, now carrying its
    /// new ID.
    /// </summary>
    public OperatorEventFilter OperatorEventFilter_Add(OperatorEventFilter filter)
    {
        // Starts null so that catch and finally can tell whether the command was ever built. If
        // loading the procedure fails, ParseException receives null.
        IUltraDbCommand command = null!;
        try
        {
            return this.ExecuteCode(() =>
            {
                // Because of ??=, if the lambda runs more than once, the command built on its
                // first run is reused instead of a second one being created.
                command ??= this.LoadStoredProc("OperatorEventFilter_Add")
                    .WithSqlParam("Name", DbType.String, filter.Name, p => p.Size = 150)
                    .WithSqlParam("Description", DbType.String, filter.Description, p => p.Size = 150);
                // The cast unboxes the scalar, so a null result throws NullReferenceException. A
                // DBNull, long or decimal value throws InvalidCastException. Both reach the catch
                // below.
                filter.ID = (int)command.ExecuteScalar()!;
                logger.LogDebug("OperatorEventFilter_Add " + filter.ToJson());
                return filter;
            });
        }
        catch (Exception e)
        {
            // The exception returned by ParseException is thrown in place of e.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async form of OperatorEventFilter_Add. The token ct goes both to ExecuteCodeAsync and to
    /// ExecuteScalarAsync, so cancellation can stop either step.
    /// </summary>
    public async Task<OperatorEventFilter> OperatorEventFilter_AddAsync(OperatorEventFilter filter,
        CancellationToken ct = default)
    {
        IUltraDbCommand command = null!;
        try
        {
            return await this.ExecuteCodeAsync(async () =>
            {
                command ??= this.LoadStoredProc("OperatorEventFilter_Add")
                    .WithSqlParam("Name", DbType.String, filter.Name, p => p.Size = 150)
                    .WithSqlParam("Description", DbType.String, filter.Description, p => p.Size = 150);
                filter.ID = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                logger.LogDebug("OperatorEventFilter_Add " + filter.ToJson());
                return filter;
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // Disposal is awaited only when a command was created. A failure inside LoadStoredProc
            // or WithSqlParam leaves it null.
            if (command != null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Returns the first column of every row the check procedure yields, read as strings. An empty
    /// list means no rows came back.
    /// </summary>
    public IList<string> OperatorEventFilter_CheckDelete(int ID)
    {
        var result = new List<string>();
        IUltraDbCommand command = null!;
        try
        {
            return this.ExecuteCode(() =>
            {
                command ??= this.LoadStoredProc("OperatorEventFilter_CheckDelete")
                    .WithSqlParam("ID", DbType.Int32, ID);
                // CommandBehavior.SingleResult asks the provider for the first result set only, so
                // any later sets from the procedure are not read.
                command.ExecuteStoredProc(h =>
                {
                    while (h.Reader.Read())
                    {
                        // The direct string cast throws InvalidCastException if this column holds
                        // DBNull or a non-string value.
                        result.Add((string)h.Reader[0]);
                    }
                }, CommandBehavior.SingleResult);
                logger.LogDebug(
                    $"OperatorEventFilter_CheckDelete @ID={ID}{Environment.NewLine}{result.ToJson()}");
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

    /// <summary>
    /// Async form of OperatorEventFilter_CheckDelete. Only the procedure call is awaited; rows are
    /// still read with the synchronous Read inside the callback.
    /// </summary>
    public async Task<IList<string>> OperatorEventFilter_CheckDeleteAsync(int ID, CancellationToken ct = default)
    {
        var result = new List<string>();
        IUltraDbCommand command = null!;
        try
        {
            return await this.ExecuteCodeAsync(async () =>
            {
                command ??= this.LoadStoredProc("OperatorEventFilter_CheckDelete")
                    .WithSqlParam("ID", DbType.Int32, ID);
                await command.ExecuteStoredProcAsync(h =>
                {
                    while (h.Reader.Read())
                    {
                        result.Add((string)h.Reader[0]);
                    }
                }, CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);
                logger.LogDebug(
                    $"OperatorEventFilter_CheckDelete @ID={ID}{Environment.NewLine}{result.ToJson()}");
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
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Runs the delete procedure for ID and returns nothing. The affected row count from
    /// ExecuteNonQuery is discarded, so deleting an ID that matches no row is not reported here.
    /// </summary>
    public void OperatorEventFilter_Delete(int ID)
    {
        IUltraDbCommand command = null!;
        try
        {
            this.ExecuteCode(() =>
            {
                command ??= this.LoadStoredProc("OperatorEventFilter_Delete")
                    .WithSqlParam("ID", DbType.Int32, ID);
                command.ExecuteNonQuery();
                logger.LogDebug($"OperatorEventFilter_Delete @ID={ID}");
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
    /// Async form of OperatorEventFilter_Delete, with ct passed to both ExecuteCodeAsync and
    /// ExecuteNonQueryAsync.
    /// </summary>
    public async Task OperatorEventFilter_DeleteAsync(int ID, CancellationToken ct = default)
    {
        IUltraDbCommand command = null!;
        try
        {
            await this.ExecuteCodeAsync(async () =>
            {
                command ??= this.LoadStoredProc("OperatorEventFilter_Delete")
                    .WithSqlParam("ID", DbType.Int32, ID);
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"OperatorEventFilter_Delete @ID={ID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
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
    /// Passes ID straight to the procedure, null included. ReadToList maps the single result set to
    /// OperatorEventFilter objects.
    /// </summary>
    public IList<OperatorEventFilter> OperatorEventFilter_GetList(int? ID = null)
    {
        // Assigned only inside the reader callback. It stays null if that callback never runs.
        IList<OperatorEventFilter> result = null!;
        IUltraDbCommand command = null!;
        try
        {
            return this.ExecuteCode(() =>
            {
                command ??= this.LoadStoredProc("OperatorEventFilter_GetList")
                    .WithSqlParam("ID", DbType.Int32, ID);
                command.ExecuteStoredProc(h => { result = h.ReadToList<OperatorEventFilter>(); },
                    CommandBehavior.SingleResult);
                // The null-conditional call keeps this log line from throwing when result was
                // never assigned.
                logger.LogDebug(
                    $"OperatorEventFilter_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                // Falls back to an empty list when result is still null, so this lambda never
                // returns null.
                return result ?? new List<OperatorEventFilter>();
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
    /// Async form of OperatorEventFilter_GetList. Its callback assigns result in an expression
    /// lambda rather than a block, with the same effect.
    /// </summary>
    public async Task<IList<OperatorEventFilter>> OperatorEventFilter_GetListAsync(int? ID = null,
        CancellationToken ct = default)
    {
        IList<OperatorEventFilter> result = null!;
        IUltraDbCommand command = null!;
        try
        {
            return await this.ExecuteCodeAsync(async () =>
            {
                command ??= this.LoadStoredProc("OperatorEventFilter_GetList")
                    .WithSqlParam("ID", DbType.Int32, ID);
                await command.ExecuteStoredProcAsync(h => result = h.ReadToList<OperatorEventFilter>(),
                    CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                logger.LogDebug(
                    $"OperatorEventFilter_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                // Same fallback as the synchronous version: a missing result becomes an empty
                // list, not null.
                return result ?? new List<OperatorEventFilter>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            if (command != null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
