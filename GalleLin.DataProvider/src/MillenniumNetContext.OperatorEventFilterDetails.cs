/*
 * Wraps four OperatorEventFilterDetails stored procedures (Add, Check, Delete and GetList), each
 * in a synchronous and an asynchronous form. Every method has the same shape: a command variable
 * is declared outside the try. A delegate run through ExecutionExceptionHelper then loads the
 * procedure by name, binds parameters with WithSqlParam and executes it. A catch passes the
 * command and exception to ParseException and throws what comes back, and a finally disposes the
 * command. Only the GetList pair reads rows, mapping them to OperatorEventFilterDetail objects,
 * and a completed run of it never returns null.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

// ReSharper disable once CheckNamespace
namespace GalleLin.DataProvider;

partial class MillenniumNetContext
{
    /// <summary>
    /// Stored Procedure: OperatorEventFilterDetails_Add Sp address in database <c>(void)</c><para>
    /// Parameters
    /// <list type="ol">
    /// <item><description><paramref name="detail">OperatorEventFilterDetail detail</paramref></description></item>
    /// </list></para>
    /// </summary>
    public void OperatorEventFilterDetails_Add(OperatorEventFilterDetail detail)
    {
        // Declared before the try so the catch can hand it to ParseException and the finally can
        // dispose it. It is still null if the failure came before the procedure was loaded.
        IUltraDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // ??= loads and binds the command only when none exists yet, so if the helper runs
                // the delegate more than once, the same command is reused instead of a second one
                // being created. The four values come straight from detail with no explicit
                // DbType.
                command ??= this.LoadStoredProc("OperatorEventFilterDetails_Add")
                    .WithSqlParam("OperatorID", detail.OperatorID)
                    .WithSqlParam("OperatorEventFilterID", detail.OperatorEventFilterID)
                    .WithSqlParam("Color", detail.Color)
                    .WithSqlParam("HotCommandID", detail.HotCommandID);

                command.ExecuteNonQuery();
            });
        }
        catch (Exception x)
        {
            // ParseException receives the command, possibly null, together with the exception and
            // the logger. The exception it returns is the one thrown, so callers see that instead
            // of the raw failure.
            throw ExecutionExceptionHelper.ParseException(command, x, logger);
        }
        finally
        {
            // Disposal runs on success and failure alike. The null-conditional covers a failure
            // that happened before the command existed.
            command?.Dispose();
        }
    }

    /// <summary>
    /// Stored Procedure: OperatorEventFilterDetails_Add Sp address in database <c>(void)</c><para>
    /// Parameters
    /// <list type="ol">
    /// <item><description><paramref name="detail">OperatorEventFilterDetail detail</paramref></description></item>
    /// </list></para>
    /// </summary>
    public async Task OperatorEventFilterDetails_AddAsync(OperatorEventFilterDetail detail, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            // The cancellation token goes to the helper as well as to the execution below. Every
            // await uses ConfigureAwait(false), so continuations need no captured context.
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("OperatorEventFilterDetails_Add")
                   .WithSqlParam("OperatorID", detail.OperatorID)
                   .WithSqlParam("OperatorEventFilterID", detail.OperatorEventFilterID)
                   .WithSqlParam("Color", detail.Color)
                   .WithSqlParam("HotCommandID", detail.HotCommandID);

                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

            }, ct).ConfigureAwait(false);
        }
        catch (Exception x)
        {
            throw ExecutionExceptionHelper.ParseException(command, x, logger);
        }
        finally
        {
            // The asynchronous overloads release the command through DisposeAsync instead of
            // Dispose, awaited inside finally so the returned task completes only after cleanup.
            if (command is not null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Stored Procedure: OperatorEventFilterDetails_Check Sp address in database <c>(void)</c>
    /// </summary>
    public void OperatorEventFilterDetails_Check()
    {
        IUltraDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The Check procedure takes no parameters, so the command is executed as soon as
                // it is loaded.
                command ??= this.LoadStoredProc("OperatorEventFilterDetails_Check");
                command.ExecuteNonQuery();
                logger.LogDebug($"OperatorEventFilterDetails_Add");
            });
        }
        catch (Exception x)
        {
            throw ExecutionExceptionHelper.ParseException(command, x, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Stored Procedure: OperatorEventFilterDetails_Check Sp address in database <c>(void)</c>
    /// </summary>
    public async Task OperatorEventFilterDetails_CheckAsync(CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("OperatorEventFilterDetails_Check")
                    ;
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"OperatorEventFilterDetails_Add");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception x)
        {
            throw ExecutionExceptionHelper.ParseException(command, x, logger);
        }
        finally
        {
            if (command is not null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Stored Procedure: OperatorEventFilterDetails_Delete Sp address in database <c>(void)</c><para>
    /// Parameters
    /// <list type="ol">
    /// <item><description><paramref name="OperatorEventFilterID">Int32 OperatorEventFilterID</paramref></description></item>
    /// </list></para>
    /// </summary>
    public void OperatorEventFilterDetails_Delete(int OperatorEventFilterID)
    {
        IUltraDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // OperatorEventFilterID is typed explicitly as Int32. Because the argument is
                // non-nullable, a value is always sent.
                command ??= this.LoadStoredProc("OperatorEventFilterDetails_Delete")
                    .WithSqlParam("OperatorEventFilterID", DbType.Int32, OperatorEventFilterID);

                command.ExecuteNonQuery();
                logger.LogDebug($"OperatorEventFilterDetails_Delete @OperatorEventFilterID = {OperatorEventFilterID}");
            });
        }
        catch (Exception x)
        {
            throw ExecutionExceptionHelper.ParseException(command, x, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Stored Procedure: OperatorEventFilterDetails_Delete Sp address in database <c>(void)</c><para>
    /// Parameters
    /// <list type="ol">
    /// <item><description><paramref name="OperatorEventFilterID">Int32 OperatorEventFilterID</paramref></description></item>
    /// </list></para>
    /// </summary>
    public async Task OperatorEventFilterDetails_DeleteAsync(int OperatorEventFilterID, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("OperatorEventFilterDetails_Delete")
                    .WithSqlParam("OperatorEventFilterID", DbType.Int32, OperatorEventFilterID);

                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"OperatorEventFilterDetails_Delete @OperatorEventFilterID = {OperatorEventFilterID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception x)
        {
            throw ExecutionExceptionHelper.ParseException(command, x, logger);
        }
        finally
        {
            if (command is not null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Stored Procedure: OperatorEventFilterDetails_GetList Sp address in database <c>IList{OperatorEventFilterDetail}</c><para>
    /// Parameters:</para>
    /// <list type="ol">
    /// <item><description><paramref name="OperatorEventFilterID">Int32? OperatorEventFilterID</paramref></description></item>
    /// </list>
    /// </summary>
    public IList<OperatorEventFilterDetail> OperatorEventFilterDetails_GetList(int? OperatorEventFilterID = null)
    {
        // result is captured by the reader callback below, which is how rows get out of
        // ExecuteStoredProc. It stays null if the callback never assigns it.
        IList<OperatorEventFilterDetail> result = null;
        IUltraDbCommand command = null;

        try
        {
            // The helper's value is returned directly, and the finally still disposes the command
            // after that value has been produced.
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                {
                    // A null OperatorEventFilterID is still bound, typed as Int32, and how the
                    // procedure treats it is decided on the database side.
                    command ??= this.LoadStoredProc("OperatorEventFilterDetails_GetList")
                        .WithSqlParam("OperatorEventFilterID", DbType.Int32, OperatorEventFilterID);
                    // The callback receives the reader h and assigns the list mapped by ReadToList
                    // to result.
                    command.ExecuteStoredProc(h => { result = h.ReadToList<OperatorEventFilterDetail>();});
                    // The debug entry includes the whole list serialized to JSON. result?. keeps a
                    // null result from throwing while the message is built.
                    logger.LogDebug($"OperatorEventFilterDetails_GetList @OperatorEventFilterID={OperatorEventFilterID}{Environment.NewLine}{result?.ToJson()}");
                    // Falling back to a new empty list means a run where result was never set, or
                    // was set to null, still yields a list. Callers can therefore enumerate it
                    // without a null check.
                    return result ?? new List<OperatorEventFilterDetail> { };
                }
            });
        }
        catch (Exception x)
        {
            throw ExecutionExceptionHelper.ParseException(command, x, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Stored Procedure: OperatorEventFilterDetails_GetList Sp address in database <c>IList{OperatorEventFilterDetail}</c><para>
    /// Parameters:</para>
    /// <list type="ol">
    /// <item><description><paramref name="OperatorEventFilterID">Int32? OperatorEventFilterID</paramref></description></item>
    /// </list>
    /// </summary>
    public async Task<IList<OperatorEventFilterDetail>> OperatorEventFilterDetails_GetListAsync(int? OperatorEventFilterID = null, CancellationToken ct = default)
    {
        IList<OperatorEventFilterDetail> result = null;
        IUltraDbCommand command = null;

        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                {
                    command ??= this.LoadStoredProc("OperatorEventFilterDetails_GetList")
                        .WithSqlParam("OperatorEventFilterID", OperatorEventFilterID);
                    // The expression lambda assigns the mapped list to the captured result, which
                    // is then read once the awaited call completes.
                    await command.ExecuteStoredProcAsync(h =>
                        result = h.ReadToList<OperatorEventFilterDetail>());
                    logger.LogDebug($"OperatorEventFilterDetails_GetList @OperatorEventFilterID={OperatorEventFilterID}{Environment.NewLine}{result?.ToJson()}");
                    // Same empty-list fallback as the synchronous version, so the awaited task
                    // never yields null on success.
                    return result ?? new List<OperatorEventFilterDetail> { };
                }
            }, ct).ConfigureAwait(false);
        }
        catch (Exception x)
        {
            throw ExecutionExceptionHelper.ParseException(command, x, logger);
        }
        finally
        {
            if (command is not null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }
}
