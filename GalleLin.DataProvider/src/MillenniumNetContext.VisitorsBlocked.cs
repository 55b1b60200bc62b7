/*
 * Maps blocked-visitor records and a tenant day count onto database stored procedures. Each method
 * builds one command with LoadStoredProc and chained WithSqlParam calls, runs it inside the
 * delegate passed to ExecuteCode or ExecuteCodeAsync, logs the call at debug level and returns the
 * result. The command variable is declared outside the delegate so the catch block can hand it to
 * ParseException and the finally block can dispose it. Most operations come in both a synchronous
 * and an asynchronous form that send the same procedure and parameters.
 */
using System.Data;

using Microsoft.EntityFrameworkCore;

using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.Core;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet, ITenants
{

    #region VisitorsBlocked

    /// <summary>
    /// Inserts a blocked visitor through VisitorsBlocked_Add and writes the scalar the procedure
    /// returns into visitor.ID, so the caller's object is changed in place and also returned.
    /// </summary>
    public async Task<VisitorBlocked> VisitorsBlocked_AddAsync(VisitorBlocked visitor, CancellationToken ct = default)
    {
        // Declared before the try so that catch and finally can reach it; it stays null if the
        // failure happens before the command is built.
        IUltraDbCommand? command = null;
        try
        {
            return await this.ExecuteCodeAsync(async () =>
            {
                // If the delegate runs more than once, this guard reuses the command already built
                // instead of creating a second one that the finally block would never dispose.
                if (command == null)
                {
                    command = this.LoadStoredProc("VisitorsBlocked_Add")
                        .WithSqlParam("FirstName", DbType.String, visitor.FirstName, p => { p.Size = 150; })
                        .WithSqlParam("LastName", DbType.String, visitor.LastName, p => { p.Size = 150; })
                        .WithSqlParam("Comment", DbType.String, visitor.Comment);
                }

                // The unboxing cast succeeds only when the scalar is a boxed Int32. A null result
                // throws NullReferenceException, and any other numeric type throws
                // InvalidCastException; both are passed to ParseException.
                visitor.ID = (int)(await command.ExecuteScalarAsync(ct).ConfigureAwait(false))!;
                // Logged only after the procedure has succeeded, so the JSON already carries the
                // new ID.
                logger.LogDebug("VisitorsBlocked_Add " + visitor.ToJson());
                return visitor;
            }).ConfigureAwait(false);
        }
        catch(Exception e)
        {
            // ParseException builds the exception that is thrown here from the command, which may
            // be null, and the original error.
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            // Runs on success and on failure, so the command is released on every path out of the
            // method.
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Removes the blocked visitor with the given ID through VisitorsBlocked_Delete; nothing is
    /// returned, so no result shows whether a row matched.
    /// </summary>
    public void VisitorsBlocked_Delete(int ID)
    {
        IUltraDbCommand? command = null;
        try
        {
            this.ExecuteCode(() =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("VisitorsBlocked_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                }
                command.ExecuteNonQuery();
                logger.LogDebug($"VisitorsBlocked_Delete @ID={ID}");
            });
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            // The null-conditional call covers a failure that happens before LoadStoredProc
            // returns.
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async form of VisitorsBlocked_Delete; ct goes both to ExecuteCodeAsync and to the command
    /// execution.
    /// </summary>
    public async Task VisitorsBlocked_DeleteAsync(int ID, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            await this.ExecuteCodeAsync(async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("VisitorsBlocked_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);
                }
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"VisitorsBlocked_Delete @ID={ID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Reads blocked visitors through VisitorsBlocked_GetList, passing ID as a nullable Int32
    /// parameter.
    /// </summary>
    public IList<VisitorBlocked> VisitorsBlocked_GetList(int? ID = null)
    {
        // Filled inside the reader callback, so it is declared outside both lambdas in order to be
        // read after ExecuteStoredProc returns.
        IList<VisitorBlocked>? result = null;
        IUltraDbCommand? command = null;
        try
        {
            return this.ExecuteCode(() =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("VisitorsBlocked_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID);
                }
                // The callback reads the rows into a list; CommandBehavior.SingleResult limits
                // reading to the first result set.
                command.ExecuteStoredProc(h =>
                {
                    result = h.ReadToList<VisitorBlocked>(null, int.MaxValue);
                },
                CommandBehavior.SingleResult);
                logger.LogDebug($"VisitorsBlocked_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                // If the callback never assigned result, an empty list is returned instead of
                // null.
                return result ?? new List<VisitorBlocked>();
            });
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async form of VisitorsBlocked_GetList with the same null-to-empty-list rule.
    /// </summary>
    public async Task<IList<VisitorBlocked>> VisitorsBlocked_GetListAsync(int? ID = null, CancellationToken ct = default)
    {
        IList<VisitorBlocked>? result = null;
        IUltraDbCommand? command = null;
        try
        {
            return await this.ExecuteCodeAsync(async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("VisitorsBlocked_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID);
                }
                await command.ExecuteStoredProcAsync((h) =>
                {
                    result = h.ReadToList<VisitorBlocked>(null, int.MaxValue);
                },
                CommandBehavior.SingleResult,
                ct).ConfigureAwait(false);
                logger.LogDebug($"VisitorsBlocked_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<VisitorBlocked>();
            }).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Overwrites FirstName, LastName and Comment of the row with visitor.ID through
    /// VisitorsBlocked_Update; the name parameters have a size of 150, while Comment is sent with
    /// no size set.
    /// </summary>
    public void VisitorsBlocked_Update(VisitorBlocked visitor)
    {
        IUltraDbCommand? command = null;
        try
        {
            this.ExecuteCode(() =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("VisitorsBlocked_Update")
                        .WithSqlParam("ID", DbType.Int32, visitor.ID)
                        .WithSqlParam("FirstName", DbType.String, visitor.FirstName, p => { p.Size = 150; })
                        .WithSqlParam("LastName", DbType.String, visitor.LastName, p => { p.Size = 150; })
                        .WithSqlParam("Comment", DbType.String, visitor.Comment);
                }
                command.ExecuteNonQuery();
                logger.LogDebug("VisitorsBlocked_Update " + visitor.ToJson());
            });
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async form of VisitorsBlocked_Update; it sends the same four parameters.
    /// </summary>
    public async Task VisitorsBlocked_UpdateAsync(VisitorBlocked visitor, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            await this.ExecuteCodeAsync(async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("VisitorsBlocked_Update")
                        .WithSqlParam("ID", DbType.Int32, visitor.ID)
                        .WithSqlParam("FirstName", DbType.String, visitor.FirstName, p => { p.Size = 150; })
                        .WithSqlParam("LastName", DbType.String, visitor.LastName, p => { p.Size = 150; })
                        .WithSqlParam("Comment", DbType.String, visitor.Comment);
                }
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug("VisitorsBlocked_Update " + visitor.ToJson());
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    #endregion

    /// <summary>
    /// Returns the scalar from VisitorTenant_CountDays for the given cardholder and visitor; either
    /// ID may be null and is passed through as a nullable Int32.
    /// </summary>
    public int VisitorTenant_CountDays(int? CardholderID, int? VisitorID)
    {
        int result = 0;
        IUltraDbCommand? command = null;
        try
        {
            return this.ExecuteCode(() =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("VisitorTenant_CountDays")
                        .WithSqlParam("CardholderID", DbType.Int32, CardholderID)
                        .WithSqlParam("VisitorID", DbType.Int32, VisitorID);
                }

                object? r = command.ExecuteScalar();
                // A scalar of null (no row) or DBNull (a SQL NULL) becomes 0, so a query that
                // matches no data yields 0 rather than an exception; for example, DBNull gives 0
                // and a boxed 5 gives 5.
                if (r == null || r == DBNull.Value)
                    result = 0;
                else
                    result = (int)r;
                logger.LogDebug($"VisitorTenant_CountDays @CardholderID={CardholderID}, @VisitorID={VisitorID}{Environment.NewLine}{result}");
                return result;
            });
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }
}
