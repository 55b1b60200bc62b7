/*
 * Runs stored procedures that update a Mercury reader technology, check a reader technology name,
 * and add or delete region-reader links. Every method uses the same pattern. It declares a
 * nullable command outside the try block and builds it inside a delegate passed to
 * ExecutionExceptionHelper. It then runs the command, logs at debug level, rethrows whatever
 * ParseException returns on failure, and disposes the command in finally. Sync and async twins use
 * the same procedure names and parameters, and the async ones pass the cancellation token to both
 * the helper and the execute call.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common.Interfaces;
using System.Threading.Tasks;
using GalleLin.Common.Recursive;
using GalleLin.Common.Storage;
using GalleLin.Common.Models.Jobs;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common.Models;
using System.Data;
using GalleLin.DataProvider.Exceptions;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Models.MillenniumNet.Requests.SmartController;
using GalleLin.Common.Models.Cards.Import;
using GalleLin.Common.Models.Cards.Export;
using GalleLin.DataProvider.Responses;
using GalleLin.DataProvider.Models.Sql;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.ReportRequests;
using GalleLin.DataProvider.Models.MillenniumNet.Requests.Cards;
using GalleLin.DataProvider.Hardware;
using GalleLin.DataProvider.Models.MillenniumNet.Requests.Cards.Saved;
using GalleLin.DataProvider.Models.MillenniumNet.Requests.CommandCenter;
using GalleLin.DataProvider.Models.MillenniumNet.Requests.Doors;
using GalleLin.DataProvider.Models.MillenniumNet.Requests.CCTV;
using GalleLin.DataProvider.Models.MillenniumNet.Requests.ImportExport;
using GalleLin.DataProvider.Models.MillenniumNet.Requests.Elevator;
using GalleLin.DataProvider.Models.MillenniumNet.Requests.Holidays;
using GalleLin.DataProvider.Models.MillenniumNet.Requests.Schedule;
using GalleLin.DataProvider.Models.MillenniumNet.Requests.Sites;
using GalleLin.DataProvider.Models.MillenniumNet.Requests.ThreatLevel;
using GalleLin.DataProvider.Models.MillenniumNet.Requests.TimePeriods;
using GalleLin.DataProvider.Models.MillenniumNet.Responses.Sites;
using GalleLin.DataProvider.Result;
using GalleLin.DataProvider.Models.SQL;
using GalleLin.DataProvider.Models.SQLite;
using GalleLin.DataProvider.Requests.MillenniumNet.HotCommands;
using GalleLin.DataProvider.Models.SQL.Results;
using GalleLin.DataProvider.Models.Sql.Requests;
using GalleLin.DataProvider.Models.Sql.Results;
using GalleLin.Common.Models.Database;
using GalleLin.DataProvider.Models.MillenniumNet.Enums;
using Microsoft.Extensions.Configuration;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.ComponentModel;
namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// Sends the record's ID, Name and Description (each string sized 150) and its six boolean
        /// flags to MercuryReaderTechnologies_Update, and returns nothing from the procedure.
        /// </summary>
        public async Task MercuryReaderTechnologies_UpdateAsync(MercuryReaderTechnology ReaderTechnology, CancellationToken ct = default)
        {
            // Declared outside the delegate so the catch block can hand it to ParseException and
            // the finally block can dispose it; it stays null if the failure happens before
            // LoadStoredProc returns.
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // The ??= means that if the delegate runs again, the command already built is
                    // reused instead of loading a second one, which would be lost because only the
                    // variable's latest value is disposed.
                    command ??= this.LoadStoredProc("MercuryReaderTechnologies_Update")
               .WithSqlParam("ID", DbType.Int32, ReaderTechnology.ID)
               .WithSqlParam("Name", DbType.String, ReaderTechnology.Name, p => p.Size = 150)
               .WithSqlParam("Description", DbType.String, ReaderTechnology.Description, p => p.Size = 150)
               .WithSqlParam("D1D0", DbType.Boolean, ReaderTechnology.D1D0)
               .WithSqlParam("ZTRIM", DbType.Boolean, ReaderTechnology.ZTRIM)
               .WithSqlParam("T2FMT", DbType.Boolean, ReaderTechnology.T2FMT)
               .WithSqlParam("BIDIR", DbType.Boolean, ReaderTechnology.BIDIR)
               .WithSqlParam("NRTHRN", DbType.Boolean, ReaderTechnology.NRTHRN)
               .WithSqlParam("CASIF2F", DbType.Boolean, ReaderTechnology.CASIF2F)
               ;
                    // The affected-row count is discarded, so an ID that matches no row does not
                    // raise an error here.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    // Logged only after the procedure succeeds, with the whole record serialized
                    // to JSON.
                    logger.LogDebug("MercuryReaderTechnologies_Update " + ReaderTechnology.ToJson());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // The exception thrown is the one ParseException returns, not the original;
                // command may still be null at this point.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Needed because command is null when loading the procedure itself failed, and
                // DisposeAsync is awaited rather than using ?. so the async path disposes
                // asynchronously.
                if (command is not null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Returns true only when the procedure's scalar converts to exactly 1: a result of 1 gives
        /// true, while 0 or 2 give false. A null scalar converts to 0 and gives false, and a DBNull
        /// result makes Convert.ToInt32 throw, which ends in ParseException.
        /// </summary>
        public bool MercuryReaderTechnologies_ValidateName(string Name, int? ID = null)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // ID defaults to null and is passed through unchanged, so the procedure
                    // receives a null ID when the caller omits it.
                    command ??= this.LoadStoredProc("MercuryReaderTechnologies_ValidateName")
                   .WithSqlParam("ID", DbType.Int32, ID)
                   .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
                    // Convert.ToInt32 accepts whatever numeric type the provider returns, such as
                    // long or decimal, before the comparison with 1.
                    var _result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    // The log line records both inputs and the boolean outcome, not the raw
                    // scalar.
                    logger.LogDebug($"MercuryReaderTechnologies_ValidateName @Name={Name} @ID={ID} {_result}");
                    return _result;
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The synchronous path can only dispose synchronously, and ?. covers the case
                // where the command was never created.
                command?.Dispose();
            }
        }
        /// <summary>
        /// Async twin of MercuryReaderTechnologies_ValidateName with the same true-only-on-1 rule.
        /// The token cancels the scalar query and is also given to the helper.
        /// </summary>
        public async Task<bool> MercuryReaderTechnologies_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryReaderTechnologies_ValidateName")
                   .WithSqlParam("ID", DbType.Int32, ID)
                   .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
                    // The scalar is awaited before conversion, so a cancelled token surfaces as an
                    // exception inside the delegate and is routed through ParseException.
                    var _result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"MercuryReaderTechnologies_ValidateName @Name={Name} @ID={ID} {_result}");
                    return _result;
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
        /// Sends RegionID, ReaderID and the IsOut flag to MercuryRegionReaders_Add. Whether a
        /// duplicate pair is rejected is left to the procedure, and any database error comes back
        /// through ParseException.
        /// </summary>
        public void MercuryRegionReaders_Add(MercuryRegionReader Reader)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("MercuryRegionReaders_Add")
                   .WithSqlParam("RegionID", DbType.Int32, Reader.RegionID)
                   .WithSqlParam("ReaderID", DbType.Int32, Reader.ReaderID)
                   .WithSqlParam("IsOut", DbType.Boolean, Reader.IsOut);
                    // The row count is ignored, so success means only that the procedure raised no
                    // error.
                    command.ExecuteNonQuery();
                    // The whole MercuryRegionReader is serialized for the log, after the insert
                    // has succeeded.
                    logger.LogDebug("MercuryRegionReaders_Add " + Reader.ToJson());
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
        /// Async twin of MercuryRegionReaders_Add; the token goes to both the helper and
        /// ExecuteNonQueryAsync.
        /// </summary>
        public async Task MercuryRegionReaders_AddAsync(MercuryRegionReader Reader, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryRegionReaders_Add")
               .WithSqlParam("RegionID", DbType.Int32, Reader.RegionID)
               .WithSqlParam("ReaderID", DbType.Int32, Reader.ReaderID)
               .WithSqlParam("IsOut", DbType.Boolean, Reader.IsOut);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug("MercuryRegionReaders_Add " + Reader.ToJson());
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
        /// Only the region ID is sent, so which reader links are removed is decided entirely by
        /// MercuryRegionReaders_Delete. The caller cannot target a single reader here.
        /// </summary>
        public void MercuryRegionReaders_Delete(int RegionID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("MercuryRegionReaders_Delete")
                   .WithSqlParam("RegionID", DbType.Int32, RegionID);
                    // A region with no links is not treated as an error, since the affected-row
                    // count is not checked.
                    command.ExecuteNonQuery();
                    logger.LogDebug($"MercuryRegionReaders_Delete @RegionID={RegionID}");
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
        /// Async twin of MercuryRegionReaders_Delete with the same region-only parameter and the
        /// same error and disposal handling.
        /// </summary>
        public async Task MercuryRegionReaders_DeleteAsync(int RegionID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("MercuryRegionReaders_Delete")
                   .WithSqlParam("RegionID", DbType.Int32, RegionID);
                    // Cancellation during execution throws inside the delegate and is rethrown as
                    // the exception ParseException returns.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"MercuryRegionReaders_Delete @RegionID={RegionID}");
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
                    // Runs whether the delete succeeded, failed or was cancelled, so the command
                    // is released on every path once it exists.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
