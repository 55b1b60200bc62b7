/*
 * Wraps four stored procedures for mercury reader technology records as methods on the
 * MillenniumNetContext database context: a pre-delete check, a delete, a list query and an update.
 * Each method builds an IUltraDbCommand with LoadStoredProc and WithSqlParam, runs it inside
 * ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync, and logs the parameters and any result
 * at debug level. The command variable sits outside the lambda so the catch block can pass it to
 * ParseException and the finally block can dispose it after success or failure. The check, delete
 * and list calls come in sync and async pairs that run the same procedure.
 */
namespace GalleLin.DataProvider
{
    using Microsoft.EntityFrameworkCore;
    using System;
    using Interfaces;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading.Tasks;
    using GalleLin.DataProvider.Extensions;
    using GalleLin.DataProvider.Models.MillenniumNet;
    using System.Threading;
    // using GalleLin.DataProvider.Common; (namespace defined nowhere; see UsingNamespaces.cs)
    using GalleLin.DataProvider.Models;
    using Microsoft.Extensions.Logging;
    using Common.Enums;
    using GalleLin.Common;
    using GalleLin.DataProvider.Models.Api;
    using GalleLin.Common.Models;
    using GalleLin.Common.Interfaces;

    public partial class MillenniumNetContext : IMillenniumNet
    {
        #region MercuryReaderTechnologies

        /// <summary>
        /// Runs MercuryReaderTechnologies_CheckDelete for one ID and returns the first column of
        /// every returned row as a string. An empty list means the procedure returned no rows; what
        /// those strings mean for the delete is decided by the procedure.
        /// </summary>
        public IList<string> MercuryReaderTechnologies_CheckDelete(int ID)
        {
            IList<string> result = new List<string>();
            // It stays null if the failure happens before LoadStoredProc returns, so
            // ParseException may receive null and the finally block uses ?. to skip disposal.
            IUltraDbCommand command = null;

            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Builds the command only on the first run of the lambda; if the lambda runs
                    // again, the existing command is reused, so the single dispose in finally
                    // still covers it.
                    if (command == null)
                    {
                        command = this.LoadStoredProc("MercuryReaderTechnologies_CheckDelete")
                            .WithSqlParam("ID", DbType.Int32, ID);
                    }

                    command.ExecuteStoredProc((handler) =>
                    {
                        while (handler.Reader.Read())
                        {
                             // Reads column 0 by position, so the column order of the procedure's
                             // result matters. A DBNull in that column makes the cast throw
                             // InvalidCastException.
                             result.Add((string)handler.Reader[0]);
                        }
                    }, CommandBehavior.SingleResult);

                    // Logged only after the reader is fully consumed, so the serialized list holds
                    // every collected string, printed on the line after the ID.
                    logger.LogDebug($"MercuryReaderTechnologies_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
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

        public async Task<IList<string>> MercuryReaderTechnologies_CheckDeleteAsync(int ID, CancellationToken ct = default)
        {
            IList<string> result = new List<string>();
            IUltraDbCommand command = null;

            try
            {
                // Same flow as the synchronous version, with the cancellation token passed to both
                // the helper and ExecuteStoredProcAsync. ConfigureAwait(false) lets continuations
                // run without the caller's synchronization context.
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("MercuryReaderTechnologies_CheckDelete")
                            .WithSqlParam("ID", DbType.Int32, ID);
                    }

                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        while (handler.Reader.Read())
                        {
                             result.Add((string)handler.Reader[0]);
                        }
                    }, CommandBehavior.SingleResult, ct)
                    .ConfigureAwait(false);

                    logger.LogDebug($"MercuryReaderTechnologies_CheckDelete @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result;
                }, ct)
                .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                // DisposeAsync keeps cleanup on the async path. The null check covers a failure
                // that happened before the command was built.
                if (command != null)
                {
                    await command.DisposeAsync()
                        .ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Runs MercuryReaderTechnologies_Delete as a non-query. Any value ExecuteNonQuery returns
        /// is ignored, so a missing ID is reported only if the procedure itself raises an error.
        /// </summary>
        public void MercuryReaderTechnologies_Delete(int ID)
        {
            IUltraDbCommand command = null;

            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("MercuryReaderTechnologies_Delete")
                            .WithSqlParam("ID", DbType.Int32, ID);
                    }

                    command.ExecuteNonQuery();

                    logger.LogDebug($"MercuryReaderTechnologies_Delete @ID={ID}");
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

        public async Task MercuryReaderTechnologies_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;

            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("MercuryReaderTechnologies_Delete")
                            .WithSqlParam("ID", DbType.Int32, ID);
                    }

