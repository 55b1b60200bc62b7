/*
 * Runs the database's stored procedures for reader status rows, which are keyed by card and
 * reader, to list, insert, delete by card and optional reader, and delete unused rows, with a
 * synchronous and an asynchronous method for each. Every method follows the same path: it hands a
 * delegate to ExecutionExceptionHelper, which builds the stored procedure command inside it, runs
 * it, and writes a debug log entry. Any exception is rebuilt by ParseException, which gets the
 * command for context, and then thrown. A finally block disposes the command whether the call
 * succeeded or failed.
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
#pragma warning disable CS8602 // Dereference of a possibly null reference.
#pragma warning disable CS8603 // Possible null reference return.
#pragma warning disable CS8604 // Possible null reference argument.

public partial class MillenniumNetContext : DbContext, IMillenniumNet, ICustomerDatabase
{
    #region BioEntryReaderStatus

    /// <summary>
    /// Each filter defaults to null and is still sent as a parameter, so the stored procedure
    /// decides what a null filter matches. The caller never gets null back.
    /// </summary>
    public IList<BioEntryReaderStatus> BioEntryReaderStatus_GetList(int? CardID = null, int? ReaderID = null, short? Status = null)
    {
        IList<BioEntryReaderStatus> result = null;
        // Declared outside the delegate so the catch and finally blocks can reach it. It stays
        // null if LoadStoredProc throws, so both blocks must handle a null command.
        IUltraDbCommand command = null;

        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // If the helper runs the delegate more than once, this guard reuses the command
                // from the first run instead of building and leaking a second one.
                if (command == null)
                {
                    command = this.LoadStoredProc("BioEntryReaderStatus_GetList")
                        .WithSqlParam("CardID", DbType.Int32, CardID)
                        .WithSqlParam("ReaderID", DbType.Int32, ReaderID)
                        .WithSqlParam("Status", DbType.Int16, Status);
                }

                // CommandBehavior.SingleResult asks the reader for the first result set only, and
                // the callback reads only that one.
                command.ExecuteStoredProc((handler) =>
                {
                    // The result is set only from inside this callback, so it stays null if the
                    // callback never runs. The fallback on the return line covers that case.
                    result = handler.ReadToList<BioEntryReaderStatus>(null, int.MaxValue);
                }, CommandBehavior.SingleResult);

                // Serializes the whole result list to JSON on every call at debug level, so a
                // large result makes a large log entry. The null-conditional handles a result that
                // was never set.
                this.logger.LogDebug($"BioEntryReaderStatus_GetList @CardID={CardID}, @ReaderID={ReaderID}, @Status={Status}{Environment.NewLine}{result?.ToJson()}");

                return result ?? new List<BioEntryReaderStatus>();
            });
        }
        catch (Exception ex)
        {
            // ParseException builds the exception and this line throws it, so callers never see
            // the raw exception.
            throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Mirrors BioEntryReaderStatus_GetList. The token goes to ExecuteCodeAsync, and
    /// ConfigureAwait(false) keeps the continuations off any captured synchronization context.
    /// </summary>
    public async Task<IList<BioEntryReaderStatus>> BioEntryReaderStatus_GetListAsync(int? CardID = null, int? ReaderID = null, short? Status = null, CancellationToken ct = default)
    {
        IList<BioEntryReaderStatus> result = null;
        IUltraDbCommand command = null;

        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("BioEntryReaderStatus_GetList")
                        .WithSqlParam("CardID", DbType.Int32, CardID)
                        .WithSqlParam("ReaderID", DbType.Int32, ReaderID)
                        .WithSqlParam("Status", DbType.Int16, Status);
                }

                await command.ExecuteStoredProcAsync((handler) =>
                {
                    result = handler.ReadToList<BioEntryReaderStatus>(null, int.MaxValue);
                }, CommandBehavior.SingleResult).ConfigureAwait(false);


                this.logger.LogDebug($"BioEntryReaderStatus_GetList @CardID={CardID}, @ReaderID={ReaderID}, @Status={Status}{Environment.NewLine}{result?.ToJson()}");

                return result ?? new List<BioEntryReaderStatus>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
        }
        finally
        {
            if (command != null)
            {
                // Disposal is awaited inside finally, so the returned task does not complete until
                // the command is released.
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// A null readerStatus throws when the parameters are read inside the delegate, so that error
    /// also passes through ParseException while command is still null.
    /// </summary>
    public void BioEntryReaderStatus_Add(BioEntryReaderStatus readerStatus)
    {
        IUltraDbCommand command = null;

        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("BioEntryReaderStatus_Add")
                        .WithSqlParam("CardID", DbType.Int32, readerStatus.CardID)
                        .WithSqlParam("ReaderID", DbType.Int32, readerStatus.ReaderID)
                        .WithSqlParam("Status", DbType.Byte, readerStatus.Status)
                        .WithSqlParam("CardNumber", DbType.Int64, readerStatus.CardNumber)
                        .WithSqlParam("FacilityCode", DbType.Int16, readerStatus.FacilityCode);
                }

                // No rows come back. The call relies on the procedure's side effect and discards
                // the affected-row count.
                command.ExecuteNonQuery();

                // The entry is written only after the insert succeeds, so a failed insert is
                // logged only through ParseException.
                this.logger.LogDebug("BioEntryReaderStatus_Add " + readerStatus.ToJson());
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async twin of BioEntryReaderStatus_Add with the same parameter types.
    /// </summary>
    public async Task BioEntryReaderStatus_AddAsync(BioEntryReaderStatus readerStatus, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;

        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("BioEntryReaderStatus_Add")
                        .WithSqlParam("CardID", DbType.Int32, readerStatus.CardID)
                        .WithSqlParam("ReaderID", DbType.Int32, readerStatus.ReaderID)
                        .WithSqlParam("Status", DbType.Byte, readerStatus.Status)
                        .WithSqlParam("CardNumber", DbType.Int64, readerStatus.CardNumber)
                        .WithSqlParam("FacilityCode", DbType.Int16, readerStatus.FacilityCode);
                }

                // Here the token is also passed to the command itself, so cancellation can
                // interrupt the database call.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                this.logger.LogDebug("BioEntryReaderStatus_Add " + readerStatus.ToJson());

            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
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
    /// CardID is required, while ReaderID may be null. What a null reader deletes depends on the
    /// stored procedure.
    /// </summary>
    public void BioEntryReaderStatus_Delete(int CardID, int? ReaderID = null)
    {
        IUltraDbCommand command = null;

        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("BioEntryReaderStatus_Delete")
                        .WithSqlParam("CardID", DbType.Int32, CardID)
                        .WithSqlParam("ReaderID", DbType.Int32, ReaderID);
                }

                // Any number of rows may match, including none, and the count is not checked.
                command.ExecuteNonQuery();

                this.logger.LogDebug($"BioEntryReaderStatus_Delete @CardID={CardID}, ReaderID={ReaderID}");
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async twin of BioEntryReaderStatus_Delete.
    /// </summary>
    public async Task BioEntryReaderStatus_DeleteAsync(int CardID, int? ReaderID = null, CancellationToken ct = default)
    {
        IUltraDbCommand command = null;

        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("BioEntryReaderStatus_Delete")
                        .WithSqlParam("CardID", DbType.Int32, CardID)
                        .WithSqlParam("ReaderID", DbType.Int32, ReaderID);
                }

                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                this.logger.LogDebug($"BioEntryReaderStatus_Delete @CardID={CardID}, ReaderID={ReaderID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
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
    /// The procedure takes no parameters, so the rule for which rows count as unused is set
    /// entirely by the database.
    /// </summary>
    public void BioEntryReaderStatus_DeleteUnused()
    {
        IUltraDbCommand command = null;

        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null)
                {
                    // The null check remains for the same reuse reason as in the other methods,
                    // even though no parameters are attached.
                    command = this.LoadStoredProc("BioEntryReaderStatus_DeleteUnused");
                }

                command.ExecuteNonQuery();

                this.logger.LogDebug($"BioEntryReaderStatus_DeleteUnused");
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async twin of BioEntryReaderStatus_DeleteUnused. The token reaches both the helper and
    /// ExecuteNonQueryAsync.
    /// </summary>
    public async Task BioEntryReaderStatus_DeleteUnusedAsync(CancellationToken ct = default)
    {
        IUltraDbCommand command = null;

        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("BioEntryReaderStatus_DeleteUnused");
                }

                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                this.logger.LogDebug($"BioEntryReaderStatus_DeleteUnused");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
        }
        finally
        {
            if (command != null)
            {
                // Same awaited disposal as the other async methods, and it runs even when the call
                // is cancelled or fails.
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    #endregion
}

#pragma warning restore CS8602 // Dereference of a possibly null reference.
#pragma warning restore CS8603 // Possible null reference return.
#pragma warning restore CS8604 // Possible null reference argument.
