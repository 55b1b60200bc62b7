/*
 * Implements the AssaAbloyController operations of MillenniumNetContext (add, delete check, delete
 * and list), each by calling one stored procedure named after the operation. Every method has the
 * same shape. A nullable command is declared outside the ExecuteCode or ExecuteCodeAsync delegate
 * and built inside it. The method then runs the command, writes a debug log entry with the inputs
 * or results as JSON, and returns. Any exception is passed through
 * ExecutionExceptionHelper.ParseException and the result is thrown, while finally disposes the
 * command if one was built. Apart from the add, each operation exists as a synchronous and an
 * asynchronous method that call the same procedure with the same parameters.
 */
using System.Data;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using static GalleLin.DataProvider.Extensions.EFExtensions;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    /// <summary>
    /// Sends nine controller fields to AssaAbloyControllers_Add, stores the returned scalar in
    /// controller.ID and returns the same instance it was given, now carrying the new ID.
    /// </summary>
    public async Task<AssaAbloyController> AssaAbloyControllers_AddAsync(AssaAbloyController controller,
        CancellationToken ct = default)
    {
        // Declared outside the delegate so catch and finally can reach it: ParseException receives
        // whatever command exists, which is null if the failure came before LoadStoredProc
        // returned, and finally disposes it.
        IUltraDbCommand? command = null;

        try
        {
            return await this.ExecuteCodeAsync(async () =>
            {
                // The ??= builds the command only while it is still null, so if the delegate runs
                // more than once the first command and its parameters are reused. IPPort and
                // PollPeriod go as 16-bit values, and the IPAddress size of 39 fits the longest
                // textual IPv6 address.
                command ??= this.LoadStoredProc("AssaAbloyControllers_Add")
                    .WithSqlParam("TenantID", DbType.Int32, controller.TenantID)
                    .WithSqlParam("Name", DbType.String, controller.Name, p => p.Size = 150)
                    .WithSqlParam("Description", DbType.String, controller.Description, p => p.Size = 150)
                    .WithSqlParam("OnLine", DbType.Boolean, controller.OnLine)
                    .WithSqlParam("IPAddress", DbType.String, controller.IPAddress, p => p.Size = 39)
                    .WithSqlParam("IPPort", DbType.Int16, controller.IPPort)
                    .WithSqlParam("PollPeriod", DbType.Int16, controller.PollPeriod)
                    .WithSqlParam("TimeZoneID", DbType.String, controller.TimeZoneID, p => p.Size = 50)
                    .WithSqlParam("UseEncryption", DbType.Boolean, controller.UseEncryption);

                // The scalar must be a boxed int: a null, DBNull or other type makes the unboxing
                // cast throw, which lands in the catch and leaves controller.ID unchanged.
                controller.ID = (int) await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"AssaAbloyControllers_Add {controller.ToJson()}");
                return controller;
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // ParseException only builds the exception, and throwing it here means the caller gets
            // that translated exception in place of the original.
            throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
        }
        finally
        {
            // Only a command that was actually built is disposed, asynchronously here, to match
            // the async execution.
            if (command != null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Runs AssaAbloyControllers_CheckDelete for one ID and returns the first column of every row
    /// as a string, or an empty list when the procedure yields no rows.
    /// </summary>
    public IList<string> AssaAbloyControllers_CheckDelete(int ID)
    {
        IList<string> result = new List<string>();
        IUltraDbCommand? command = null;

        try
        {
            return this.ExecuteCode(() =>
            {
                command ??= this.LoadStoredProc("AssaAbloyControllers_CheckDelete")
                    .WithSqlParam("ID", DbType.Int32, ID);

                // SingleResult limits reading to the first result set, and the (string) cast
                // throws if a row holds DBNull in that column.
                command.ExecuteStoredProc(h =>
                {
                    while (h.Reader.Read())
                    {
                        result.Add((string) h.Reader[0]);
                    }
                }, CommandBehavior.SingleResult);

                logger.LogDebug($"AssaAbloyControllers_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                return result;
            });
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Asynchronous form of AssaAbloyControllers_CheckDelete, gathering the first column of each
    /// row the same way and passing ct to the command execution.
    /// </summary>
    public async Task<IList<string>> AssaAbloyControllers_CheckDeleteAsync(int ID,
        CancellationToken ct = default)
    {
        IList<string> result = new List<string>();
        IUltraDbCommand? command = null;

        try
        {
            return await this.ExecuteCodeAsync(async () =>
            {
                command ??= this.LoadStoredProc("AssaAbloyControllers_CheckDelete")
                    .WithSqlParam("ID", DbType.Int32, ID);

                await command.ExecuteStoredProcAsync(h =>
                {
                    while (h.Reader.Read())
                    {
                        result.Add((string) h.Reader[0]);
                    }
                }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                logger.LogDebug(
                    $"AssaAbloyControllers_CheckDeleteAsync @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                return result;
            });
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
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
    /// Runs AssaAbloyControllers_Delete as a non-query for one ID and ignores the affected-row
    /// count, so a missing ID gives no error from this code.
    /// </summary>
    public void AssaAbloyControllers_Delete(int ID)
    {
        IUltraDbCommand? command = null;

        try
        {
            this.ExecuteCode(() =>
            {
                command ??= this.LoadStoredProc("AssaAbloyControllers_Delete").WithSqlParam("ID", DbType.Int32, ID);

                command.ExecuteNonQuery();
                logger.LogDebug($"AssaAbloyControllers_Delete @ID={ID}");
            });
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Asynchronous form of the delete, passing ct both to ExecuteCodeAsync and to the command.
    /// </summary>
    public async Task AssaAbloyControllers_DeleteAsync(int ID, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;

        try
        {
            await this.ExecuteCodeAsync(async () =>
            {
                command ??= this.LoadStoredProc("AssaAbloyControllers_Delete").WithSqlParam("ID", DbType.Int32, ID);

                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"AssaAbloyControllers_Delete @ID={ID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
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
    /// Passes ID and OperatorID to AssaAbloyControllers_GetList exactly as given, nulls included,
    /// and maps the first result set to AssaAbloyController objects with ReadToList.
    /// </summary>
    public IList<AssaAbloyController> AssaAbloyControllers_GetList(int? ID = null, int? OperatorID = null)
    {
        IList<AssaAbloyController>? result = null;
        IUltraDbCommand? command = null;

        try
        {
            return this.ExecuteCode(() =>
            {
                command ??= this.LoadStoredProc("AssaAbloyControllers_GetList")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                // result is assigned inside the handler, so it stays null if the handler never
                // runs or ReadToList returns null.
                command.ExecuteStoredProc(h => { result = h.ReadToList<AssaAbloyController>(); },
                    CommandBehavior.SingleResult);

                logger.LogDebug(
                    $"AssaAbloyControllers_GetList @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                // The fallback means callers always get a list, possibly empty, and never null.
                return result ?? new List<AssaAbloyController>();
            });
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Asynchronous form of GetList with the same parameters, mapping and empty-list fallback.
    /// </summary>
    public async Task<IList<AssaAbloyController>> AssaAbloyControllers_GetListAsync(int? ID = null,
        int? OperatorID = null,
        CancellationToken ct = default)
    {
        IList<AssaAbloyController>? result = null;
        IUltraDbCommand? command = null;

        try
        {
            return await this.ExecuteCodeAsync(async () =>
            {
                command ??= this.LoadStoredProc("AssaAbloyControllers_GetList")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                await command.ExecuteStoredProcAsync(h => { result = h.ReadToList<AssaAbloyController>(); },
                    CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                logger.LogDebug(
                    $"AssaAbloyControllers_GetListAsync @ID={ID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<AssaAbloyController>();
            });
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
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
