/*
 * Wraps the tenant stored procedures (list, delete check, name validation and update) as
 * synchronous and asynchronous methods on the context. Each method follows the same path: it
 * builds an IUltraDbCommand inside a lambda given to ExecutionExceptionHelper, runs it, logs the
 * parameters and result at debug level, and returns. On failure the exception from
 * ExecutionExceptionHelper.ParseException is thrown in place of the original, with the command
 * passed along. The finally block disposes the command whether or not the call succeeded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

#pragma warning disable


namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet, ITenants
{
    public IList<Tenant> Tenants_GetList(int? ID = null, int? OperatorID = null)
    {
        IList<Tenant> result = null;
        // Declared outside the lambda so the catch and finally blocks can reach it; it stays null
        // if the failure happens before the command is built.
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The ??= keeps the command built on the first run if the lambda is invoked more
                // than once, so parameters are not added a second time.
                command ??= this.LoadStoredProc("Tenants_GetList")
                                .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                                .WithSqlParam("OperatorID", System.Data.DbType.Int32, OperatorID);
                command.ExecuteStoredProc(h =>
                {
                    // CommandBehavior.SingleResult below means only the first result set is
                    // expected; its rows are mapped to Tenant objects.
                    result = h.ReadToList<Tenant>();
                }, CommandBehavior.SingleResult);
                logger.LogDebug($"Tenants_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                // A null result is replaced with an empty list, so callers of this method never
                // receive null.
                return result ?? new List<Tenant>();
            });
        }
        catch (Exception e)
        {
            // The catch throws whatever ParseException returns rather than rethrowing e.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // Runs on both success and failure; the null check covers a failure before the command
            // was created.
            command?.Dispose();
        }
    }
    /// <summary>
    /// Returns one string per row from the first column of the procedure's result. No rows gives an
    /// empty list, never null.
    /// </summary>
    public IList<string> Tenants_CheckDelete(int ID)
    {
        IList<string> result = new List<string>();
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode<IList<string>>(this, () =>
            {
                command ??= this.LoadStoredProc("Tenants_CheckDelete")
                    .WithSqlParam("ID", DbType.Int32, ID);
                command.ExecuteStoredProc(h =>
                {
                    // Each value is cast directly to string, so the first column must hold
                    // non-null text.
                    while (h.Reader.Read())
                        result.Add((string)h.Reader[0]);
                }, CommandBehavior.SingleResult);
                logger.LogDebug($"Tenants_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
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
    /// Async twin of Tenants_CheckDelete; ct is passed both to the helper and to the command
    /// execution.
    /// </summary>
    public async Task<IList<string>> Tenants_CheckDeleteAsync(int ID, CancellationToken ct = default)
    {
        IList<string> result = new List<string>();
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                    command ??= this.LoadStoredProc("Tenants_CheckDelete")
                        .WithSqlParam("ID", System.Data.DbType.Int32, ID);
                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        // ReadAsync is called without ct; cancellation is observed only where ct
                        // is passed explicitly.
                        while (await h.Reader.ReadAsync())
                            result.Add((string)h.Reader[0]);
                    }, CommandBehavior.SingleResult, ct);
                    logger.LogDebug($"Tenants_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // Disposal is awaited in finally so the command is released even when the query or the
            // cancellation throws.
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }
    /// <summary>
    /// Returns true only when the procedure's scalar converts to exactly 1.
    /// </summary>
    public bool Tenants_ValidateName(string Name, int? ID = null)
    {
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The Name parameter is declared with a size of 150.
                command ??= this.LoadStoredProc("Tenants_ValidateName")
                    .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                    .WithSqlParam("Name", System.Data.DbType.String, Name, p => p.Size = 150);
                // Convert.ToInt32 turns a null scalar (no rows) into 0. For example, 1 gives true,
                // while 0 or 2 give false.
                var result = (1 == Convert.ToInt32(command.ExecuteScalar()));
                logger.LogDebug($"Tenants_ValidateName @Name={Name} @ID={ID} {result}");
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
    /// Same check as Tenants_ValidateName, run asynchronously with ct passed to the helper and to
    /// ExecuteScalarAsync.
    /// </summary>
    public async Task<bool> Tenants_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("Tenants_ValidateName")
                    .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                    .WithSqlParam("Name", System.Data.DbType.String, Name, p => p.Size = 150);
                var result = (1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false)));
                logger.LogDebug($"Tenants_ValidateName @Name={Name} @ID={ID} {result}");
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
    /// <summary>
    /// Sends the tenant's ID, Name, Description and MasterAccessLevelAllowed to the Tenants_Update
    /// procedure. The tenant must not be null, because its properties are read while the command is
    /// built.
    /// </summary>
    public void Tenants_Update(Tenant tenant)

    {
        IUltraDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc("Tenants_Update")
                    .WithSqlParam("ID", System.Data.DbType.Int32, tenant.ID)
                    .WithSqlParam("Name", System.Data.DbType.String, tenant.Name, p => p.Size = 150)
                    .WithSqlParam("Description", System.Data.DbType.String, tenant.Description, p => p.Size = 150)
                    .WithSqlParam("MasterAccessLevelAllowed", System.Data.DbType.Boolean, tenant.MasterAccessLevelAllowed);
                // The affected-row count is discarded, so an update that matches no row does not
                // raise an error here.
                command.ExecuteNonQuery();
                // The log call comes after execution, so an update is logged only if
                // ExecuteNonQuery returned without throwing.
                logger.LogDebug($"Tenants_Update @ID={tenant.ID}, @Name={tenant.Name}, @MasterAccessLevelAllowed={tenant.MasterAccessLevelAllowed}, @Description={tenant.Description}");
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
    /// Async twin of Tenants_Update; the parameters and their sizes must be kept in step with the
    /// synchronous version.
    /// </summary>
    public async Task Tenants_UpdateAsync(Tenant tenant, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("Tenants_Update")
                        .WithSqlParam("ID", System.Data.DbType.Int32, tenant.ID)
                        .WithSqlParam("Name", System.Data.DbType.String, tenant.Name, p => p.Size = 150)
                        .WithSqlParam("Description", System.Data.DbType.String, tenant.Description, p => p.Size = 150)
                        .WithSqlParam("MasterAccessLevelAllowed", System.Data.DbType.Boolean, tenant.MasterAccessLevelAllowed);
                    // ct reaches the database call itself, so cancelling can stop the update
                    // before it completes.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Tenants_Update @ID={tenant.ID}, @Name={tenant.Name}, @MasterAccessLevelAllowed={tenant.MasterAccessLevelAllowed}, @Description={tenant.Description}");
                }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // As in the other methods, the command is handed to ParseException so the exception it
            // builds can draw on the command.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

}
