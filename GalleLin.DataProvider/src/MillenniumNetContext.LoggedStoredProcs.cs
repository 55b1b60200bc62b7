/*
 * Runs stored procedures for cardholder templates, plus a custom search alter, as synchronous and
 * asynchronous methods of the context. Each method builds its command inside a delegate passed to
 * ExecuteCode or ExecuteCodeAsync, using LoadStoredProc and chained WithSqlParam calls, then
 * executes it and writes a debug log entry. The command variable is declared outside the delegate
 * so that the catch and finally blocks can also reach it. Any exception is turned into the one
 * returned by ExecutionExceptionHelper.ParseException, and a command that was built is disposed in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;

namespace GalleLin.DataProvider
{
    /// <summary>
    /// Provides a set of methods for executing stored procedures.
    /// </summary>
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// Sends the Where text as a string parameter whose size is set to int.MaxValue, so the
        /// parameter itself sets no practical length limit. The procedure returns no result set, so
        /// the method completes with no value.
        /// </summary>
        public async Task Cardholders_Search_Custom_AlterAsync(string Where, CancellationToken ct = default)
        {
            // Starts null. If the delegate throws before LoadStoredProc returns, ParseException
            // receives null and the finally block skips disposal.
            IUltraDbCommand command = default!;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    // The null-coalescing check means that if ExecuteCodeAsync invokes the
                    // delegate more than once, the first command is reused instead of building and
                    // leaking a second one.
                    command = command ?? this.LoadStoredProc("Cardholders_Search_Custom_Alter")
                        .WithSqlParam("Where", System.Data.DbType.String, Where, p => p.Size = int.MaxValue, false);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    // The log entry is written only after the command succeeds, and it contains
                    // the Where text verbatim.
                    logger.LogDebug($"Cardholders_Search_Custom_Alter @Where=" + Where);
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Throws whatever ParseException returns, with the partially built or executed
                // command passed in for context, instead of rethrowing the original exception.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposes the command asynchronously, and only if LoadStoredProc got far enough
                // to assign it.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }



        /// <summary>
        /// Inserts a template and returns the same instance with its ID set. Name and Description
        /// are sized to 150 characters, while Definition gets no size.
        /// </summary>
        public CardholderTemplate CardholderTemplates_Add(CardholderTemplate cardholderTemplate)
        {
            IUltraDbCommand command = default!;
            try
            {
                return this.ExecuteCode(() =>
                {
                    command = command ?? this.LoadStoredProc("CardholderTemplates_Add")
                        .WithSqlParam("Name", System.Data.DbType.String, cardholderTemplate.Name, p => p.Size = 150, false)
                        .WithSqlParam("Description", System.Data.DbType.String, cardholderTemplate.Description, p => p.Size = 150, false)
                        .WithSqlParam("Definition", System.Data.DbType.String, cardholderTemplate.Definition, null, false);

                    // The scalar must be a boxed int. A null or a differently typed value fails
                    // the unboxing cast and reaches the catch block before the ID is assigned.
                    cardholderTemplate.ID = (int)command.ExecuteScalar()!;
                    logger.LogDebug($"CardholderTemplates_Add {cardholderTemplate.ToJson()}");
                    return cardholderTemplate;
                });
            }
            catch (Exception ex)
            {
                // Same exception translation as the other methods, so callers see the same failure
                // shape for the synchronous and asynchronous variants.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Synchronous counterpart of the asynchronous disposal. The null-conditional call
                // skips a command that was never built.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous form of CardholderTemplates_Add with the same parameters. It mutates and
        /// returns the caller's object in the same way.
        /// </summary>
        public async Task<CardholderTemplate> CardholderTemplates_AddAsync(CardholderTemplate cardholderTemplate, CancellationToken ct = default)
        {
            IUltraDbCommand command = default!;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command = command ?? this.LoadStoredProc("CardholderTemplates_Add")
                        .WithSqlParam("Name", System.Data.DbType.String, cardholderTemplate.Name, p => p.Size = 150, false)
                        .WithSqlParam("Description", System.Data.DbType.String, cardholderTemplate.Description, p => p.Size = 150, false)
                        .WithSqlParam("Definition", System.Data.DbType.String, cardholderTemplate.Definition, null, false);

                    // The await sits inside the parentheses, so the awaited scalar, not the task,
                    // is unboxed to int.
                    cardholderTemplate.ID = (int)(await command.ExecuteScalarAsync(ct).ConfigureAwait(false))!;
                    logger.LogDebug($"CardholderTemplates_Add {cardholderTemplate.ToJson()}");
                    return cardholderTemplate;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Deletes the template with the given ID, runs the procedure as a non-query and ignores
        /// any affected-row count.
        /// </summary>
        public void CardholderTemplates_Delete(Int32 ID)
        {
            IUltraDbCommand command = default!;
            try
            {
                this.ExecuteCode(() =>
                {
                    command = command ?? this.LoadStoredProc("CardholderTemplates_Delete")
                        .WithSqlParam("ID", System.Data.DbType.Int32, ID, null, false);

                    // The debug entry below records the ID only after this call returns without
                    // throwing.
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardholderTemplates_Delete @ID={ID}");
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous form of CardholderTemplates_Delete, with cancellation passed to both
        /// ExecuteCodeAsync and the command.
        /// </summary>
        public async Task CardholderTemplates_DeleteAsync(Int32 ID, CancellationToken ct = default)
        {
            IUltraDbCommand command = default!;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    command = command ?? this.LoadStoredProc("CardholderTemplates_Delete")
                        .WithSqlParam("ID", System.Data.DbType.Int32, ID, null, false);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderTemplates_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// ID defaults to null and is passed to the procedure as given. How a null ID filters the
        /// list is decided by the procedure.
        /// </summary>
        public IList<CardholderTemplate> CardholderTemplates_GetList(Int32? ID = default)
        {
            // Declared outside the reader callback so that the callback can assign it and the code
            // after ExecuteStoredProc can read it.
            IList<CardholderTemplate> result = default!;
            IUltraDbCommand command = default!;
            try
            {
                return this.ExecuteCode(() =>
                {
                    command = command ?? this.LoadStoredProc("CardholderTemplates_GetList")
                        .WithSqlParam("ID", System.Data.DbType.Int32, ID, null, false);

                    // Reads a single result set and maps every row to a CardholderTemplate through
                    // ReadToList.
                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<CardholderTemplate>(null);

                    }, System.Data.CommandBehavior.SingleResult);
                    // Uses result?.ToJson because the callback may not have assigned result.
                    logger.LogDebug($"CardholderTemplates_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");

                    // Never returns null. A missing result becomes an empty list, so callers can
                    // enumerate without a null check.
                    return result ?? new List<CardholderTemplate>();
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous form of CardholderTemplates_GetList with the same null handling for ID and
        /// the same empty-list fallback.
        /// </summary>
        public async Task<IList<CardholderTemplate>> CardholderTemplates_GetListAsync(Int32? ID = default, CancellationToken ct = default)
        {
            IList<CardholderTemplate> result = default!;
            IUltraDbCommand command = default!;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command = command ?? this.LoadStoredProc("CardholderTemplates_GetList")
                        .WithSqlParam("ID", System.Data.DbType.Int32, ID, null, false);

                    // The cancellation token reaches the reader call as well as ExecuteCodeAsync.
                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<CardholderTemplate>(null);

                    }, System.Data.CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderTemplates_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");

                    // Same fallback as the synchronous form, so a null result becomes an empty
                    // list.
                    return result ?? new List<CardholderTemplate>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sends all four fields, with ID identifying the row. Name and Description keep the same
        /// 150-character size used by CardholderTemplates_Add.
        /// </summary>
        public void CardholderTemplates_Update(CardholderTemplate cardholderTemplate)
        {
            IUltraDbCommand command = default!;
            try
            {
                this.ExecuteCode(() =>
                {
                    command = command ?? this.LoadStoredProc("CardholderTemplates_Update")
                        .WithSqlParam("ID", System.Data.DbType.Int32, cardholderTemplate.ID, null, false)
                        .WithSqlParam("Name", System.Data.DbType.String, cardholderTemplate.Name, p => p.Size = 150, false)
                        .WithSqlParam("Description", System.Data.DbType.String, cardholderTemplate.Description, p => p.Size = 150, false)
                        .WithSqlParam("Definition", System.Data.DbType.String, cardholderTemplate.Definition, null, false);

                    // Any affected-row count is discarded, so an ID that matches no row is not
                    // reported here as an error.
                    command.ExecuteNonQuery();
                    logger.LogDebug($"CardholderTemplates_Update {cardholderTemplate.ToJson()}");
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposes the command after either success or a translated exception.
                command?.Dispose();
            }
        }
    }
}