                    await command.ExecuteNonQueryAsync(ct)
                        .ConfigureAwait(false);

                    logger.LogDebug($"MercuryReaderTechnologies_Delete @ID={ID}");
                }, ct)
                .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync()
                        .ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// The nullable ID is passed to the procedure's ID parameter as is, including the default
        /// null. The procedure decides how a null ID is handled.
        /// </summary>
        public IList<MercuryReaderTechnology> MercuryReaderTechnologies_GetList(int? ID = null)
        {
            // Starts as null. The ?? on return turns a null into an empty list, so the lambda
            // never returns null.
            IList<MercuryReaderTechnology> result = null;
            IUltraDbCommand command = null;

            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("MercuryReaderTechnologies_GetList")
                            .WithSqlParam("ID", DbType.Int32, ID);
                    }

                    command.ExecuteStoredProc((handler) =>
                    {
                        // ReadToList maps the rows of the single result set to
                        // MercuryReaderTechnology objects. CommandBehavior.SingleResult tells the
                        // provider that only the first result set is needed.
                        result = handler.ReadToList<MercuryReaderTechnology>();
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug($"MercuryReaderTechnologies_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<MercuryReaderTechnology>();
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

        public async Task<IList<MercuryReaderTechnology>> MercuryReaderTechnologies_GetListAsync(int? ID = null, CancellationToken ct = default)
        {
            IList<MercuryReaderTechnology> result = null;
            IUltraDbCommand command = null;

            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("MercuryReaderTechnologies_GetList")
                            .WithSqlParam("ID", DbType.Int32, ID);
                    }

                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<MercuryReaderTechnology>();
                    }, CommandBehavior.SingleResult, ct)
                    .ConfigureAwait(false);

                    logger.LogDebug($"MercuryReaderTechnologies_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    // Same null-to-empty rule as the synchronous version.
                    return result ?? new List<MercuryReaderTechnology>();
                }, ct)
                .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync()
                        .ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Sends every field of the record to MercuryReaderTechnologies_Update, keyed by
        /// ReaderTechnology.ID. ReaderTechnology must not be null, because its members are read
        /// while the command is built, before the command variable is assigned.
        /// </summary>
        public void MercuryReaderTechnologies_Update(MercuryReaderTechnology ReaderTechnology)
        {
            IUltraDbCommand command = null;

            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        // Name and Description are declared with size 150. The six flag properties
                        // are sent as Boolean parameters under their own names.
                        command = this.LoadStoredProc("MercuryReaderTechnologies_Update")
                            .WithSqlParam("ID", DbType.Int32, ReaderTechnology.ID)
                            .WithSqlParam("Name", DbType.String, ReaderTechnology.Name, p => p.Size = 150)
                            .WithSqlParam("Description", DbType.String, ReaderTechnology.Description, p => p.Size = 150)
                            .WithSqlParam("D1D0", DbType.Boolean, ReaderTechnology.D1D0)
                            .WithSqlParam("ZTRIM", DbType.Boolean, ReaderTechnology.ZTRIM)
                            .WithSqlParam("T2FMT", DbType.Boolean, ReaderTechnology.T2FMT)
                            .WithSqlParam("BIDIR", DbType.Boolean, ReaderTechnology.BIDIR)
                            .WithSqlParam("NRTHRN", DbType.Boolean, ReaderTechnology.NRTHRN)
                            .WithSqlParam("CASIF2F", DbType.Boolean, ReaderTechnology.CASIF2F);
                    }

                    command.ExecuteNonQuery();

                    // The whole record is serialized rather than just the ID, so the log shows
                    // every value that was written.
                    logger.LogDebug($"MercuryReaderTechnologies_Update {ReaderTechnology.ToJson()}");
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

        #endregion
    }
}
