/*
 * Runs SQL Server-style stored procedures through the context's LoadStoredProc/WithSqlParam chain,
 * then maps the results back to model objects. Each method declares its command before the try so
 * that the catch can pass it to ExecutionExceptionHelper.ParseException and the finally can
 * dispose it. The work itself runs as a delegate inside ExecutionExceptionHelper.ExecuteCode or
 * ExecuteCodeAsync. The insert methods write the scalar the procedure returns into the model's ID
 * and return the same instance. The cardholder lookup maps a single result set into a list.
 */
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Extensions;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    /// <summary>
    /// Inserts a scheduled-report record and returns the same schedule object, mutated so that ID
    /// holds the value returned by the procedure.
    /// </summary>
    public ReportScheduled ReportScheduled_Add(ReportScheduled schedule)
    {
        // This stays null until the parameter chain has been built, so the catch and finally both
        // have to handle a missing command.
        IUltraDbCommand? command = null;

        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The ??= means that if ExecuteCode runs the delegate more than once, the command
                // and parameters built on the first run are reused rather than added again.
                command ??= this
                    .LoadStoredProc(nameof(ReportScheduled_Add))
                    .WithSqlParam("ReportID", System.Data.DbType.Int32, schedule.ReportID)
                    .WithSqlParam("ScheduledTaskID", System.Data.DbType.Int32, schedule.ScheduledTaskID)
                    .WithSqlParam("OperatorID", System.Data.DbType.Int32, schedule.OperatorID)
                    .WithSqlParam("ReportResult", System.Data.DbType.String, schedule.ReportResult, p => p.Size = 255)
                    .WithSqlParam("EmailResult", System.Data.DbType.String, schedule.EmailResult, p => p.Size = 1000)
                    .WithSqlParam("Error", System.Data.DbType.String, schedule.Error, p => p.Size = 1000)
                    .WithSqlParam("RenderStart", System.Data.DbType.DateTime, schedule.RenderStart)
                    .WithSqlParam("RenderEnd", System.Data.DbType.DateTime, schedule.RenderEnd);

                // The procedure's scalar must be a boxed Int32. A null or any other boxed type
                // makes this unboxing throw, and the exception reaches the catch below.
                schedule.ID = (int)command.ExecuteScalar()!;

                logger.LogDebug($"{nameof(ReportScheduled_Add)} {schedule.ToJson()}");

                return schedule;
            });
        }
        catch (Exception e)
        {
            // ParseException builds the exception that is rethrown. It may receive a null command
            // when the failure happened before or during LoadStoredProc.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Calls the same stored procedure as the synchronous version, because its name comes from
    /// nameof(ReportScheduled_Add), not from this method's name.
    /// </summary>
    public async Task<ReportScheduled> ReportScheduled_AddAsync(ReportScheduled schedule, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;

        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this
                    .LoadStoredProc(nameof(ReportScheduled_Add))
                    .WithSqlParam("ReportID", System.Data.DbType.Int32, schedule.ReportID)
                    .WithSqlParam("ScheduledTaskID", System.Data.DbType.Int32, schedule.ScheduledTaskID)
                    .WithSqlParam("OperatorID", System.Data.DbType.Int32, schedule.OperatorID)
                    .WithSqlParam("ReportResult", System.Data.DbType.String, schedule.ReportResult, p => p.Size = 255)
                    .WithSqlParam("EmailResult", System.Data.DbType.String, schedule.EmailResult, p => p.Size = 1000)
                    .WithSqlParam("Error", System.Data.DbType.String, schedule.Error, p => p.Size = 1000)
                    .WithSqlParam("RenderStart", System.Data.DbType.DateTime, schedule.RenderStart)
                    .WithSqlParam("RenderEnd", System.Data.DbType.DateTime, schedule.RenderEnd);

                // The token is passed both to ExecuteCodeAsync and to the query, so cancellation
                // can stop the database call itself.
                schedule.ID = (int)(await command.ExecuteScalarAsync(ct).ConfigureAwait(false))!;

                logger.LogDebug($"{nameof(ReportScheduled_Add)} {schedule.ToJson()}");

                return schedule;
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
                // The command is disposed asynchronously only if it was created, and this happens
                // after both success and failure.
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Looks up cardholders by employee ID. It never returns null: when the reader callback yields
    /// nothing, the result is an empty list.
    /// </summary>
    public IList<RMSCardholder> RMS_GetCardholder(string EmployeeID)
    {
        IList<RMSCardholder>? result = null;
        IUltraDbCommand? command = null;

        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // AnsiString sends a non-Unicode string parameter, declared with size 50.
                command ??= this
                    .LoadStoredProc(nameof(RMS_GetCardholder))
                    .WithSqlParam("EmployeeID", System.Data.DbType.AnsiString, EmployeeID, p => p.Size = 50);

                // The callback has no return value here, so the rows are handed out through the
                // captured result variable. SingleResult tells the provider that only the first
                // result set is expected.
                command.ExecuteStoredProc(h =>
                {
                    result = h.ReadToList<RMSCardholder>();

                }, System.Data.CommandBehavior.SingleResult);

                logger.LogDebug($"{nameof(RMS_GetCardholder)} @{nameof(EmployeeID)}={EmployeeID} {Environment.NewLine}{result?.ToJson()}");

                // If the callback never ran or ReadToList gave null, a new empty list is returned
                // instead.
                return result ?? new List<RMSCardholder>();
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

    public async Task<IList<RMSCardholder>> RMS_GetCardholderAsync(string EmployeeID, CancellationToken ct = default)
    {
        IList<RMSCardholder>? result = null;
        IUltraDbCommand? command = null;

        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this
                    .LoadStoredProc(nameof(RMS_GetCardholder))
                    .WithSqlParam("EmployeeID", System.Data.DbType.AnsiString, EmployeeID, p => p.Size = 50);

                // Unlike the synchronous version, the async callback returns the list directly,
                // and ExecuteStoredProcAsync passes that list back as its own result.
                result = await command.ExecuteStoredProcAsync(h =>
                {
                    return h.ReadToList<RMSCardholder>();

                }, System.Data.CommandBehavior.SingleResult).ConfigureAwait(false);

                logger.LogDebug($"{nameof(RMS_GetCardholder)} @{nameof(EmployeeID)}={EmployeeID} {Environment.NewLine}{result?.ToJson()}");

                return result ?? new List<RMSCardholder>();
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
    /// Inserts a routing template and returns the same instance with ID set from the procedure's
    /// scalar. It uses the same command lifetime, exception and disposal pattern as
    /// ReportScheduled_Add.
    /// </summary>
    public RoutingTemplate RoutingTemplates_Add(RoutingTemplate template)
    {
        IUltraDbCommand? command = null;

        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this
                    .LoadStoredProc(nameof(RoutingTemplates_Add))
                    .WithSqlParam("Name", System.Data.DbType.String, template.Name, p => p.Size = 150)
                    .WithSqlParam("Description", System.Data.DbType.String, template.Description, p => p.Size = 150)
                    .WithSqlParam("TenantID", System.Data.DbType.Int32, template.TenantID)
                    .WithSqlParam("IsActive", System.Data.DbType.Boolean, template.IsActive);

                // As with the schedule insert, a null or non-Int32 scalar makes this cast throw.
                template.ID = (int)command.ExecuteScalar()!;

                logger.LogDebug($"{nameof(RoutingTemplates_Add)} {template.ToJson()}");

                return template;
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
}
