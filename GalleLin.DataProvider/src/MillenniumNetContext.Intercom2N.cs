/*
 * Adds, deletes and lists cardholder downloads for 2N intercom records on the MillenniumNetContext
 * partial class by calling stored procedures, each in a synchronous and an asynchronous form.
 * Every method declares a nullable command outside a delegate, then builds it inside the delegate
 * handed to ExecutionExceptionHelper using LoadStoredProc and WithSqlParam, executes it and writes
 * a debug log line. Because the command is a captured outer local, the catch block can pass it to
 * ParseException, which builds the exception that is thrown, and the finally block disposes it
 * after success or failure. The async variants pass the cancellation token both to the helper and
 * to the database call, and dispose with DisposeAsync.
 */
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

#pragma warning disable CA1515

public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    /// <summary>
    /// Returns the same instance it was given, with ID set from the scalar the stored procedure
    /// returns, so the caller's object is changed in place.
    /// </summary>
    public Intercom2N Intercom2N_Add(Intercom2N intercom)
    {
        // Declared outside the delegate so catch and finally can reach it; if failure comes before
        // the command is built it stays null, ParseException gets null and nothing is disposed.
        IUltraDbCommand? command = null;

        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // If the helper invokes the delegate again, the command from the first pass is
                // reused rather than rebuilt and overwritten without being disposed.
                if (command is null)
                {
                    // String parameters carry fixed sizes: 150 for name, description and address,
                    // 50 for login and password.
                    command = this.LoadStoredProc("Intercom2N_Add")
                        .WithSqlParam("TenantID", DbType.Int32, intercom.TenantID)
                        .WithSqlParam("Name", DbType.String, intercom.Name, p => p.Size = 150)
                        .WithSqlParam("Description", DbType.String, intercom.Description, p => p.Size = 150)
                        .WithSqlParam("HttpsProtocol", DbType.Boolean, intercom.HttpsProtocol)
                        .WithSqlParam("Address", DbType.String, intercom.Address, p => p.Size = 150)
                        .WithSqlParam("Login", DbType.String, intercom.Login, p => p.Size = 50)
                        .WithSqlParam("Password", DbType.String, intercom.Password, p => p.Size = 50)
                        .WithSqlParam("Online", DbType.Boolean, intercom.Online);
                }

                var dbResult = command.ExecuteScalar();

                // The unboxing cast needs the scalar to be a boxed int; null, DBNull or another
                // numeric type throws here, and that exception reaches ParseException.
                intercom.ID = (int)dbResult;

                logger.LogDebug($"Intercom2N_Add @ID={intercom.ID}");

                return intercom;
            });
        }
        catch (Exception e)
        {
            // ParseException returns an exception rather than throwing, so this line throws
            // whatever it builds from the command and the original error.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Same procedure, parameters and ID assignment as Intercom2N_Add, with the token passed both
    /// to the helper and to ExecuteScalarAsync.
    /// </summary>
    public async Task<Intercom2N> Intercom2N_AddAsync(Intercom2N intercom, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command is null)
                {
                    command = this.LoadStoredProc("Intercom2N_Add")
                        .WithSqlParam("TenantID", DbType.Int32, intercom.TenantID)
                        .WithSqlParam("Name", DbType.String, intercom.Name, p => p.Size = 150)
                        .WithSqlParam("Description", DbType.String, intercom.Description, p => p.Size = 150)
                        .WithSqlParam("HttpsProtocol", DbType.Boolean, intercom.HttpsProtocol)
                        .WithSqlParam("Address", DbType.String, intercom.Address, p => p.Size = 150)
                        .WithSqlParam("Login", DbType.String, intercom.Login, p => p.Size = 50)
                        .WithSqlParam("Password", DbType.String, intercom.Password, p => p.Size = 50)
                        .WithSqlParam("Online", DbType.Boolean, intercom.Online);
                }

                var dbResult = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);

                intercom.ID = (int)dbResult;

                logger.LogDebug($"Intercom2N_Add @ID={intercom.ID}");

                return intercom;
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// The affected-row count from ExecuteNonQuery is discarded, so an ID that matches no row does
    /// not by itself raise an error here.
    /// </summary>
    public void Intercom2N_Delete(int ID)
    {
        IUltraDbCommand? command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command is null)
                {
                    command = this.LoadStoredProc("Intercom2N_Delete")
                    .WithSqlParam("ID", DbType.Int32, ID);
                }

                command.ExecuteNonQuery();

                logger.LogDebug($"Intercom2N_Delete @ID={ID}");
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
    /// Asynchronous counterpart of Intercom2N_Delete, with the same discarded row count.
    /// </summary>
    public async Task Intercom2N_DeleteAsync(int ID, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command is null)
                {
                    command = this.LoadStoredProc("Intercom2N_Delete")
                                      .WithSqlParam("ID", DbType.Int32, ID);
                }

                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"Intercom2N_Delete @ID={ID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    public IList<IntercomCardholderDownload> Intercom2N_GetCardholdersDownload(int ID)
    {
        // Set only inside the reader callback, so it stays null if the callback never assigns it.
        IList<IntercomCardholderDownload>? result = null;
        IUltraDbCommand? command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command is null)
                {
                    command = this.LoadStoredProc("Intercom2N_GetCardholdersDownload")
                        .WithSqlParam("ID", DbType.Int32, ID);
                }

                // SingleResult tells the provider that only the first result set is expected, and
                // the callback maps its rows to IntercomCardholderDownload.
                command.ExecuteStoredProc(h => result = h.ReadToList<IntercomCardholderDownload>(), CommandBehavior.SingleResult);

                // The whole list is serialized to JSON for the debug log, so log size grows with
                // the number of cardholders.
                logger.LogDebug($"Intercom2N_GetCardholdersDownload @ID={ID}{Environment.NewLine}{result?.ToJson()}");

                // Callers never get null; a missing result becomes an empty list.
                return result ?? new List<IntercomCardholderDownload>();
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

    public async Task<IList<IntercomCardholderDownload>> Intercom2N_GetCardholdersDownloadAsync(int ID, CancellationToken ct = default)
    {

        IList<IntercomCardholderDownload>? result = null;
        IUltraDbCommand? command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command is null)
                {
                    command = this.LoadStoredProc("Intercom2N_GetCardholdersDownload")
                        .WithSqlParam("ID", DbType.Int32, ID);
                }

                // The callback also assigns result, but the awaited return value is assigned after
                // it completes, so that return value is what the method uses.
                result = await command.ExecuteReaderToListAsync<IntercomCardholderDownload>(s => result = s, ct: ct).ConfigureAwait(false);

                logger.LogDebug($"Intercom2N_GetCardholdersDownload @ID={ID}{Environment.NewLine}{result?.ToJson()}");

                return result ?? new List<IntercomCardholderDownload>();

            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            if (command is not null)
            {
                // Awaited disposal runs after success, failure or cancellation alike.
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
